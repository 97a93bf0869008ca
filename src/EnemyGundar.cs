using UnityEngine;

public class EnemyGundar : MonoBehaviour
{
    public GameObject[] Foots; //Diffeerent foot for diffeerent land nature
    public GameObject Thrust;
    public GameObject Turret;

    public void FootDeployment()
    {
        Thrust.SetActive(false);
    }

    /// <summary>
    /// Each enable brings back the thrust, which FootDeployment switches off.
    /// </summary>
    private void OnEnable()
    {
        Thrust.SetActive(true);
        // The 180-degree Z rotation returns the turret to its starting orientation on every
        // respawn.
        Turret.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 180)); //Make the turret rotate to bot bodybase
    }
}
