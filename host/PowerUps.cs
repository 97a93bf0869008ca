// The power-ups: the item spawned for every devastation and restoration, the pickup (Pickup, for
// PowerUpManager.PUPrefab), the three cache enemies WaveManager spawns every 5 s, and the effect a removed enemy
// bullet leaves (for PowerUpManager.BulletRemovePrefab).
// Items: PlasmaBurst (splash damage with fall-off, clears enemy bullets), PulseSpiral (a spiral of player
// pulses), TimeWarp (slows time, the ship less), DecoyDrone (draws the enemies' aim and zaps them with chain
// sparks); Heal (a quarter of the hull at once), Regenerate (40% over 8 s behind a shield), Lifesteal (hits on
// enemies heal; a healing field when it runs out). Build after Enemies.Register (the caches use its parts).
// The caches fly from the ±60 spawn square across the field and are removed at a "Border" collider, so the
// level's borders must lie outside that square.
using System.Collections.Generic;
using UnityEngine;

public static class PowerUps
{
    private static readonly Dictionary<string, GameObject> items = new Dictionary<string, GameObject>();

    public static GameObject Pickup { get; private set; }
    public static GameObject WeaponCache { get; private set; }
    public static GameObject DevastationCache { get; private set; }
    public static GameObject RestorationCache { get; private set; }
    public static GameObject BulletRemovePrefab { get; private set; }

    private static readonly Color WeaponsColor = new Color(1f, 0.85f, 0.2f, 1f);
    private static readonly Color DevastationsColor = new Color(1f, 0.3f, 0.25f, 1f);
    private static readonly Color RestorationsColor = new Color(0.3f, 1f, 0.45f, 1f);

    public static void Register()
    {
        items.Clear();
        using (Engine.Prefabs())
        {
            Pickup = MakePickup();
            BulletRemovePrefab = MakeBulletGain();
            WeaponCache = Cache("WeaponCache", PowerUpType.Weapon, WeaponsColor);
            DevastationCache = Cache("DevastationCache", PowerUpType.Devastation, DevastationsColor);
            RestorationCache = Cache("RestorationCache", PowerUpType.Restoration, RestorationsColor);

            GameObject spark = Enemies.Effect("SparkHit", 0.4f);
            Add(PlasmaBurst());
            Add(PulseSpiral(spark));
            Add(TimeWarp());
            Add(DecoyDrone(spark));
            Add(Healer("Heal", 25, 0f, 0.2f, false));
            Add(Healer("Regenerate", 40, 8f, 0.5f, true));
            Add(Lifesteal());
        }
    }

    /// <summary>
    /// The item prefab of a devastation or restoration, by ItemName (null for any other name).
    /// </summary>
    public static GameObject Get(string itemName)
    {
        GameObject item;
        return items.TryGetValue(itemName, out item) ? item : null;
    }

    /// <summary>
    /// PowerUpManager's inspector values: the prefabs, the caches, the colours of the three kinds.
    /// </summary>
    public static void Fill(PowerUpManager manager)
    {
        manager.PUPrefab = Pickup;
        manager.WeaponCache = WeaponCache;
        manager.DevastationCache = DevastationCache;
        manager.RestorationCache = RestorationCache;
        manager.BulletRemovePrefab = BulletRemovePrefab;
        manager.WeaponsColor = WeaponsColor;
        manager.DevastationsColor = DevastationsColor;
        manager.RestorationsColor = RestorationsColor;
        manager.TimeAffection = 1f;
    }

    private static void Add(GameObject item)
    {
        items.Add(item.name, item);
    }

    private static T Child<T>(GameObject parent, string name) where T : Component
    {
        return Build.Object(name, parent.transform).With<T>();
    }

    // ---- Pickup, caches, bullet removal ----

    /// <summary>
    /// The floating pickup: PowerUpManager sets its icon, label and particle colours; touching the ship spawns
    /// the item, and the "Get" animation ends in RemoveGameObject.
    /// </summary>
    private static GameObject MakePickup()
    {
        GameObject go = Build.Object("PowerUp");
        go.With<Rigidbody2D>();
        go.With<CircleCollider2D>(c => { c.isTrigger = true; c.radius = 1.5f; });
        AudioClip sound = StartScene.Sound("PowerUpGet");
        go.With<AudioSource>(a => a.clip = sound);
        go.With<Animator>(a => a.AddReaction("Get", "RemoveGameObject", 0.5f));
        go.With<PowerUp>(p =>
        {
            p.Particles = Child<ParticleSystem>(go, "Particles");
            p.Ring1 = Child<ParticleSystem>(go, "Ring1");
            p.Ring2 = Child<ParticleSystem>(go, "Ring2");
            p.Icon = Child<SpriteRenderer>(go, "Icon");
            p.Label = Child<TextMesh>(go, "Label");
            p.Clip = sound;
        });
        return go;
    }

    /// <summary>
    /// A cache enemy: drifts on a straight line through the field, spinning; destroyed, it drops a power-up of
    /// its type (EnemyPowerUp). No contact damage and no score.
    /// </summary>
    private static GameObject Cache(string name, PowerUpType type, Color color)
    {
        GameObject go = Enemies.Body(name, 60, 0, 1f, color, 2);
        go.With<EnemyMovement>(m =>
        {
            // Heads for the field's centre (mode 2) once: the point is picked again only after 1000 s.
            EnemyMovement.AIState drift = Enemies.State("Drift", 3f, EnemyMovement.RotationMode.OneDirection, 0f);
            drift.MovementReferenceMode = 2;
            drift.MovementRadius = 8f;
            drift.Acceleration = 1f;
            drift.TurnAcceleration = 1f;
            drift.BodyRotateSpeed = 90f;
            drift.ThinkTimeMin = drift.ThinkTimeMax = 1000f;
            m.AIStates = new[] { drift };
        });
        go.With<EnemyPowerUp>(p => p.DropType = type);
        go.With<Enemy>();
        return go;
    }

    /// <summary>
    /// What an enemy bullet removed by a power-up leaves: a spark that flies into the ship.
    /// </summary>
    private static GameObject MakeBulletGain()
    {
        GameObject go = Build.Object("BulletRemoveFX");
        GameObject particles = Child<ParticleSystem>(go, "Particles").gameObject;
        go.With<BulletGainFX>(b => b.Particles = new[] { particles });
        return go;
    }

    // ---- Devastations ----

    /// <summary>
    /// A blast around where it was picked up: damage falling off to 40% at the edge of 12 units, enemy bullets
    /// in reach removed, the screen shaken.
    /// </summary>
    private static GameObject PlasmaBurst()
    {
        GameObject go = Build.Object("PlasmaBurst");
        GameObject blast = Child<ParticleSystem>(go, "Blast").gameObject;
        go.With<CircleCollider2D>(c => { c.isTrigger = true; c.radius = 12f; });
        go.With<SplashDamage>(s =>
        {
            s.Damage = 200;
            s.Radius = 12f;
            s.DamageScale = 0.4f;
            s.Delay = 0.2f;
            s.RemoveProjectile = true;
        });
        go.With<BulletRemover>(b => { b.OwnedByPlayer = true; b.Delay = 0.6f; });
        go.With<ScreenShaker>(s => { s.Duration = 0.6f; s.Intesity = 3f; });
        go.With<AutoRecycle>(a =>
        {
            a.Delay = 1f;
            a.ParticleSystems = new[] { blast };
            a.ParticleSystemDelay = 1f;
        });
        return go;
    }

    /// <summary>
    /// A spiral of 36 pulses fired from the ship, 20 degrees apart.
    /// </summary>
    private static GameObject PulseSpiral(GameObject spark)
    {
        GameObject pulse = Build.Object("SpiralPulse", null, "PlayerProjectile");
        pulse.With<Rigidbody2D>();
        pulse.With<CircleCollider2D>(c => { c.isTrigger = true; c.radius = 0.3f; });
        pulse.With<SpriteRenderer>(r => r.sprite = Build.Sprite("SpiralPulse"));
        pulse.With<AudioSource>();
        pulse.With<Projectile>(p =>
        {
            p.Damage = 25;
            p.PenetrateQuota = 1;
            p.PenetrateDamageRatio = 0.5f;
            p.SoundOnFired = StartScene.Sound("PlayerShot");
            p.SoundVolume = 0.3f;
            p.SelfDestructTimeMin = p.SelfDestructTimeMax = 2f;
            p.CollisionSpawns = new[] { spark };
            p.CollisionEffectColor = DevastationsColor;
            p.MoveSequences = new[]
            {
                new Projectile.MoveSequence { AnimName = "", MaxSpeedMin = 18f, MaxSpeedMax = 18f, AccelerationMin = 30f, AccelerationMax = 30f },
            };
        });

        GameObject go = Build.Object("PulseSpiral");
        go.With<PlayerShooter>(s =>
        {
            s.StartOnEnabled = true;
            s.StartDelay = 0.1f;
            s.Sequences = new[]
            {
                new PlayerShooter.PatternSequence { Bullet = pulse, Shots = 36, Interval = 0.03f, DeltaAngle = 20f, RotationOfParent = true },
            };
        });
        go.With<AutoRecycle>(a => a.Delay = 2f);
        return go;
    }

    /// <summary>
    /// Time runs at 40% for 5 s; the ship keeps 80% of its own pace.
    /// </summary>
    private static GameObject TimeWarp()
    {
        GameObject go = Build.Object("TimeWarp");
        GameObject warp = Child<ParticleSystem>(go, "Warp").gameObject;
        go.With<TimeSlower>(t =>
        {
            t.EffectTime = 5f;
            t.TimeScale = 0.4f;
            t.TimeAffection = 0.2f;
            t.Particles = new[] { warp };
        });
        return go;
    }

    /// <summary>
    /// A drone left where it was picked up: for 6 s the enemies aim at it (it holds the PlayerTarget), and every
    /// 0.6 s it sends a chain spark jumping through up to 3 enemies within 15 units.
    /// </summary>
    private static GameObject DecoyDrone(GameObject spark)
    {
        GameObject chain = Build.Object("ChainSpark");
        GameObject trail = Child<ParticleSystem>(chain, "Trail").gameObject;
        chain.With<AudioSource>();
        chain.With<ChainAttack>(c =>
        {
            c.cont = true;
            c.AttackTimes = 3;
            c.LastHitSize = 3;
            c.MaximumRange = 15f;
            c.MoveSpeed = 40f;
            c.Damage = 40;
            c.OnHitObject = spark;
            c.HitColorOverride = new Color(0.5f, 0.9f, 1f, 1f);
            c.PS = new[] { trail };
            c.SoundOnHit = StartScene.Sound("ChainHit");
        });

        GameObject go = Build.Object("DecoyDrone");
        Enemies.Sprite("Body", go.transform, Color.white);
        go.With<PlayerShooter>(s =>
        {
            s.ParentToPlayer = false;
            s.Sequences = new[] { new PlayerShooter.PatternSequence { Bullet = chain, Shots = 1 } };
        });
        go.With<Decoy>(d => { d.DecoyTime = 6f; d.FireDelay = 0.6f; });
        // Decoy sets the delay on every enable; the prefab's value covers the first one.
        go.With<AutoRecycle>(a => a.Delay = 7f);
        return go;
    }

    // ---- Restorations ----

    /// <summary>
    /// Heals a percentage of the hull, at once or over time (then behind a shield).
    /// </summary>
    private static GameObject Healer(string name, int percent, float time, float delay, bool shield)
    {
        GameObject go = Build.Object(name);
        GameObject glow = Child<ParticleSystem>(go, "Glow").gameObject;
        go.With<PUHealer>(h =>
        {
            h.HealValue = percent;
            h.IsPercent = true;
            h.HealingTime = time;
            h.HealingDelay = delay;
            h.ObtainShield = shield;
            h.DestroyAfterFinished = true;
            h.ParticleSystems = new[] { glow };
        });
        return go;
    }

    /// <summary>
    /// For 12 s every hit on an enemy heals 8 (15 heals at most); when the heals run out, a healing field is left.
    /// </summary>
    private static GameObject Lifesteal()
    {
        GameObject drop = Build.Object("LifestealParticle");
        drop.With<ParticleSystem>();

        GameObject field = Build.Object("HealingField");
        field.With<ParticleSystem>();
        field.With<CircleCollider2D>(c => { c.isTrigger = true; c.radius = 4f; });
        field.With<PUHealingField>(h => h.HealPerTick = 5);
        field.With<AutoRecycle>(a => a.Delay = 6f);

        GameObject go = Build.Object("Lifesteal");
        GameObject aura = Child<ParticleSystem>(go, "Aura").gameObject;
        go.With<PULifesteal>(l =>
        {
            l.LifestealParticle = drop;
            l.LifestealDuration = 12f;
            l.HealVal = 8;
            l.MaxHeals = 15;
            l.FinalHeal = field;
            l.ParticleSystems = new[] { aura };
        });
        return go;
    }
}
