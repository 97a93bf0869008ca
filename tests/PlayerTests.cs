// The player's side in a level: the ship and its weapons through the host's level scene
// and commands, plus rule tests of penetration, homing, self-destruct, energy and charge, and the joystick modes.
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class PlayerTests : EngineTest
{
    private GameObject dummy;

    /// <summary>
    /// A fresh first launch, then mission 1-1 from the menu's data (with the given stick mode and ship).
    /// </summary>
    private void Level(int controlMode = 1, string ship = "RedFalcon")
    {
        Host.Start(NewDataDir());
        Host.Wait(5);
        DataManager.instance.ActiveSettings.ControlMode = controlMode;
        DataManager.instance.ActiveSaveData.ActiveShip = ship;
        foreach (ItemUpgradeableData data in DataManager.instance.ShipsList.Where(s => s.CurrentLevel == 0))
        {
            data.CurrentLevel = 1;
        }
        GameManager.instance.ChangeScene(0, 0);
        Host.Wait(3);
        Assert.Equal("level_1_1", Engine.ActiveSceneName);
    }

    /// <summary>
    /// Mission 1-1 with its tutorial held, so no wave comes, and nothing aimed or fired.
    /// </summary>
    private void QuietLevel(int controlMode = 1, string ship = "RedFalcon")
    {
        Level(controlMode, ship);
        Object.FindObjectOfType<TutorialController>().StopAllCoroutines();
        InputManager.instance.UseAutoAim = false;
    }

    private static PlayerShip Ship => WaveManager.instance.PlayerShipComponent;

    private static Weapon CurrentWeapon => WaveManager.instance.Weapon.GetComponent<Weapon>();

    private static InputManager Sticks => InputManager.instance;

    /// <summary>
    /// A still target with plenty of health, pooled and spawned as the waves spawn enemies.
    /// </summary>
    private Enemy Target(float x, float y)
    {
        if (dummy == null)
        {
            using (Engine.Prefabs())
            {
                dummy = Build.Object("Target", null, "Enemy");
                dummy.With<CircleCollider2D>(c => c.radius = 1);
                dummy.With<EnemyHealth>(h => h.MaximumHealth = 1000);
                dummy.With<EnemyCollider>();
                dummy.With<EnemyDestroyed>();
                SpriteRenderer body = Build.Object("Body", dummy.transform).With<SpriteRenderer>();
                dummy.With<EnemyTint>(t => t.Sprites = new[] { body });
                dummy.With<Enemy>();
            }
        }
        return ObjectManager.instance.RespawnObject(dummy, new Vector3(x, y), Quaternion.identity).GetComponent<Enemy>();
    }

    private static int Lost(Enemy target) => 1000 - target.GetComponent<EnemyHealth>().CurrentHealth;

    /// <summary>
    /// A weapon's projectile, spawned from its pool as the weapon fires it (angle 0 flies up).
    /// </summary>
    private static GameObject Fire(string weapon, float x, float y)
    {
        GameObject projectile = Weapons.Get(weapon).GetComponent<Weapon>().Attacks[0].Projectile;
        return ObjectManager.instance.RespawnObject(projectile, new Vector3(x, y), Quaternion.identity);
    }

    // Pool folders carry the prefab's name too, but no behaviour.
    private static int Active(string name) => Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.name == name).Select(b => b.gameObject).Distinct().Count();

    private static void Near(float expected, float actual, float tolerance)
    {
        Assert.InRange(actual, expected - tolerance, expected + tolerance);
    }

    // ---- Job tests: the ship ----

    [Fact]
    public void ShipMovesByKeysTouchAndMouseIsShieldedAndGoesDown()
    {
        QuietLevel();
        PlayerShip ship = Ship;
        Assert.Equal("RedFalcon1(Clone)", ship.name);
        Assert.True(ship.IsInvulnerable);

        // Keyboard axes, then a finger and the mouse on the dynamic stick (left half of the screen).
        // The camera follows and the thruster (pointing back) flares while the ship turns to its course.
        Vector3 start = ship.transform.position;
        Host.Axis(1, 0);
        Host.Wait(1);
        Assert.True(ship.transform.Find("MainBody/Thrust").localScale.x > 1);
        Host.Axis(0, 0);
        Assert.True(ship.transform.position.x - start.x > 4);
        Assert.True(Camera.main.transform.position.x > 2);
        start = ship.transform.position;
        Host.Touch(0, 300, 300, "began");
        Host.Touch(0, 300, 400, "moved");
        Host.Wait(1);
        Host.Touch(0, 300, 400, "ended");
        Assert.Equal(Vector2.zero, Sticks.MovementValue);
        Assert.True(ship.transform.position.y - start.y > 4);
        start = ship.transform.position;
        Host.Mouse(300, 300, "down");
        Host.Mouse(200, 300, "move");
        Host.Wait(1);
        Host.Mouse(200, 300, "up");
        Assert.True(start.x - ship.transform.position.x > 4);

        // The ability button: the Falcon blinks 12 units ahead behind a shield.
        Host.Wait(3);
        Assert.False(ship.IsInvulnerable);
        Host.Axis(0, 1);
        Host.Wait(0.2f);
        start = ship.transform.position;
        Host.Click("AbilityButton");
        Host.Wait(0.4f);
        Host.Axis(0, 0);
        Assert.True(ship.transform.position.y - start.y > 11);
        Assert.True(ship.IsInvulnerable);

        // An enemy shot: damage and a new shield.
        Host.Wait(2);
        Assert.False(ship.IsInvulnerable);
        Vector3 at = ship.transform.position;
        ObjectManager.instance.RespawnObject(Enemies.BulletSmall, at + new Vector3(0, 4), Quaternion.Euler(0, 0, 180));
        Host.Wait(1);
        Assert.True(ship.CurrentHealth < ship.MaxHealth);
        Assert.True(ship.IsInvulnerable);

        // At zero health the Falcon rises once, then goes down and the mission ends.
        Host.Wait(2.5f);
        ship.DamagePlayer(ship.CurrentHealth);
        Host.Wait(2.5f);
        Assert.True(ship.gameObject.activeSelf);
        Assert.Equal(ship.MaxHealth, ship.CurrentHealth);
        Host.Wait(5.5f);
        ship.DamagePlayer(ship.CurrentHealth);
        Host.Wait(3);
        Assert.False(ship.gameObject.activeSelf);
        Assert.Contains("EndGameWindow", Host.Show());
    }

    // ---- Job tests: weapons ----

    [Fact]
    public void WeaponAutoAimsAimsByStickAndMouseAndIsReplacedByAPickup()
    {
        Level();
        Object.FindObjectOfType<TutorialController>().StopAllCoroutines();
        Assert.Equal("PulseGun", WaveManager.instance.Weapon.name);

        // Auto-aim turns the ship to the nearest enemy in range and shoots it.
        Enemy far = Target(40, 0);
        Enemy near = Target(-12, 0);
        Host.Wait(2);
        Near(90, Ship.transform.eulerAngles.z, 5);
        Assert.True(Lost(near) > 0);
        Assert.Equal(0, Lost(far));
        Assert.True(CurrentWeapon.Energy < CurrentWeapon.MaxEnergy);

        // Manual aim: the shoot stick (right half of the screen) turns the ship and fires.
        // The app sent to the background comes back paused; the pause window holds the auto-aim switch.
        Host.Background();
        Host.Toggle("AutoAimToggle", true);
        Host.Click("ContinueButton");
        Assert.False(Sticks.UseAutoAim);
        Host.Wait(1);
        int lost = Lost(far);
        Host.Touch(1, 1500, 500, "began");
        Host.Touch(1, 1600, 500, "moved");
        Host.Wait(2);
        Host.Touch(1, 1600, 500, "ended");
        Near(270, Ship.transform.eulerAngles.z, 1);
        Assert.True(Lost(far) > lost);

        // Without touch the ship faces the mouse.
        Sticks.UseTouch = false;
        Vector3 screen = Camera.main.WorldToScreenPoint(Ship.transform.position);
        Host.Mouse(screen.x, screen.y - 200, "move");
        Host.Wait(0.1f);
        Near(180, Ship.transform.eulerAngles.z, 1);

        // A weapon pickup replaces the current weapon.
        GameObject pickup = ObjectManager.instance.RespawnObject(PowerUps.Pickup, Ship.transform.position + new Vector3(0, 8), Quaternion.identity);
        pickup.GetComponent<PowerUp>().SpawnedObject = Weapons.Get("TriwayGun");
        Host.Axis(0, 1);
        Host.Wait(2);
        Host.Axis(0, 0);
        Assert.Equal("TriwayGun", WaveManager.instance.Weapon.name);
        Assert.Single(Object.FindObjectsOfType<Weapon>());
    }

    // ---- Rules: projectiles ----

    [Fact]
    public void ProjectilesPenetrateByQuotaAtTheirDamageRatio()
    {
        QuietLevel();
        // TriwayBolt: 12 damage, goes through one enemy at half damage.
        Enemy[] column = { Target(20, 5), Target(20, 10), Target(20, 15) };
        GameObject bolt = Fire("TriwayGun", 20, 0);
        Host.Wait(1);
        Assert.Equal(new[] { 12, 6, 0 }, column.Select(Lost));
        Assert.False(bolt.activeSelf);

        // PulseBolt: no quota, stops at the first; its hit spawns a spark, recycled soon after.
        Enemy[] row = { Target(-20, 5), Target(-20, 10) };
        Fire("PulseGun", -20, 0);
        Host.Wait(0.2f);
        Assert.Equal(new[] { 10, 0 }, row.Select(Lost));
        Assert.Equal(1, Active("PulseSpark"));
        Host.Wait(0.5f);
        Assert.Equal(0, Active("PulseSpark"));
    }

    [Fact]
    public void OrbHomesAndChainsAndShellBurstsWithFallOff()
    {
        QuietLevel();
        // Fired straight up, the orb bends to a target off its course; its hit chains to the next one.
        Enemy first = Target(28, 12);
        Enemy second = Target(34, 12);
        Fire("ChainLightning", 20, 0);
        Host.Wait(2);
        Assert.Equal(20, Lost(first));
        Assert.Equal(15, Lost(second));
        // Fired again once it is back in its pool (its trail's 5 s), with nothing in range, the orb flies on up (but
        // for the drift its body keeps from its last flight), not to its old target.
        first.transform.position = second.transform.position = new Vector3(60, 12);
        Host.Wait(5);
        GameObject orb = Fire("ChainLightning", 20, 0);
        Host.Wait(0.5f);
        Near(20, orb.transform.position.x, 1.5f);

        // The shell's fuse burns out in open space: its blast hurts by distance (80 at the centre, half at Radius).
        Enemy close = Target(-18, 17);
        GameObject shell = Fire("EnergyMortar", -20, 0);
        Host.Wait(1.2f);
        Assert.False(shell.activeSelf);
        Transform blast = Object.FindObjectsOfType<SplashDamage>().Single().transform;
        float distance = Vector2.Distance(blast.position, close.transform.position);
        Assert.InRange(distance, 1.9f, 4);
        Assert.Equal(Mathf.RoundToInt(80 - distance / 4 * 80 * 0.5f), Lost(close));
    }

    // ---- Rules: energy and charge ----

    [Fact]
    public void EnergyDrainsByShotsThenReclaimsBeforeFiringAgain()
    {
        QuietLevel();
        // A newly equipped weapon starts empty and reclaims (50 a second) before its first shot.
        ObjectManager.instance.RespawnObject(Weapons.Get("PulseGun"), Vector3.zero, Quaternion.identity);
        Weapon gun = CurrentWeapon;
        Assert.True(gun.EnergyReclaim);
        Sticks.ShootValue = Vector2.up;
        Host.Wait(1);
        Near(50, gun.Energy, 2);
        Assert.Equal(0, gun.Attacks[0].LastFireTime);
        Host.Wait(1.1f);

        // Full: 5 a shot every 8 frames (a little regained each time) empties it in about 3 s; then it must
        // refill completely, even while the trigger is held.
        Assert.False(gun.EnergyReclaim);
        float firing = 0;
        for (; !gun.EnergyReclaim && firing < 5; firing += 0.05f)
        {
            Host.Wait(0.05f);
        }
        Near(2.9f, firing, 0.3f);
        Assert.Equal(0, gun.Energy);
        float lastShot = gun.Attacks[0].LastFireTime;
        Host.Wait(1);
        Assert.Equal(lastShot, gun.Attacks[0].LastFireTime);
        // Regained from the end of the last shot's delay: 50 a second for 1 - 0.12 s.
        Near(44, gun.Energy, 1);
        // A pause holds the energy where it is.
        Host.Background();
        Host.Wait(0.5f);
        Near(44, gun.Energy, 1);
        Host.Key(KeyCode.Escape);
        Sticks.ShootValue = Vector2.zero;
        Host.Wait(1.2f);
        Assert.False(gun.EnergyReclaim);
        Assert.Equal(100, gun.Energy);
    }

    [Fact]
    public void ChargeWeaponFiresOnlyWhenReleasedFullyCharged()
    {
        QuietLevel();
        ObjectManager.instance.RespawnObject(Weapons.Get("EnergyMortar"), Vector3.zero, Quaternion.identity);
        Weapon mortar = CurrentWeapon;
        Host.Wait(3.5f);
        Assert.Equal(100, mortar.Energy);

        // Half a charge drains half the cost (40 over 1 s) and a release spends no shot.
        Sticks.ShootValue = Vector2.up;
        Host.Wait(0.5f);
        Near(80, mortar.Energy, 1);
        Sticks.ShootValue = Vector2.zero;
        Host.Wait(0.1f);
        Assert.Equal(0, Active("MortarShell"));

        // A full charge drains the whole cost, then holds; the release fires one shell for 1 more.
        Host.Wait(1.5f);
        Sticks.ShootValue = Vector2.up;
        Host.Wait(1.5f);
        float charged = mortar.Energy;
        Near(60, charged, 2);
        Sticks.ShootValue = Vector2.zero;
        Engine.Step();
        Assert.Equal(1, Active("MortarShell"));
        Near(charged - 1, mortar.Energy, 0.01f);
    }

    // ---- Rules: joysticks ----

    [Fact]
    public void FixedSticksTakeTouchesInsideTheirAreasOnly()
    {
        QuietLevel(0);
        Sticks.UseAutoAim = true;
        // Default settings: 120 px sticks 80 px across and 120 px up from the bottom corners, 36 px of travel.
        Host.Touch(0, 500, 500, "began");
        Assert.Equal(Vector2.zero, Sticks.MovementValue);
        Host.Touch(0, 500, 500, "ended");
        Host.Touch(0, 100, 100, "began");
        Host.Touch(0, 300, 120, "moved");
        Near(1, Sticks.MovementValue.magnitude, 1e-3f);
        Near(1, Sticks.MovementValue.x, 1e-3f);
        Host.Touch(1, 1840, 130, "began");
        Assert.Equal(Vector2.zero, Sticks.ShootValue);
        Host.Touch(1, 1840, 130, "ended");

        // Without auto-aim the right corner's stick aims, half way out reads half.
        Sticks.UseAutoAim = false;
        Host.Touch(1, 1840, 130, "began");
        Host.Touch(1, 1840, 120 + 18.18f, "moved");
        Near(0.5f, Sticks.ShootValue.y, 1e-3f);
        Host.Touch(0, 300, 120, "ended");
        Host.Touch(1, 1840, 130, "ended");
        Assert.Equal(Vector2.zero, Sticks.MovementValue);
        Assert.Equal(Vector2.zero, Sticks.ShootValue);
    }

    [Fact]
    public void DynamicSticksAppearWhereTheFingerLandsWithinTheScreen()
    {
        QuietLevel(1);
        Sticks.UseAutoAim = true;
        var stick = (RectTransform)Sticks.MoveJoystick.transform;
        CanvasGroup group = Sticks.MoveJoystick.GetComponent<CanvasGroup>();
        Assert.Equal(0, group.alpha);
        // A press in the corner puts the stick (120 px) just inside the screen; dragging does not move it.
        Host.Mouse(10, 10, "down");
        Assert.Equal(1, group.alpha);
        Assert.Equal(new Vector2(60, 60), stick.anchoredPosition);
        Host.Mouse(60, 160, "move");
        Assert.Equal(new Vector2(0, 1), Sticks.MovementValue);
        Assert.Equal(new Vector2(60, 60), stick.anchoredPosition);
        Host.Mouse(60, 160, "up");
        Assert.Equal(0, group.alpha);
        Assert.Equal(Vector2.zero, Sticks.MovementValue);

        // With auto-aim the move stick takes a finger anywhere; without, the right half is the shoot stick's.
        Host.Touch(3, 1200, 500, "began");
        Host.Touch(3, 1300, 500, "moved");
        Assert.Equal(new Vector2(1, 0), Sticks.MovementValue);
        Host.Touch(3, 1300, 500, "ended");
        Sticks.UseAutoAim = false;
        Host.Touch(4, 1200, 500, "began");
        Host.Touch(4, 1300, 500, "moved");
        Assert.Equal(Vector2.zero, Sticks.MovementValue);
        Assert.Equal(new Vector2(1, 0), Sticks.ShootValue);
    }

    [Fact]
    public void MoveableSticksFollowTheFinger()
    {
        QuietLevel(2);
        var stick = (RectTransform)Sticks.MoveJoystick.transform;
        Host.Touch(0, 400, 400, "began");
        Assert.Equal(new Vector2(400, 400), stick.anchoredPosition);
        Host.Touch(0, 600, 400, "moved");
        Assert.Equal(new Vector2(1, 0), Sticks.MovementValue);
        Near(600 - 50 * 120 / 165f, stick.anchoredPosition.x, 1e-3f);
        Host.Touch(0, 600, 400, "ended");
        Assert.Equal(Vector2.zero, Sticks.MovementValue);
    }

    // ---- Kittan ----

    [Fact]
    public void KittanDrillChargesThenRamsThroughAndBarrageRingsTheShip()
    {
        QuietLevel(1, "Kittan");
        Assert.Equal("Kittan1(Clone)", Ship.name);
        // Auto-aim makes Kittan drill without aiming; its gun is left out and the ship faces up.
        Host.Wait(3);
        CurrentWeapon.enabled = false;
        Enemy[] column = { Target(0, 8), Target(0, 12) };
        Sticks.UseAutoAim = true;
        Projectile drill = null;
        for (float t = 0; drill == null && t < 4; t += 0.05f)
        {
            Host.Wait(0.05f);
            drill = Object.FindObjectsOfType<Projectile>().SingleOrDefault(p => p.name == "KittanDrillProjectile");
        }
        Assert.NotNull(drill);
        Assert.False(drill.GetComponent<CircleCollider2D>().enabled);
        Host.Wait(0.5f);
        Assert.True(drill.GetComponent<CircleCollider2D>().enabled);
        Host.Wait(1);
        Assert.Equal(new[] { 60, 60 }, column.Select(Lost));
        Sticks.UseAutoAim = false;

        // The ability, from a gamepad's button: 24 shards in a ring around the ship.
        Host.Wait(5);
        Host.Key(KeyCode.JoystickButton0);
        Host.Wait(0.8f);
        Assert.Equal(24, Active("BarrageShard"));
    }

    // ---- Player_WeaponGun: an early gun no ship carries (it copies its shots instead of pooling them) ----

    [Fact]
    public void EarlyGunFansItsBurstsAtTheMouseWhileTheButtonIsHeld()
    {
        Engine.Reset();
        using (Engine.Prefabs())
        {
            Engine.RegisterResource("Objects/Player/Pellet", new GameObject("Pellet"));
        }
        Engine.RegisterScene("gun", () =>
        {
            Build.Object("Main Camera", null, "MainCamera").With<Camera>();
            Build.Object("Gun").With<Player_WeaponGun>(g =>
            {
                g.ProjectileStr = "Objects/Player/Pellet";
                g.FireDelay = 0.5f;
                g.FireBurst = 3;
                g.FireAngle = 10;
            });
        });
        Engine.LoadScene("gun");
        // The mouse right of the gun (the screen's centre): aimed at -90, bursts at -100, -90, -80 twice in 0.6 s.
        UnityEngine.Input.SetMouse(new Vector3(Screen.width, Screen.height / 2f, 0));
        UnityEngine.Input.SetMouseButton(0, true);
        Engine.Run(0.6f);
        UnityEngine.Input.SetMouseButton(0, false);
        Engine.Run(1);
        float[] angles = Object.FindObjectsOfType<Transform>().Where(t => t.name == "Pellet(Clone)")
            .Select(t => (float)Math.Round(t.eulerAngles.z)).OrderBy(a => a).ToArray();
        Assert.Equal(new float[] { 260, 260, 270, 270, 280, 280 }, angles);
    }
}
