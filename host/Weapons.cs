// The weapon prefabs of DataManager's WeaponsList (Weapon with its attacks, projectiles, muzzle flashes, hit
// and self-destruct effects), and the projectile and effect builders the ship prefabs share.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Weapons
{
    private static readonly Dictionary<string, GameObject> weapons = new Dictionary<string, GameObject>();

    /// <summary>
    /// Builds every weapon prefab once (the engine was reset before).
    /// </summary>
    public static void Register()
    {
        weapons.Clear();
        using (Engine.Prefabs())
        {
            Add(PulseGun());
            Add(TriwayGun());
            Add(EnergyMortar());
            Add(ChainLightning());
        }
    }

    /// <summary>
    /// The weapon prefab of a WeaponsList item, by ItemName.
    /// </summary>
    public static GameObject Get(string itemName)
    {
        GameObject weapon;
        return weapons.TryGetValue(itemName, out weapon) ? weapon : null;
    }

    private static void Add(GameObject weapon)
    {
        weapons.Add(weapon.name, weapon);
    }

    /// <summary>
    /// Rapid single bolts.
    /// </summary>
    private static GameObject PulseGun()
    {
        Color blue = new Color32(124, 210, 255, 255);
        GameObject bolt = Bolt("PulseBolt", 10, 40, p =>
        {
            p.SelfDestructTimeMin = p.SelfDestructTimeMax = 1.2f;
            p.Muzzleflash = Effect("PulseFlash", 0.2f);
            p.CollisionSpawns = new[] { Effect("PulseSpark", 0.4f) };
            p.CollisionEffectColor = blue;
        });
        return Weapon("PulseGun", 100, 25, 50, new Weapon.Attack { Projectile = bolt, FireDelay = 0.12f, Burst = 1, Recoil = 2, EnergyCost = 5 });
    }

    /// <summary>
    /// Three bolts in a spread that go through one enemy at half damage.
    /// </summary>
    private static GameObject TriwayGun()
    {
        GameObject bolt = Bolt("TriwayBolt", 12, 35, p =>
        {
            p.PenetrateQuota = 1;
            p.PenetrateDamageRatio = 0.5f;
            p.SelfDestructTimeMin = p.SelfDestructTimeMax = 1f;
            p.CollisionSpawns = new[] { Effect("TriwaySpark", 0.4f) };
            p.CollisionEffectColor = new Color32(255, 210, 90, 255);
        });
        bolt.With<TrailRenderer>(t => t.time = 0.2f);
        return Weapon("TriwayGun", 100, 20, 40, new Weapon.Attack { Projectile = bolt, FireDelay = 0.3f, Burst = 3, FireAngle = 15, EnergyCost = 10 });
    }

    /// <summary>
    /// The charge weapon: held, it charges for ChargeTime; released when full, it lobs a shell that bursts (splash
    /// damage falling off with distance) on a hit or when its fuse runs out.
    /// </summary>
    private static GameObject EnergyMortar()
    {
        GameObject blast = Effect("MortarBlast", 0.8f);
        blast.With<SplashDamage>(s =>
        {
            s.Damage = 80;
            s.Radius = 4;
            s.DamageScale = 0.5f;
        });
        GameObject shell = Bolt("MortarShell", 40, 18, p =>
        {
            p.SelfDestructTimeMin = 0.9f;
            p.SelfDestructTimeMax = 1.1f;
            p.CollisionSpawns = new[] { blast };
            p.SelfDestructSpawns = new[] { blast };
            p.CollisionEffectColor = p.SelfDestructEffectColor = new Color32(255, 120, 60, 255);
        });
        GameObject mortar = Weapon("EnergyMortar", 100, 15, 30, new Weapon.Attack { Projectile = shell, FireDelay = 0.5f, Burst = 1, EnergyCost = 40 });
        Weapon weapon = mortar.GetComponent<Weapon>();
        weapon.UseCharge = true;
        weapon.ChargeTime = 1;
        weapon.FiringSound = StartScene.Sound("MortarFire");
        weapon.ChargingSound = StartScene.Sound("MortarCharge");
        return mortar;
    }

    /// <summary>
    /// A homing orb whose hit sets off a ChainAttack that jumps to the enemies nearby.
    /// </summary>
    private static GameObject ChainLightning()
    {
        Color violet = new Color32(180, 140, 255, 255);
        GameObject arc = Build.Object("ChainArc");
        arc.With<AudioSource>();
        arc.With<ChainAttack>(c =>
        {
            c.AttackTimes = 3;
            c.LastHitSize = 2;
            c.MaximumRange = 15;
            c.MoveSpeed = 60;
            c.Damage = 15;
            c.HitColorOverride = violet;
            c.OnHitObject = Effect("LightningSpark", 0.4f);
            c.SoundOnHit = StartScene.Sound("ChainHit");
        });
        GameObject orb = Bolt("LightningOrb", 20, 22, p =>
        {
            p.SelfDestructTimeMin = p.SelfDestructTimeMax = 2f;
            p.CollisionSpawns = new[] { arc };
            p.MoveSequences = new[]
            {
                new Projectile.MoveSequence
                {
                    FollowTarget = true, MaxSpeedMin = 22, MaxSpeedMax = 22, AccelerationMin = 10, AccelerationMax = 10,
                    TurnAccelerationMin = 6, TurnAccelerationMax = 6, moveTargetUpdateTime = 0.25f, moveTargetTriggerRadius = 25,
                },
            };
        });
        // A trail left behind for a while when the orb is recycled.
        GameObject trail = Build.Object("Trail", orb.transform);
        trail.With<ParticleSystem>();
        orb.GetComponent<Projectile>().ParticleSystemTrails = new[] { trail };
        return Weapon("ChainLightning", 100, 20, 40, new Weapon.Attack { Projectile = orb, FireDelay = 0.4f, Burst = 1, EnergyCost = 12 });
    }

    /// <summary>
    /// A weapon: the two audio sources Weapon finds by name and the point its attacks fire from.
    /// </summary>
    private static GameObject Weapon(string name, float maxEnergy, float regeneration, float reclaim, Weapon.Attack attack)
    {
        GameObject weapon = Build.Object(name);
        Build.Object("FireAudioSource", weapon.transform).With<AudioSource>();
        Build.Object("ChargeAudioSource", weapon.transform).With<AudioSource>();
        Transform point = Build.Object("FirePoint", weapon.transform).transform;
        point.localPosition = new Vector3(0, 1.2f, 0);
        attack.PointFire = point;
        weapon.With<Weapon>(w =>
        {
            w.AudioVolume = 1;
            w.MaxEnergy = maxEnergy;
            w.EnergyRegeneration = regeneration;
            w.EnergyRegenerationReclaim = reclaim;
            w.Attacks = new[] { attack };
        });
        return weapon;
    }

    /// <summary>
    /// A player projectile flying straight at speed (setup may change any field, e.g. the move sequences).
    /// </summary>
    public static GameObject Bolt(string name, int damage, float speed, Action<Projectile> setup)
    {
        GameObject bolt = Build.Object(name, null, "PlayerProjectile");
        bolt.With<Rigidbody2D>();
        bolt.With<CircleCollider2D>(c =>
        {
            c.radius = 0.3f;
            c.isTrigger = true;
        });
        bolt.With<AudioSource>();
        bolt.With<Projectile>(p =>
        {
            p.Damage = damage;
            p.SoundOnFired = StartScene.Sound("PlayerShot");
            p.SoundVolume = 0.5f;
            p.MoveSequences = new[]
            {
                new Projectile.MoveSequence { MaxSpeedMin = speed, MaxSpeedMax = speed, AccelerationMin = 60, AccelerationMax = 60 },
            };
            setup(p);
        });
        return bolt;
    }

    /// <summary>
    /// A pooled effect: a particle system whose color ColorOverrider sets, recycled after a delay.
    /// </summary>
    public static GameObject Effect(string name, float delay)
    {
        GameObject effect = Build.Object(name);
        ParticleSystem particles = effect.With<ParticleSystem>();
        effect.With<ColorOverrider>(c => c.Particles = new[] { particles });
        effect.With<AutoRecycle>(r => r.Delay = delay);
        return effect;
    }
}
