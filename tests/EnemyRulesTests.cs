// Rule tests for the enemy parts (EnemyTint, EnemyPhase, EnemyPowerUp, ExawormController) and the ship's
// FalconReborn, driven through Enemy and PlayerShip on objects put together here with the engine stand-in.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Each test builds its own small scene in the constructor. Errors that frames report are collected
/// by EngineTest, and its Dispose asserts that none are left.
/// </summary>
public class EnemyRulesTests : EngineTest
{
    /// <summary>
    /// This is the starting colour of every enemy sprite. The tint tests compare against it to show
    /// that a flash or a temporary colour has eased back to the default.
    /// </summary>
    private static readonly Color Body = new Color(0.2f, 0.4f, 0.6f, 1f);
    /// <summary>
    /// Kept so that tests can read the active, damageable and value lists, and so Spawn can
    /// register what it creates.
    /// </summary>
    private readonly EnemyManager enemies;
    /// <summary>
    /// WaveManager's Awake never runs, so nothing sets the wave. The constructor sets it to 1 by
    /// hand.
    /// </summary>
    private readonly WaveManager waves;

    // The scene parts an enemy reaches: camera, pools, indicators, EnemyManager, ScoreManager and a WaveManager
    // (installed without its Awake, which would build the whole level).
    public EnemyRulesTests()
    {
        // Runs before anything is made, so each test starts from Engine's reset state and not from
        // the objects of an earlier test.
        Engine.Reset();
        // The MainCamera tag is what lets Camera.main find this camera, which SpawnShip relies on
        // later.
        Make<Camera>("Main Camera", c => c.gameObject.tag = "MainCamera");
        Make<ObjectManager>("ObjectManager");
        GameObject indicator = Prefab("Indicator", typeof(SpriteRenderer));
        // All three indicator sizes point at the same prefab through a chained assignment.
        Make<EnemyIndicatorSystem>("Indicators", s => s.IndicatorPrefabSmall = s.IndicatorPrefabMedium = s.IndicatorPrefabLarge = indicator);
        enemies = Make<EnemyManager>("EnemyManager", m =>
        {
            m.DamageFlashColor = Color.red;
            m.HealFlashColor = Color.cyan;
            m.DestroyedEnemiesColor = Color.grey;
        });
        Make<ScoreManager>("ScoreManager", s =>
        {
            s.ToScoreRatio = 1;
            s.animName = "Pop";
            s.ScoreValueText = new GameObject("Score", typeof(RectTransform), typeof(Text)).GetComponent<Text>();
            // The clip is stored under "Pop", which must match animName above or the score
            // animation has no clip to play.
            s.ScoreAnimComp = Clip("ScoreAnim", "Pop");
        });
        waves = Hidden<WaveManager>();
        waves.CurrentWave = 1;
    }

    /// <summary>
    /// The object stays inactive while the component is added and setup runs. Unity defers Awake
    /// and OnEnable until the object is activated, so those methods see the fields that setup
    /// already filled in.
    /// </summary>
    private static T Make<T>(string name, Action<T> setup = null) where T : Component
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        T c = go.AddComponent<T>();
        setup?.Invoke(c);
        go.SetActive(true);
        return c;
    }

    // A manager on an inactive object, set as the scene's instance.
    private static T Hidden<T>() where T : Component
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        T c = go.AddComponent<T>();
        // Reflection writes the type's private static _instance field, so the manager's instance
        // accessor returns this component. A type without that field throws a
        // NullReferenceException here.
        typeof(T).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, c);
        return c;
    }

    /// <summary>
    /// The using block closes the Engine.Prefabs() scope even though the return sits inside it.
    /// </summary>
    private static GameObject Prefab(string name, params Type[] types)
    {
        using (Engine.Prefabs())
        {
            return new GameObject(name, types);
        }
    }

    private static Animation Clip(string name, string clip)
    {
        Animation anim = new GameObject(name).AddComponent<Animation>();
        // The clip lasts half a second and is added under its own name.
        anim.AddClip(new AnimationClip(clip, 0.5f), clip);
        return anim;
    }

    private static T Child<T>(GameObject parent, string name) where T : Component
    {
        T c = new GameObject(name).AddComponent<T>();
        // SetParent keeps the child's world position by default, which is the origin for a new
        // object.
        c.transform.SetParent(parent.transform);
        return c;
    }

    // An enemy prefab as the game's are made: collider, health, contact, destroy sequence, tint of one sprite.
    private static Enemy EnemyPrefab(string name, int health, params Type[] parts)
    {
        using (Engine.Prefabs())
        {
            // Sets up the components every enemy here shares. EnemyTint gets exactly one sprite,
            // which the Sprite helper reads back as index 0.
            GameObject go = new GameObject(name, typeof(CircleCollider2D), typeof(EnemyHealth), typeof(EnemyCollider), typeof(EnemyDestroyed), typeof(EnemyTint));
            go.GetComponent<EnemyHealth>().MaximumHealth = health;
            SpriteRenderer sprite = Child<SpriteRenderer>(go, "Body");
            sprite.color = Body;
            go.GetComponent<EnemyTint>().Sprites = new[] { sprite };
            // The extra parts are added before Enemy, so they already exist on the object when
            // Enemy is added last.
            foreach (Type t in parts)
            {
                go.AddComponent(t);
            }
            return go.AddComponent<Enemy>();
        }
    }

    // Spawned from the pool as WaveManager does; child enemies are not counted as active.
    private Enemy Spawn(Enemy prefab, Vector3 position = default)
    {
        // RespawnObject can hand back a pooled copy. Several tests use Assert.Same to show that a
        // deactivated enemy is the one that comes back.
        GameObject go = ObjectManager.instance.RespawnObject(prefab.gameObject, position, Quaternion.identity);
        // Child enemies such as escorts and worm segments skip AddActiveEnemy. They are not
        // counted, so ActiveEnemies holds only the top-level enemy.
        if (!prefab.IsChildEnemy)
        {
            enemies.AddActiveEnemy(go);
        }
        return go.GetComponent<Enemy>();
    }

    private static SpriteRenderer Sprite(Enemy e) => e.GetComponent<EnemyTint>().Sprites[0];

    private static EnemyHealth Health(Enemy e) => e.GetComponent<EnemyHealth>();

    /// <summary>
    /// Matches on the exact name, so it relies on spawned copies keeping the prefab's name. It also
    /// finds only objects that are currently active.
    /// </summary>
    private static Enemy[] Active(string name) => Array.FindAll(Object.FindObjectsOfType<Enemy>(), e => e.name == name);

    // ---- EnemyTint ----

    [Fact]
    public void DamageAndHealFlashThenEaseBackToTheDefaultColor()
    {
        Enemy e = Spawn(EnemyPrefab("Drone", 50));
        // The flash is set on the same call, with no frame needed. After 0.1 s the colour is
        // partway back, and by 0.3 s in total (0.1 + 0.2) it is Body again.
        e.Damage(10);
        Assert.Equal(Color.red, Sprite(e).color);
        Engine.Run(0.1f);
        Assert.NotEqual(Color.red, Sprite(e).color);
        Engine.Run(0.2f);
        Assert.Equal(Body, Sprite(e).color);

        e.Heal(5);
        Assert.Equal(Color.cyan, Sprite(e).color);
        Engine.Run(0.3f);
        Assert.Equal(Body, Sprite(e).color);
    }

    [Fact]
    public void DefaultColorsCanBeChangedForGoodOrForAWhile()
    {
        Enemy e = Spawn(EnemyPrefab("Drone", 50));
        // Needs one Step before the colour shows. After one more second the temporary default ends
        // and Body returns.
        e.SetTemporaryDefaultColor(Color.cyan, 1f);
        Engine.Step();
        Assert.Equal(Color.cyan, Sprite(e).color);
        Engine.Run(1f);
        Assert.Equal(Body, Sprite(e).color);

        // A permanent default also becomes the colour that a damage flash eases back to.
        e.SetDefaultColor(Color.black);
        e.Damage(1);
        Engine.Run(0.3f);
        Assert.Equal(Color.black, Sprite(e).color);
    }

    [Fact]
    public void DestroyedEnemyTakesTheDestroyedColorAndRespawnsInItsOwn()
    {
        Enemy prefab = EnemyPrefab("Drone", 50);
        Enemy e = Spawn(prefab);
        e.SetDefaultColor(Color.black);
        // Damage of 50 equals the maximum health of 50, so the enemy is destroyed and turns grey
        // at once. After 0.5 s it is inactive but still grey.
        e.Damage(50);
        Assert.Equal(Color.grey, Sprite(e).color);
        Engine.Run(0.5f);
        Assert.False(e.gameObject.activeSelf);
        Assert.Equal(Color.grey, Sprite(e).color);

        // The pooled copy comes back in Body and not in black, so a default set by SetDefaultColor
        // does not survive the respawn.
        Assert.Same(e, Spawn(prefab));
        Assert.Equal(Body, Sprite(e).color);
    }

    [Fact]
    public void DisabledColorUpdateLeavesTheSpritesToTheAnimation()
    {
        Enemy e = Spawn(EnemyPrefab("Drone", 50));
        // While updates are off, a colour set by hand survives a damage flash and half a second of
        // frames. Turning updates back on restores Body on the next frame.
        e.DisableColorUpdate(true);
        Sprite(e).color = Color.cyan;
        e.Damage(1);
        Engine.Run(0.5f);
        Assert.Equal(Color.cyan, Sprite(e).color);

        e.DisableColorUpdate(false);
        Engine.Step();
        Assert.Equal(Body, Sprite(e).color);
    }

    // ---- EnemyPhase ----

    private static Enemy BossPrefab(params EnemyPhase.Phase[] phases)
    {
        // The prefab's own health of 10 is the stretch before the first listed phase.
        Enemy prefab = EnemyPrefab("Boss", 10, typeof(EnemyPhase));
        prefab.GetComponent<EnemyPhase>().Phases = phases;
        return prefab;
    }

    [Fact]
    public void BossStartsEachPhaseWithItsHealth()
    {
        Enemy boss = Spawn(BossPrefab(new EnemyPhase.Phase { Health = 20 }, new EnemyPhase.Phase { Health = 30 }));
        // Damage of 10 empties the starting health. One frame later the first phase begins at 20,
        // with the collider, the damageable entry and the colour all restored.
        boss.Damage(10);
        Engine.Step();
        Assert.True(boss.gameObject.activeSelf);
        Assert.Equal(20, Health(boss).CurrentHealth);
        Assert.True(boss.IsDamageable);
        Assert.True(boss.GetComponent<CircleCollider2D>().enabled);
        Assert.Contains(boss.gameObject, enemies.DamageableObjects);
        Assert.Equal(Body, Sprite(boss).color);

        // Entering the second phase sets MaximumHealth as well as CurrentHealth to that phase's
        // 30.
        boss.Damage(20);
        Engine.Step();
        Assert.Equal(30, Health(boss).MaximumHealth);
        Assert.Equal(30, Health(boss).CurrentHealth);
    }

    [Fact]
    public void EscortPhaseShieldsTheBossUntilEveryEscortIsGone()
    {
        Enemy escort = EnemyPrefab("Escort", 5);
        // Escorts are child enemies, so Spawn's counting does not apply to them. The phase spawns
        // one escort per array entry, two in this case.
        escort.IsChildEnemy = true;
        Enemy boss = Spawn(BossPrefab(new EnemyPhase.Phase { Health = 20, Enemies = new[] { escort, escort }, SpawnRadius = 2 }));
        boss.Damage(10);
        Engine.Step();
        Enemy[] guards = Active("Escort");
        Assert.Equal(2, guards.Length);
        // While escorts live, the boss is shielded three ways: it is not damageable, its collider
        // is off and it is left out of DamageableObjects.
        Assert.False(boss.IsDamageable);
        Assert.False(boss.GetComponent<CircleCollider2D>().enabled);
        Assert.DoesNotContain(boss.gameObject, enemies.DamageableObjects);

        guards[0].Damage(5);
        Engine.Run(0.1f);
        Assert.False(boss.IsDamageable);
        // Only when the second of the two escorts falls is the boss open again. Its phase health
        // of 20 is untouched.
        guards[1].Damage(5);
        Engine.Run(0.1f);
        Assert.True(boss.IsDamageable);
        Assert.True(boss.GetComponent<CircleCollider2D>().enabled);
        Assert.Equal(20, Health(boss).CurrentHealth);
    }

    [Fact]
    public void BossIsRemovedAfterItsLastPhaseAndComesBackFromTheFirst()
    {
        Enemy prefab = BossPrefab(new EnemyPhase.Phase { Health = 20 });
        // The EnemyData entry at index 0 gives the boss a value of 5. EnemyIndex ties the prefab
        // to that entry, which is why the total reads 5 right after the spawn.
        enemies.EnemyList = new[] { new EnemyManager.EnemyData { EnemyName = "Boss", PrefabComponent = prefab, Value = 5 } };
        prefab.EnemyIndex = 0;
        Enemy boss = Spawn(prefab);
        Assert.Equal(5, enemies.CurrentTotalEnemyValues);
        // This takes 10 for the starting health, then 20 for the only phase. Afterwards the boss
        // is gone, the total value is back to 0, and with ToScoreRatio 1 the score equals the
        // value of 5.
        boss.Damage(10);
        Engine.Step();
        boss.Damage(20);
        Engine.Step();
        Assert.False(boss.gameObject.activeSelf);
        Assert.Empty(enemies.ActiveEnemies);
        Assert.Equal(0, enemies.CurrentTotalEnemyValues);
        Assert.Equal(5, ScoreManager.instance.Score);

        // The reused copy starts again from the prefab's 10 and then goes into the phase health of
        // 20, so the phase state is reset with the respawn.
        Assert.Same(boss, Spawn(prefab));
        Assert.Equal(10, Health(boss).CurrentHealth);
        boss.Damage(10);
        Engine.Step();
        Assert.Equal(20, Health(boss).CurrentHealth);
    }

    // ---- EnemyPowerUp ----

    private static ItemData Item(string name)
    {
        return new ItemData { ItemName = name, ShopName = name, IsUnlocked = true, GameObject = Prefab(name) };
    }

    [Fact]
    public void CacheDropsAPowerUpOfItsTypeWhereItWasDestroyed()
    {
        // Each list holds one item, so a Devastation drop can only carry EnergyMortar's object.
        DataManager data = Hidden<DataManager>();
        data.WeaponsList = new[] { Item("PulseGun") };
        data.DevastationsList = new[] { Item("EnergyMortar") };
        data.RestorationsList = new[] { Item("Heal") };
        GameObject drop = Prefab("PowerUp", typeof(Rigidbody2D), typeof(CircleCollider2D));
        using (Engine.Prefabs())
        {
            PowerUp p = drop.AddComponent<PowerUp>();
            p.Particles = Child<ParticleSystem>(drop, "Particles");
            p.Ring1 = Child<ParticleSystem>(drop, "Ring1");
            p.Ring2 = Child<ParticleSystem>(drop, "Ring2");
            p.Icon = Child<SpriteRenderer>(drop, "Icon");
            p.Label = Child<TextMesh>(drop, "Label");
        }
        // The red DevastationsColor is what the dropped icon is asserted to take.
        Make<PowerUpManager>("PowerUpManager", m => { m.PUPrefab = drop; m.DevastationsColor = Color.red; });
        Enemy prefab = EnemyPrefab("DevastationCache", 1, typeof(EnemyPowerUp));
        prefab.GetComponent<EnemyPowerUp>().DropType = PowerUpType.Devastation;
        // The cache is respawned directly instead of through Spawn. It is registered in
        // ActiveCaches, not in the active enemies.
        Enemy cache = ObjectManager.instance.RespawnObject(prefab.gameObject, new Vector3(3, 4, 0), Quaternion.identity).GetComponent<Enemy>();
        enemies.ActiveCaches.Add(cache.gameObject);

        // One point of damage destroys the cache, whose health is 1. The power-up appears at the
        // cache's position (3, 4, 0) one frame later, and the cache leaves ActiveCaches.
        cache.Damage(1);
        Engine.Step();
        PowerUp spawned = Object.FindObjectOfType<PowerUp>();
        Assert.Same(data.DevastationsList[0].GameObject, spawned.SpawnedObject);
        Assert.Equal(Color.red, spawned.Icon.color);
        Assert.True(spawned.transform.position == new Vector3(3, 4, 0));
        Assert.Empty(enemies.ActiveCaches);
        Assert.False(cache.gameObject.activeSelf);
    }

    // ---- ExawormController ----

    private Enemy SpawnWorm(bool individualDamage)
    {
        // Segments are child enemies with 10 health each. The head has 100 health and three
        // segments.
        Enemy segment = EnemyPrefab("Segment", 10);
        segment.IsChildEnemy = true;
        Enemy head = EnemyPrefab("Exaworm", 100, typeof(ExawormController));
        ExawormController worm = head.GetComponent<ExawormController>();
        worm.SegmentPrefab = segment;
        worm.SegmentCount = 3;
        worm.IndividualDamage = individualDamage;
        // wormComp is set by hand, so the head's Enemy reaches its controller.
        head.wormComp = worm;
        Hidden<PowerUpManager>();
        return Spawn(head);
    }

    [Fact]
    public void WormSegmentsShareTheHeadsHealthAndGoDownTogether()
    {
        Enemy head = SpawnWorm(false);
        Enemy[] body = Active("Segment");
        Assert.Equal(3, body.Length);
        // With shared health, both hits land on the head: 100 − 30 − 20 = 50. Each segment keeps
        // its own 10 and shows the red flash.
        body[2].Damage(30);
        head.Damage(20);
        Assert.Equal(50, Health(head).CurrentHealth);
        Assert.All(body, s => Assert.Equal(10, Health(s).CurrentHealth));
        Assert.All(body, s => Assert.Equal(Color.red, Sprite(s).color));

        // The further 50 brings the head to 0. Head and segments then go inactive, and no active
        // enemy is left.
        body[0].Damage(50);
        Engine.Run(0.1f);
        Assert.False(head.gameObject.activeSelf);
        Assert.Empty(enemies.ActiveEnemies);
        Assert.All(body, s => Assert.False(s.gameObject.activeSelf));
        // Unity's overloaded null check makes this assert that the segments were deactivated and
        // not destroyed.
        Assert.All(body, s => Assert.True(s != null));
    }

    [Fact]
    public void WormWithIndividualDamageLosesOnlyTheSegmentHitUntilTheHeadFalls()
    {
        Enemy head = SpawnWorm(true);
        Enemy[] body = Active("Segment");
        // With individual damage, 10 ends only the segment that was hit. Its neighbours stay
        // active and the head keeps all 100.
        body[1].Damage(10);
        Engine.Run(0.1f);
        Assert.False(body[1].gameObject.activeSelf);
        Assert.True(body[1] != null);
        Assert.True(body[0].gameObject.activeSelf && body[2].gameObject.activeSelf);
        Assert.Equal(100, Health(head).CurrentHealth);

        // When the head falls, every segment goes inactive with it.
        head.Damage(100);
        Engine.Run(0.1f);
        Assert.All(body, s => Assert.False(s.gameObject.activeSelf));
    }

    [Fact]
    public void WormSegmentsFollowTheHead()
    {
        Enemy head = SpawnWorm(false);
        // After the head jumps to x = 20, a single frame brings every segment to between 0.9 and
        // 3.01 units from it.
        head.transform.position = new Vector3(20, 0, 0);
        Engine.Step();
        Assert.All(Active("Segment"), s => Assert.InRange(Vector3.Distance(s.transform.position, head.transform.position), 0.9f, 3.01f));
    }

    // ---- FalconReborn ----

    private PlayerShip SpawnShip()
    {
        Make<ScreenFader>("ScreenFader", f =>
        {
            f.FaderPrefab = Prefab("Fader", typeof(RectTransform), typeof(Image));
            // Four empty fade channels are given to ScreenFader.
            f.FadeChannel = new GameObject[4];
        });
        // CameraMovement is added but disabled, so the camera stays put during the test.
        Camera.main.gameObject.AddComponent<CameraMovement>().enabled = false;
        GameObject go = new GameObject("RedFalcon1");
        // The ship is assembled while inactive, so PlayerShip and FalconReborn wake only after
        // MaxHealth, ShieldTime and their siblings are set.
        go.SetActive(false);
        go.tag = "Player";
        go.AddComponent<CircleCollider2D>();
        go.AddComponent<PlayerShipMovement>().enabled = false;
        Clip("Shield", "ShieldAnim").transform.SetParent(go.transform);
        Child<Transform>(go, "Aura").gameObject.SetActive(false);
        PlayerShip ship = go.AddComponent<PlayerShip>();
        ship.MaxHealth = 100;
        ship.ShieldTime = 1;
        go.AddComponent<FalconReborn>();
        // WaveManager is pointed at this ship; the second death is reported to WaveManager.
        waves.Player = go;
        go.SetActive(true);
        return ship;
    }

    [Fact]
    public void ShipIsRevivedOnceThenDestroyedForGood()
    {
        PlayerShip ship = SpawnShip();
        Engine.Run(5.1f);
        // A hit of 100 equals MaxHealth, which is fatal. Movement is stopped on the same call.
        ship.DamagePlayer(100);
        Assert.False(ship.GetComponent<PlayerShipMovement>().AllowMove);
        // After 1.5 s, FalconReborn has brought the ship back at 100 health, collider on, movement
        // allowed and invulnerable, and it is no longer available.
        Engine.Run(1.5f);
        Assert.True(ship.gameObject.activeSelf);
        Assert.Equal(100, ship.CurrentHealth);
        Assert.True(ship.GetComponent<CircleCollider2D>().enabled);
        Assert.True(ship.GetComponent<PlayerShipMovement>().AllowMove);
        Assert.True(ship.IsInvulnerable);
        Assert.False(ship.GetComponent<FalconReborn>().IsAvailable);

        Engine.Run(5.1f);
        // With the revive spent, the second fatal hit goes through.
        ship.DamagePlayer(100);
        Engine.Run(3f);
        // Told to WaveManager, which hides the ship and then fails on the end-game window this scene lacks.
        Assert.False(ship.gameObject.activeSelf);
        Assert.True(ship.CurrentHealth <= 0);
        Assert.All(errors, e => Assert.Contains("WaveManager", e.StackTrace));
        // The expected WaveManager errors are cleared here, so Dispose's empty-errors check still
        // passes.
        errors.Clear();
    }
}
