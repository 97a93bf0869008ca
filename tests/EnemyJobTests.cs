// Job tests for the enemies and the power-ups in the host's campaign levels, and rule tests for
// what they rest on: splash fall-off, the chain attack, the restorations and the devastations.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class EnemyJobTests : EngineTest
{
    /// <summary>
    /// Opens a campaign mission from the menu's GameManager. A quiet level has its wave manager (waves and
    /// caches) switched off in wave 1; the ship's auto-aiming weapon is always off, so only the test hurts the enemies.
    /// </summary>
    private PlayerShip Level(int mission, bool quiet)
    {
        Host.Start(NewDataDir());
        Host.Wait(5);
        GameManager.instance.ChangeScene(0, mission);
        for (int i = 0; i < 300 && WaveManager.instance == null; i++)
        {
            Engine.Step();
        }
        Assert.Equal("level_1_" + (mission + 1), Engine.ActiveSceneName);
        Engine.Step();
        WaveManager.instance.Weapon.SetActive(false);
        if (quiet)
        {
            // As in the first wave (the score multiplier counts the wave).
            WaveManager.instance.gameObject.SetActive(false);
            WaveManager.instance.CurrentWave = 1;
        }
        return WaveManager.instance.PlayerShipComponent;
    }

    // Spawned from its pool as WaveManager does; a frozen one keeps its place.
    private static Enemy Spawn(Enemy prefab, float x, float y, bool frozen = false)
    {
        GameObject go = ObjectManager.instance.RespawnObject(prefab.gameObject, new Vector3(x, y, 0), Quaternion.identity);
        EnemyManager.instance.AddActiveEnemy(go);
        go.GetComponent<EnemyMovement>().enabled = !frozen;
        return go.GetComponent<Enemy>();
    }

    private static GameObject Item(string name, Vector3 position)
    {
        return ObjectManager.instance.RespawnObject(PowerUps.Get(name), position, Quaternion.identity);
    }

    private static int Health(Enemy e) => e.GetComponent<EnemyHealth>().CurrentHealth;

    private static T[] Active<T>(string name) where T : Component => Object.FindObjectsOfType<T>().Where(c => c.name == name).ToArray();

    private static void WaitUntil(Func<bool> done, float seconds)
    {
        for (int i = 0; i < seconds * 60 && !done(); i++)
        {
            Engine.Step();
        }
        Assert.True(done());
    }

    // ---- Job tests: enemies ----

    [Fact]
    public void EnemiesMoveShootRamTakeHitsExplodeAndScoreTheBossInPhasesTheWormAsOne()
    {
        PlayerShip ship = Level(0, true);
        Assert.Same(Enemies.BulletBig, Resources.Load("Objects/Enemy/Projectile/BulletYellowBig"));
        Assert.Same(Enemies.BulletSmall, Resources.Load("Objects/Enemy/Projectile/BulletYellowSmall"));
        // A ram hurts the ship and the drone itself; hits flash; at zero it explodes and scores.
        Enemy drone = Spawn(Enemies.Drone, 30, -30, true);
        WaitUntil(() => !ship.IsInvulnerable, 6);
        int hull = ship.CurrentHealth, score = ScoreManager.instance.Score;
        drone.transform.position = ship.transform.position;
        Host.Wait(0.1f);
        Assert.Equal(hull - 15, ship.CurrentHealth);
        Assert.Equal(15, Health(drone));
        Assert.True(ObjectManager.instance.IsObjectPooled(Enemies.BulletSmall));
        drone.Damage(5);
        Assert.Equal(EnemyManager.instance.DamageFlashColor, drone.GetComponent<EnemyTint>().Sprites[0].color);
        drone.Damage(10);
        Host.Wait(0.5f);
        Assert.False(drone.gameObject.activeSelf);
        Assert.True(ObjectManager.instance.IsObjectPooled(Enemies.Explosion));
        Assert.Empty(EnemyManager.instance.ActiveEnemies);
        Assert.True(ScoreManager.instance.Score > score);

        // They move; the gunner stops, deploys its feet (thrust off) and fires volleys.
        Enemy chaser = Spawn(Enemies.Drone, 12, 0);
        Enemy gunner = Spawn(Enemies.Gunner, -10, 10);
        Host.Wait(6);
        Assert.NotEqual(new Vector3(12, 0, 0), chaser.transform.position);
        Assert.Equal("Fire", gunner.GetComponent<EnemyMovement>().ActiveState.StateName);
        Assert.False(gunner.transform.Find("Thrust").gameObject.activeSelf);
        Assert.True(ObjectManager.instance.IsObjectPooled(Enemies.BulletBig));

        // The boss: its second health bar comes with three escorts that shield it, the third after that.
        Enemy boss = Spawn(Enemies.Boss, 0, 15);
        boss.Damage(600);
        Host.Wait(1.5f);
        Enemy[] escorts = Active<Enemy>("Escort");
        Assert.Equal(3, escorts.Length);
        Assert.False(boss.IsDamageable);
        Assert.Equal(60, boss.GetComponent<EnemyCollider>().TouchDamage);
        foreach (Enemy escort in escorts)
        {
            escort.Damage(100);
        }
        Host.Wait(1);
        Assert.True(boss.IsDamageable);
        Assert.Equal(400, Health(boss));
        boss.Damage(400);
        Host.Wait(1.5f);
        Assert.Equal(500, boss.GetComponent<EnemyHealth>().MaximumHealth);
        score = ScoreManager.instance.Score;
        boss.Damage(Health(boss));
        Host.Wait(1.5f);
        Assert.False(boss.gameObject.activeSelf);
        Assert.True(ScoreManager.instance.Score > score);

        // The worm: a hit on any segment takes the one health, and the body goes down with the head.
        Enemy worm = Spawn(Enemies.Exaworm, -15, -5);
        Host.Wait(0.5f);
        Enemy[] body = Active<Enemy>("ExawormSegment");
        Assert.Equal(8, body.Length);
        body[3].Damage(100);
        Assert.Equal(700, Health(worm));
        Assert.All(body, s => Assert.Equal(100, Health(s)));
        body[0].Damage(700);
        Host.Wait(1.5f);
        Assert.False(worm.gameObject.activeSelf);
        Assert.All(body, s => Assert.False(s.gameObject.activeSelf));
        Assert.Contains(gunner.gameObject, EnemyManager.instance.ActiveEnemies);
    }

    [Fact]
    public void TheBossLaserGrowsHurtsTheShipInsideItThenEnds()
    {
        PlayerShip ship = Level(0, true);
        WaitUntil(() => !ship.IsInvulnerable, 6);
        Enemy boss = Spawn(Enemies.Boss, 20, -30, true);
        GameObject laser = boss.transform.Find("Laser").gameObject;
        LaserBeam beam = laser.GetComponent<LaserBeam>();
        WaitUntil(() => laser.activeSelf, 4);
        Engine.Step();
        Assert.True(laser.GetComponent<Animation>()["grow"].time > 0 && !beam.DamageOn);
        WaitUntil(() => beam.DamageOn, 0.6f);
        // Flying in hits with the boss's touch (the beam is part of its body); once the shield is down the beam burns.
        ship.transform.position = laser.transform.position;
        Host.Wait(0.1f);
        ship.IsInvulnerable = false;
        int hull = ship.CurrentHealth;
        Host.Wait(0.1f);
        Assert.Equal(hull - 40, ship.CurrentHealth);
        WaitUntil(() => !laser.activeSelf, 3);

        // With no charging the beam shows at once and ends after its 2 s; as a toggle it goes off at once.
        BeamPoint point = boss.GetComponent<BeamPoint>();
        boss.GetComponent<EnemyActions>().StopActions();
        point.ChargingSpeed = 0;
        point.FireBeam();
        Assert.True(laser.activeSelf && beam.DamageOn);
        WaitUntil(() => !laser.activeSelf, 2.1f);
        point.Toggle = true;
        point.FireBeam();
        Assert.True(beam.DamageOn);
        point.FireBeam();
        Assert.False(laser.activeSelf);
    }

    // ---- Job tests: power-ups ----

    [Fact]
    public void ACacheEveryFiveSecondsDropsAnUnlockedPowerUpThatTheShipPicksUp()
    {
        PlayerShip ship = Level(1, false);
        // Holds the first wave open (a new wave restarts the cache timer).
        EnemyManager.instance.CurrentTotalEnemyValues += 100;
        List<GameObject> caches = EnemyManager.instance.ActiveCaches;
        WaitUntil(() => caches.Count == 1, 9);
        Host.Wait(4.9f);
        Assert.Single(caches);
        Host.Wait(0.2f);
        Assert.Equal(2, caches.Count);

        GameObject cache = caches[0];
        PowerUpType type = cache.GetComponent<EnemyPowerUp>().DropType;
        cache.GetComponent<Enemy>().Damage(1000);
        Host.Wait(1);
        Assert.False(cache.activeSelf);
        Assert.DoesNotContain(cache, caches);
        PowerUp pickup = Object.FindObjectOfType<PowerUp>();
        ItemData[] unlocked = type == PowerUpType.Weapon ? DataManager.instance.GetUnlockedWeaponItemDataList()
            : type == PowerUpType.Devastation ? DataManager.instance.GetUnlockedDevastationsItemDataList()
            : DataManager.instance.GetUnlockedRestorationsItemDataList();
        ItemData item = unlocked.Single(i => i.ShopName == pickup.Label.text);
        Assert.Same(item.GameObject, pickup.SpawnedObject);
        Assert.Equal(PowerUpManager.instance.GetPowerUpTypeColor(type), pickup.Icon.color);

        ship.transform.position = pickup.transform.position;
        Host.Wait(0.1f);
        Assert.NotEmpty(Active<Transform>(item.GameObject.name));
        Host.Wait(0.6f);
        Assert.False(pickup.gameObject.activeSelf);
    }

    // ---- Rules ----

    [Fact]
    public void PlasmaBurstDamageFallsOffToItsEdgeAndClearsEnemyBullets()
    {
        Level(0, true);
        Vector3 centre = new Vector3(20, 20, 0);
        Vector3[] offsets = { Vector3.zero, new Vector3(6, 0, 0), new Vector3(0, -9, 0), new Vector3(-14, 0, 0) };
        Enemy[] targets = offsets.Select(o => Spawn(Enemies.Boss, centre.x + o.x, centre.y + o.y, true)).ToArray();
        GameObject bullet = ObjectManager.instance.RespawnObject(Enemies.BulletBig, centre + new Vector3(3, 3, 0), Quaternion.identity);
        Item("PlasmaBurst", centre);
        Host.Wait(0.5f);
        // 200 at the centre, down to 40% at 12 units: 200 - d/12 * 200 * 0.6; nothing beyond 12.
        Assert.Equal(new[] { 400, 460, 490, 600 }, targets.Select(Health));
        Assert.False(bullet.activeSelf);
        Assert.True(ObjectManager.instance.IsObjectPooled(PowerUps.BulletRemovePrefab));
    }

    [Fact]
    public void ChainSparkJumpsToTheNearestEnemiesInRangeAndNotBackToTheOnesItHit()
    {
        Level(0, true);
        GameObject spark = PowerUps.Get("DecoyDrone").GetComponent<PlayerShooter>().Sequences[0].Bullet;
        Enemy[] line = { Spawn(Enemies.Gunner, -17, 20, true), Spawn(Enemies.Gunner, -12, 20, true), Spawn(Enemies.Gunner, -7, 20, true) };
        Enemy far = Spawn(Enemies.Gunner, -20, 0, true);
        Enemy[] pair = { Spawn(Enemies.Gunner, 20, -20, true), Spawn(Enemies.Gunner, 25, -20, true) };
        ObjectManager.instance.RespawnObject(spark, new Vector3(-20, 20, 0), Quaternion.identity);
        ObjectManager.instance.RespawnObject(spark, new Vector3(18, -20, 0), Quaternion.identity);
        Host.Wait(1.5f);
        // Three jumps of 40 along the line, none to the one 20 units off; the pair is hit once each.
        Assert.All(line, e => Assert.Equal(80, Health(e)));
        Assert.Equal(120, Health(far));
        Assert.All(pair, e => Assert.Equal(80, Health(e)));
        Assert.Empty(Active<ChainAttack>("ChainSpark"));
    }

    [Fact]
    public void RestorationsHealAtOnceByStealingAndOverTime()
    {
        PlayerShip ship = Level(0, true);
        ship.CurrentHealth = 100;
        Item("Heal", ship.transform.position);
        Host.Wait(0.5f);
        Assert.Equal(100 + ship.MaxHealth / 4, ship.CurrentHealth);

        // Every hit on an enemy heals 8, 15 times; the next hit leaves a healing field instead.
        ship.CurrentHealth = 100;
        Enemy gunner = Spawn(Enemies.Gunner, 30, 30, true);
        Item("Lifesteal", ship.transform.position);
        Host.Wait(0.1f);
        for (int i = 0; i < 15; i++)
        {
            gunner.Damage(1);
        }
        Assert.Equal(220, ship.CurrentHealth);
        gunner.Damage(1);
        Host.Wait(1);
        Assert.Empty(PowerUpManager.instance.Lifesteals);
        Assert.Single(Active<PUHealingField>("HealingField"));
        Assert.InRange(ship.CurrentHealth, 235, 250);

        // Regenerate: a shield, then the hull comes back bit by bit.
        Host.Wait(6);
        ship.CurrentHealth = 100;
        Item("Regenerate", ship.transform.position);
        Host.Wait(0.2f);
        Assert.True(ship.IsInvulnerable);
        Host.Wait(2);
        Assert.InRange(ship.CurrentHealth, 120, 499);
        Host.Wait(12);
        Assert.Equal(100 + ship.MaxHealth * 2 / 5, ship.CurrentHealth);
    }

    [Fact]
    public void DevastationsFireASpiralSlowTimeAndLeaveADecoy()
    {
        PlayerShip ship = Level(0, true);
        Item("PulseSpiral", ship.transform.position);
        Host.Wait(1.6f);
        Assert.Equal(36, Active<Projectile>("SpiralPulse").Length);

        Item("TimeWarp", ship.transform.position);
        Host.Wait(0.1f);
        Assert.Equal(0.4f, Time.timeScale);
        Assert.Equal(0.2f, PowerUpManager.instance.TimeAffection);
        Host.Wait(5.1f);
        Assert.Equal(1f, Time.timeScale);

        // The enemies' target sits on the decoy while it zaps them; then it goes back to the ship.
        Enemy gunner = Spawn(Enemies.Gunner, 30, 30, true);
        GameObject decoy = Item("DecoyDrone", new Vector3(25, 30, 0));
        Host.Wait(1);
        PlayerTarget target = Object.FindObjectOfType<PlayerTarget>();
        Assert.False(target.IsFollowPlayer);
        Assert.Equal(decoy.transform.position, target.transform.position);
        Assert.True(Health(gunner) < 120);
        Host.Wait(6.5f);
        Assert.True(target.IsFollowPlayer);
        Assert.False(decoy.activeSelf);
    }
}
