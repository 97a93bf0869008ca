// The player ship prefabs, registered as Resources "Player/{ShipName}{Level}" (what the menu reads of them so far).
using UnityEngine;

public static class Ships
{
    public static void Register()
    {
        using (Engine.Prefabs())
        {
            foreach (ItemUpgradeableData ship in GameData.CreateShips())
            {
                for (int level = 1; level <= ship.MaxLevel; level++)
                {
                    string name = ship.ShipName + level;
                    Engine.RegisterResource("Player/" + name, Ship(name, ship.ShipName == "Kittan", level));
                }
            }
        }
    }

    /// <summary>
    /// PlayerShip (health and speed shown by the ship description) and the MainBody sprite the menus show.
    /// </summary>
    private static GameObject Ship(string name, bool heavy, int level)
    {
        GameObject ship = Build.Object(name, null, "Player");
        ship.With<PlayerShip>(p =>
        {
            p.MaxHealth = (heavy ? 1500 : 1000) + 250 * (level - 1);
            p.Speed = (heavy ? 5f : 6f) + 0.5f * (level - 1);
            p.ShieldTime = 2;
        });
        Build.Object("MainBody", ship.transform).With<SpriteRenderer>(r => r.sprite = Build.Sprite(name));
        return ship;
    }
}
