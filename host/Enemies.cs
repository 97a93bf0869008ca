// The enemy prefabs, their bullets and explosions.
// Wave names (EnemyManager.EnemyList, for the WaveData strings), with their values:
//   "Drone" 2 (chases, fires single shots, rams), "Gunner" 8 (flies in, lands its feet, fires volleys),
//   "Exaworm" 15 (a worm of 8 segments sharing one health, spits homing missiles),
//   "Boss" 30 (three health bars: the second starts with 3 escorts shielding it; bursts, spirals, a laser beam).
// Not for the waves: "Escort" (the boss's child enemy), "ExawormSegment" (the worm body); the caches are in PowerUps.
// Enemy bullets: "BulletYellowSmall", "BulletYellowBig" (also Resources "Objects/Enemy/Projectile/..." for
// Enemy_AIWinge), "EnemyMissile" (homing). Build before PowerUps.Register (its caches use Body and the explosions).
using UnityEngine;
using Mode = EnemyMovement.RotationMode;

public static class Enemies
{
    public const string BulletPath = "Objects/Enemy/Projectile/";

    public static Enemy Drone { get; private set; }
    public static Enemy Gunner { get; private set; }
    public static Enemy Exaworm { get; private set; }
    public static Enemy Boss { get; private set; }
    public static Enemy Escort { get; private set; }
    public static Enemy ExawormSegment { get; private set; }
    public static GameObject BulletSmall { get; private set; }
    public static GameObject BulletBig { get; private set; }
    public static GameObject Missile { get; private set; }
    public static GameObject Explosion { get; private set; }
    public static GameObject ExplosionMini { get; private set; }
    public static GameObject BossExplosion { get; private set; }

    public static void Register()
    {
        using (Engine.Prefabs())
        {
            Explosion = Effect("EnemyExplosion", 1f, StartScene.Sound("Explosion"));
            ExplosionMini = Effect("EnemyExplosionMini", 0.5f);
            BossExplosion = Effect("BossExplosion", 1.5f, StartScene.Sound("Explosion"));
            BossExplosion.With<ScreenShaker>(s => { s.Duration = 0.8f; s.Intesity = 4f; });
            GameObject hit = Effect("EnemyBulletHit", 0.4f);

            BulletSmall = Bullet("BulletYellowSmall", hit, 10, 14f, 0.25f, false);
            BulletBig = Bullet("BulletYellowBig", hit, 25, 9f, 0.5f, false);
            Missile = Bullet("EnemyMissile", hit, 30, 7f, 0.4f, true);
            Engine.RegisterResource(BulletPath + "BulletYellowSmall", BulletSmall);
            Engine.RegisterResource(BulletPath + "BulletYellowBig", BulletBig);

            Drone = MakeDrone("Drone", 30, new Color(0.6f, 0.8f, 1f), false);
            Escort = MakeDrone("Escort", 40, new Color(1f, 0.7f, 0.4f), true);
            Gunner = MakeGunner();
            ExawormSegment = MakeSegment();
            Exaworm = MakeExaworm();
            Boss = MakeBoss();
        }
    }

    /// <summary>
    /// EnemyManager.EnemyList: the wave enemies by name, with their values (fresh entries on every call).
    /// </summary>
    public static EnemyManager.EnemyData[] List()
    {
        return new[]
        {
            Data("Drone", Drone, 2),
            Data("Gunner", Gunner, 8),
            Data("Exaworm", Exaworm, 15),
            Data("Boss", Boss, 30),
        };
    }

    /// <summary>
    /// EnemyManager's inspector values: the list and the tint colours.
    /// </summary>
    public static void Fill(EnemyManager manager)
    {
        manager.EnemyList = List();
        manager.DamageFlashColor = new Color(1f, 0.3f, 0.3f, 1f);
        manager.HealFlashColor = new Color(0.3f, 1f, 0.5f, 1f);
        manager.DestroyedEnemiesColor = new Color(0.3f, 0.3f, 0.3f, 1f);
    }

    private static EnemyManager.EnemyData Data(string name, Enemy prefab, int value)
    {
        return new EnemyManager.EnemyData { EnemyName = name, PrefabComponent = prefab, Value = value };
    }

    // ---- Parts every enemy has ----

    /// <summary>
    /// An enemy object (tag Enemy) with a body, a trigger collider, health, contact damage, the destroy sequence
    /// and the tint of its "Body" sprite. The Enemy component is added last by the caller.
    /// </summary>
    internal static GameObject Body(string name, int health, int touchDamage, float radius, Color color, int explosions, GameObject explosion = null)
    {
        GameObject go = Build.Object(name, null, "Enemy");
        go.With<CircleCollider2D>(c => { c.isTrigger = true; c.radius = radius; });
        go.With<Rigidbody2D>();
        go.With<EnemyHealth>(h => h.MaximumHealth = health);
        go.With<EnemyCollider>(c => c.TouchDamage = touchDamage);
        go.With<EnemyDestroyed>(d =>
        {
            d.Explosion = explosion ?? Explosion;
            d.ExplosionMini = ExplosionMini;
            d.ExplosionSize = explosions;
            d.ExplosionDelay = 0.1f;
        });
        SpriteRenderer body = Sprite("Body", go.transform, color);
        go.With<EnemyTint>(t => t.Sprites = new[] { body });
        return go;
    }

    internal static SpriteRenderer Sprite(string name, Transform parent, Color color)
    {
        return Build.Object(name, parent).With<SpriteRenderer>(r => { r.sprite = Build.Sprite(parent.name + name); r.color = color; });
    }

    internal static EnemyMovement.AIState State(string name, float speed, Mode rotation, float offset, params int[] actions)
    {
        return new EnemyMovement.AIState
        {
            StateName = name,
            NextState = "",
            MovementSpeed = speed,
            Acceleration = 2f,
            TurnAcceleration = 3f,
            BodyRotateMode = rotation,
            BodyRotateSpeed = 6f,
            BodyRotateAccel = 1f,
            BodyAngleOffset = offset,
            ActiveActions = actions,
            ThinkTimeMin = 1f,
            ThinkTimeMax = 2f,
        };
    }

    private static EnemyActions.Action Action(string name, float delay, int loops, float intervalMin, float intervalMax)
    {
        return new EnemyActions.Action
        {
            ActionName = name,
            StartDelay = delay,
            LoopTimes = loops,
            LoopIntervalMin = intervalMin,
            LoopIntervalMax = intervalMax,
            BulletPoints = new BulletPoint[0],
            BeamPoints = new BeamPoint[0],
            Sprites = new Enemy[0],
            AnimationString = "",
            StateName = "",
        };
    }

    /// <summary>
    /// A BulletPoint child; each pattern fires around the aim transform's angle.
    /// </summary>
    private static BulletPoint Gun(string name, Transform parent, Vector3 position, params BulletPoint.PatternSetting[] patterns)
    {
        GameObject go = Build.Object(name, parent);
        go.transform.localPosition = position;
        return go.With<BulletPoint>(b => b.PatternSettings = patterns);
    }

    private static BulletPoint.PatternSetting Pattern(GameObject bullet, Transform aim, int shots, float interval, float offset = 0f, float spread = 0f, float delta = 0f)
    {
        return new BulletPoint.PatternSetting
        {
            Bullet = bullet, RotationTarget = aim, Shots = shots, Interval = interval,
            OffsetAngle = offset, SpreadAngle = spread, DeltaAngle = delta,
        };
    }

    // ---- Enemies ----

    /// <summary>
    /// Chases the player (sprite facing up, turned to its velocity), fires single shots ahead, rams (taking the
    /// contact damage itself). The escort variant is a child enemy of the boss.
    /// </summary>
    private static Enemy MakeDrone(string name, int health, Color color, bool child)
    {
        GameObject go = Body(name, health, 15, 0.6f, color, 1);
        go.GetComponent<EnemyCollider>().SelfDamage = true;
        BulletPoint muzzle = Gun("Muzzle", go.transform, new Vector3(0f, 0.7f, 0f), Pattern(BulletSmall, go.transform, 1, 0f, 0f, 5f));
        go.With<EnemyMovement>(m =>
        {
            EnemyMovement.AIState chase = State("Chase", 7f, Mode.Velocity, -90f, 0);
            chase.MovementRadius = 4f;
            chase.ThinkTimeMin = 0.5f;
            m.AIStates = new[] { chase };
        });
        go.With<EnemyActions>(a =>
        {
            EnemyActions.Action shoot = Action("Shoot", 1.5f, -1, 2f, 3f);
            shoot.BulletPoints = new[] { muzzle };
            a.Actions = new[] { shoot };
        });
        return go.With<Enemy>(e => e.IsChildEnemy = child);
    }

    /// <summary>
    /// A Gundar walker (sprites facing down, the default angle offset): flies in with its thrust on, then stops
    /// within the field, deploys its feet (the "Deploy" clip's event turns the thrust off) and fires volleys
    /// from its turret, which EnemyGundar points back at the body base on every spawn.
    /// </summary>
    private static Enemy MakeGunner()
    {
        GameObject go = Body("Gunner", 120, 20, 0.9f, new Color(0.7f, 1f, 0.6f), 3);
        Transform thrust = Build.Object("Thrust", go.transform).With<ParticleSystem>().transform;
        thrust.localPosition = new Vector3(0f, 0.8f, 0f);
        SpriteRenderer turret = Sprite("Turret", go.transform, new Color(0.5f, 0.9f, 0.4f));
        go.GetComponent<EnemyTint>().Sprites = new[] { go.GetComponent<EnemyTint>().Sprites[0], turret };
        BulletPoint muzzle = Gun("Muzzle", turret.transform, new Vector3(0f, 1f, 0f),
            Pattern(BulletBig, turret.transform, 3, 0.15f, 0f, 4f));
        go.With<EnemyGundar>(g =>
        {
            g.Thrust = thrust.gameObject;
            g.Turret = turret.gameObject;
        });
        AnimationClip deploy = new AnimationClip("Deploy", 0.5f);
        deploy.AddEvent(0.4f, "FootDeployment");
        go.With<Animation>(a => a.AddClip(deploy, "Deploy"));
        go.With<EnemyMovement>(m =>
        {
            EnemyMovement.AIState approach = State("Approach", 5f, Mode.Velocity, 90f);
            approach.MovementRadius = 5f;
            approach.ChangeTimeMin = 3f;
            approach.ChangeTimeMax = 5f;
            approach.BlockOutBound = true;
            approach.NextState = "Fire";
            EnemyMovement.AIState fire = State("Fire", 0f, Mode.TowardsTarget, 90f, 0, 1);
            fire.BodyRotateSpeed = 8f;
            fire.BodyRotateAccel = 2f;
            fire.ChangeTimeMin = 4f;
            fire.ChangeTimeMax = 5f;
            fire.NextState = "Approach";
            m.AIStates = new[] { approach, fire };
        });
        go.With<EnemyActions>(a =>
        {
            EnemyActions.Action land = Action("Deploy", 0f, 1, 0f, 0f);
            land.AnimationString = "Deploy";
            land.AnimationSpeed = 1f;
            EnemyActions.Action volley = Action("Volley", 0.6f, -1, 1.2f, 1.8f);
            volley.BulletPoints = new[] { muzzle };
            a.Actions = new[] { land, volley };
        });
        return go.With<Enemy>();
    }

    /// <summary>
    /// A worm body part: a child enemy, recycled with the worm; the head's controller moves it.
    /// </summary>
    private static Enemy MakeSegment()
    {
        GameObject go = Body("ExawormSegment", 100, 20, 0.6f, new Color(0.8f, 0.5f, 1f), 1);
        return go.With<Enemy>(e => e.IsChildEnemy = true);
    }

    /// <summary>
    /// The worm's head: crawls after the player, spits homing missiles; the segments share its health.
    /// </summary>
    private static Enemy MakeExaworm()
    {
        GameObject go = Body("Exaworm", 800, 30, 0.9f, new Color(0.9f, 0.4f, 1f), 4, BossExplosion);
        BulletPoint mouth = Gun("Mouth", go.transform, new Vector3(0f, 1f, 0f), Pattern(Missile, go.transform, 2, 0.3f, 0f, 20f));
        go.With<EnemyMovement>(m =>
        {
            EnemyMovement.AIState crawl = State("Crawl", 6f, Mode.Velocity, -90f, 0);
            crawl.MovementRadius = 8f;
            crawl.TurnAcceleration = 1.5f;
            crawl.ThinkTimeMin = 2f;
            crawl.ThinkTimeMax = 4f;
            m.AIStates = new[] { crawl };
        });
        go.With<EnemyActions>(a =>
        {
            EnemyActions.Action spit = Action("Spit", 2f, -1, 3f, 4f);
            spit.BulletPoints = new[] { mouth };
            a.Actions = new[] { spit };
        });
        ExawormController worm = go.With<ExawormController>(w =>
        {
            w.SegmentPrefab = ExawormSegment;
            w.SegmentCount = 8;
            w.SegmentSpacing = 1.2f;
        });
        return go.With<Enemy>(e => e.wormComp = worm);
    }

    /// <summary>
    /// The boss: three health bars (EnemyPhase). "Hover" fires radial bursts and the laser; the second bar
    /// ("Rage") starts with three escorts that shield it, turns it red, hits harder on contact and fires spirals;
    /// the third ("Fury") adds homing missiles and heals itself.
    /// </summary>
    private static Enemy MakeBoss()
    {
        GameObject go = Body("Boss", 600, 40, 2f, new Color(1f, 0.9f, 0.5f), 8, BossExplosion);
        BulletPoint core = Gun("Core", go.transform, Vector3.zero,
            Pattern(BulletBig, go.transform, 12, 0f, 0f, 0f, 30f),
            Pattern(BulletSmall, go.transform, 24, 0.05f, 0f, 0f, 15f),
            Pattern(Missile, go.transform, 4, 0f, 45f, 0f, 90f));

        // The laser points ahead (up, turned to the player): a long box that grows, stays and shrinks.
        GameObject laser = Build.Object("Laser", go.transform);
        laser.transform.localPosition = new Vector3(0f, 12f, 0f);
        laser.With<SpriteRenderer>(r => r.sprite = Build.Sprite("BossLaser"));
        laser.With<BoxCollider2D>(b => { b.isTrigger = true; b.size = new Vector2(1.2f, 20f); });
        // A body of its own, so touching the beam is not touching the boss.
        laser.With<Rigidbody2D>();
        laser.With<Animation>(a =>
        {
            a.AddClip(new AnimationClip("grow", 0.5f), "grow");
            a.AddClip(new AnimationClip("loop", 0.5f, true), "loop");
            a.AddClip(new AnimationClip("shrink", 0.5f), "shrink");
        });
        laser.With<LaserBeam>(l => l.Damage = 40);
        laser.SetActive(false);
        BeamPoint beam = go.With<BeamPoint>(b =>
        {
            b.LaserBeam = laser;
            b.Duration = 2f;
            b.ChargingSpeed = 1f;
        });

        go.With<EnemyMovement>(m =>
        {
            EnemyMovement.AIState hover = State("Hover", 3f, Mode.TowardsTarget, -90f, 0, 1);
            hover.MovementRadius = 8f;
            hover.BodyRotateSpeed = 3f;
            hover.ThinkTimeMin = 2f;
            hover.ThinkTimeMax = 3f;
            EnemyMovement.AIState rage = State("Rage", 5f, Mode.TowardsTarget, -90f, 2, 1, 3);
            rage.MovementRadius = 6f;
            rage.BodyRotateSpeed = 4f;
            EnemyMovement.AIState fury = State("Fury", 6f, Mode.TowardsTarget, -90f, 2, 4, 5);
            fury.MovementRadius = 6f;
            fury.BodyRotateSpeed = 5f;
            m.AIStates = new[] { hover, rage, fury };
        });
        go.With<EnemyActions>(a =>
        {
            EnemyActions.Action burst = Action("Burst", 1f, -1, 2.5f, 3.5f);
            burst.BulletPoints = new[] { core };
            EnemyActions.Action sweep = Action("Beam", 3f, -1, 6f, 7f);
            sweep.BeamPoints = new[] { beam };
            EnemyActions.Action spiral = Action("Spiral", 1f, -1, 2f, 3f);
            spiral.BulletPoints = new[] { core };
            spiral.PatternIndex = 1;
            EnemyActions.Action enrage = Action("Enrage", 0f, 1, 0f, 0f);
            enrage.TargetColor = new Color(1f, 0.55f, 0.55f, 1f);
            enrage.ChangeTouchDamage = 60;
            EnemyActions.Action missiles = Action("Missiles", 2f, -1, 3f, 4f);
            missiles.BulletPoints = new[] { core };
            missiles.PatternIndex = 2;
            EnemyActions.Action regen = Action("Regen", 2f, -1, 2f, 2f);
            regen.AddHealth = 10;
            a.Actions = new[] { burst, sweep, spiral, enrage, missiles, regen };
        });
        go.With<EnemyPhase>(p => p.Phases = new[]
        {
            new EnemyPhase.Phase { Health = 400, Enemies = new[] { Escort, Escort, Escort }, SpawnRadius = 4f, StateName = "Rage" },
            new EnemyPhase.Phase { Health = 500, Enemies = new Enemy[0], StateName = "Fury" },
        });
        Enemy boss = go.With<Enemy>();
        // The enrage tint targets the boss itself (Instantiate points the copy's action at the copy).
        go.GetComponent<EnemyActions>().Actions[3].Sprites = new[] { boss };
        return boss;
    }

    // ---- Bullets and effects ----

    /// <summary>
    /// An enemy projectile: flies ahead (or homes on the player's target), hurts the player on contact and
    /// goes after a few seconds.
    /// </summary>
    private static GameObject Bullet(string name, GameObject hit, int damage, float speed, float radius, bool homing)
    {
        GameObject go = Build.Object(name, null, "EnemyProjectile");
        go.With<Rigidbody2D>();
        go.With<CircleCollider2D>(c => { c.isTrigger = true; c.radius = radius; });
        go.With<SpriteRenderer>(r => r.sprite = Build.Sprite(name));
        go.With<AudioSource>();
        go.With<Projectile>(p =>
        {
            p.PlayerProjectile = false;
            p.Damage = damage;
            p.SoundOnFired = StartScene.Sound("EnemyShot");
            p.SoundVolume = 0.5f;
            p.SelfDestructTimeMin = p.SelfDestructTimeMax = homing ? 5f : 6f;
            p.CollisionSpawns = new[] { hit };
            p.CollisionEffectColor = new Color(1f, 0.9f, 0.2f, 1f);
            p.MoveSequences = new[]
            {
                new Projectile.MoveSequence
                {
                    FollowTarget = homing,
                    AnimName = "",
                    MaxSpeedMin = speed, MaxSpeedMax = speed,
                    AccelerationMin = 20f, AccelerationMax = 20f,
                    TurnAccelerationMin = 1.5f, TurnAccelerationMax = 2f,
                    moveTargetRadius = 1f,
                    moveTargetUpdateTime = 0.5f,
                },
            };
        });
        return go;
    }

    /// <summary>
    /// A pooled effect: particles (colour set by ColorOverrider where asked), an optional sound, recycled after its life.
    /// </summary>
    internal static GameObject Effect(string name, float life, AudioClip sound = null)
    {
        GameObject go = Build.Object(name);
        ParticleSystem particles = go.With<ParticleSystem>();
        go.With<ColorOverrider>(c => c.Particles = new[] { particles });
        if (sound != null)
        {
            go.With<AudioSource>();
            go.With<RandomSoundPlayer>(r => { r.Clips = new[] { sound }; r.Volume = 1f; });
        }
        go.With<AutoRecycle>(a => a.Delay = life);
        return go;
    }
}
