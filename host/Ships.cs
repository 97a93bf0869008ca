// The player ship prefabs, registered as Resources "Player/{ShipName}{Level}", and the prefabs they spawn
// (explosions, the active abilities, Kittan's drill, the Falcon's EX reborn blast).
using UnityEngine;

public static class Ships
{
    public static void Register()
    {
        using (Engine.Prefabs())
        {
            GameObject explosion = Weapons.Effect("ShipExplosion", 1.5f);
            GameObject explosionMini = Weapons.Effect("ShipExplosionMini", 0.6f);
            GameObject blink = Blink();
            GameObject barrage = Barrage();
            GameObject drill = Drill();
            GameObject rebornBlast = RebornBlast();
            foreach (ItemUpgradeableData data in GameData.CreateShips())
            {
                for (int level = 1; level <= data.MaxLevel; level++)
                {
                    string name = data.ShipName + level;
                    GameObject ship = Ship(name, data.ShipName == "Kittan", level, explosion, explosionMini);
                    if (data.ShipName == "Kittan")
                    {
                        Kittan(ship, level, barrage, drill);
                    }
                    else
                    {
                        Falcon(ship, level, blink, rebornBlast);
                    }
                    Engine.RegisterResource("Player/" + name, ship);
                }
            }
        }
    }

    /// <summary>
    /// What every ship has: PlayerShip (the menus show its health and speed), movement on a Rigidbody2D, the
    /// trigger collider enemy shots hit, MainBody with a thruster ThrustAnimator scales, and the Shield.
    /// </summary>
    private static GameObject Ship(string name, bool heavy, int level, GameObject explosion, GameObject explosionMini)
    {
        GameObject ship = Build.Object(name, null, "Player");
        ship.With<Rigidbody2D>();
        ship.With<CircleCollider2D>(c =>
        {
            c.radius = heavy ? 1.2f : 1f;
            c.isTrigger = true;
        });
        ship.With<PlayerShipMovement>();
        ship.With<PlayerShip>(p =>
        {
            p.MaxHealth = (heavy ? 1500 : 1000) + 250 * (level - 1);
            p.Speed = (heavy ? 5f : 6f) + 0.5f * (level - 1);
            p.ShieldTime = 2;
            p.Explosion = explosion;
            p.ExplosionMini = explosionMini;
            p.ExplosionSize = 4;
            p.ExplosionDelay = 0.1f;
        });

        GameObject body = Build.Object("MainBody", ship.transform);
        body.With<SpriteRenderer>(r => r.sprite = Build.Sprite(name));
        // The thruster points backwards; ThrustAnimator reads its angle and the emitter under it.
        GameObject thrust = Build.Object("Thrust", body.transform);
        thrust.transform.localPosition = new Vector3(0, -1, 0);
        thrust.transform.localRotation = Quaternion.Euler(0, 0, 180);
        Build.Object("Flame", thrust.transform).With<ParticleSystem>();
        ship.With<ThrustAnimator>(t =>
        {
            t.ThrustScalers = new[] { new ThrustAnimator.ThrustScaler { Object = thrust } };
            t.MaxScale = 1.5f;
            t.MinimumDeltaAngle = 30;
        });

        Build.Object("Shield", ship.transform).With<Animation>(a => a.AddClip(new AnimationClip("ShieldAnim", 0.3f), "ShieldAnim"));
        return ship;
    }

    /// <summary>
    /// RedFalcon: Blink as its ability (spawned where the ship is) and one reborn, EX at the top level.
    /// </summary>
    private static void Falcon(GameObject ship, int level, GameObject blink, GameObject rebornBlast)
    {
        // Shown, shrinking, while the ship rises again.
        Build.Object("Aura", ship.transform).SetActive(false);
        ship.With<FalconReborn>(f =>
        {
            f.IsRebornEX = level == GameData.ShipLevels;
            f.PrefabEX = rebornBlast;
        });
        ship.With<ShipActiveAbility>(a =>
        {
            a.AbilitySpawns = new[] { new ShipActiveAbility.SpawnSet { Prefab = blink, SpawnPositions = new[] { ship.transform } } };
            a.Cooldown = 8 - level;
        });
    }

    /// <summary>
    /// Kittan: a barrage of shards as its ability, and the drill it fires while shooting.
    /// </summary>
    private static void Kittan(GameObject ship, int level, GameObject barrage, GameObject drill)
    {
        ship.With<AudioSource>();
        ship.With<KittanDrill>(k =>
        {
            k.Cooldown = 3.5f - 0.5f * level;
            k.DrillProjectile = drill;
            k.ChargingSound = StartScene.Sound("DrillCharge");
        });
        ship.With<ShipActiveAbility>(a =>
        {
            a.AbilitySpawns = new[] { new ShipActiveAbility.SpawnSet { Prefab = barrage, SpawnPositions = new[] { ship.transform } } };
            a.Cooldown = 12 - level;
        });
    }

    /// <summary>
    /// The Falcon's dash: Blink moves it along the ship's course, then sets the ship there behind a shield.
    /// </summary>
    private static GameObject Blink()
    {
        GameObject blink = Build.Object("FalconBlink");
        blink.With<Blink>(b =>
        {
            b.Distance = 12;
            b.InvulnDuration = 1.5f;
            b.CastTime = 0.2f;
        });
        blink.With<AutoRecycle>(r => r.Delay = 0.5f);
        return blink;
    }

    /// <summary>
    /// Kittan's ability: a PlayerShooter that rides on the ship and fires a ring of piercing shards.
    /// </summary>
    private static GameObject Barrage()
    {
        GameObject shard = Weapons.Bolt("BarrageShard", 25, 28, p =>
        {
            p.PenetrateQuota = 2;
            p.PenetrateDamageRatio = 0.8f;
            p.SelfDestructTimeMin = p.SelfDestructTimeMax = 1.2f;
        });
        GameObject barrage = Build.Object("KittanBarrage");
        barrage.With<PlayerShooter>(s =>
        {
            s.StartOnEnabled = true;
            s.Sequences = new[]
            {
                new PlayerShooter.PatternSequence { Bullet = shard, Shots = 24, Interval = 0.03f, DeltaAngle = 30, RotationOfParent = true },
            };
        });
        barrage.With<AutoRecycle>(r => r.Delay = 1.5f);
        return barrage;
    }

    /// <summary>
    /// Kittan's drill: it hangs charging (collider off) until its animation's event switches KittanDrillRampage
    /// on, then rams through the enemies.
    /// </summary>
    private static GameObject Drill()
    {
        GameObject drill = Weapons.Bolt("KittanDrillProjectile", 60, 30, p =>
        {
            p.PenetrateQuota = 6;
            p.PenetrateDamageRatio = 1;
            p.SelfDestructTimeMin = p.SelfDestructTimeMax = 2.5f;
            p.MoveSequences = new[]
            {
                new Projectile.MoveSequence
                {
                    AnimName = "DrillCharge", AnimSpeed = 1, MaxSpeedMin = 2, MaxSpeedMax = 2,
                    AccelerationMin = 5, AccelerationMax = 5, ChangeTimeMin = 0.5f, ChangeTimeMax = 0.5f,
                },
                new Projectile.MoveSequence { MaxSpeedMin = 30, MaxSpeedMax = 30, AccelerationMin = 8, AccelerationMax = 8 },
            };
        });
        var clip = new AnimationClip("DrillCharge", 0.5f);
        clip.AddEvent(0.45f, "ChargingDrill");
        drill.With<Animation>(a => a.AddClip(clip, "DrillCharge"));
        Build.Object("Trail", drill.transform).With<ParticleSystem>();
        ParticleSystem effect = Build.Object("DrillEffect", drill.transform).With<ParticleSystem>();
        drill.With<KittanDrillRampage>(k =>
        {
            k.DrillEffect = effect;
            k.DrillSound = StartScene.Sound("DrillRampage");
        });
        return drill;
    }

    /// <summary>
    /// Left where the Falcon goes down when its reborn is EX: a blast that hurts the enemies around.
    /// </summary>
    private static GameObject RebornBlast()
    {
        GameObject blast = Weapons.Effect("RebornBlast", 1f);
        blast.With<SplashDamage>(s =>
        {
            s.Damage = 400;
            s.Radius = 8;
            s.DamageScale = 0.5f;
            s.RemoveProjectile = true;
        });
        return blast;
    }
}
