using UnityEngine;

/// <summary>
/// One revive for the ship. PlayerShip checks it when the ship is destroyed: while it is available
/// the ship plays the aura and comes back instead of ending the game.
/// </summary>
public class FalconReborn : MonoBehaviour
{
    public bool IsRebornEX; //EX reborn also leaves PrefabEX where the ship went down
    public GameObject PrefabEX;
    public bool IsAvailable = true; //Cleared once the revive is used

    private PlayerShip shipComp;

    private void Awake()
    {
        shipComp = GetComponent<PlayerShip>();
    }

    /// <summary>
    /// Brings the ship back with full health, its collider, movement and a shield. KeepAvailable
    /// false uses the revive up.
    /// </summary>
    public void ExecuteReborn(bool KeepAvailable)
    {
        shipComp.RefreshShip();
        IsAvailable = KeepAvailable;
    }
}
