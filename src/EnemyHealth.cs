using UnityEngine;

public class EnemyHealth : MonoBehaviour
{
    public int CurrentHealth;
    public int MaximumHealth = 50; //Health restored on every respawn
    Enemy MainComponent;

    public void Init(Enemy Main)
    {
        MainComponent = Main;
    }

    //Called on respawn
    public void OnRespawn()
    {
        CurrentHealth = MaximumHealth;
    }

    /// <summary>
    /// Damage greater than or equal to the remaining health starts destruction, so health can go to
    /// zero or below.
    /// </summary>
    public void HealthOnDamaged(int Damage)
    {
        //Enemy starts being destroyed when damage reaches the remaining health
        if (CurrentHealth <= Damage)
        {
            // PreDestroy is called on every such hit, not only the first, so repeated hits during
            // destruction call it again.
            MainComponent.PreDestroy();
        }

        CurrentHealth -= Damage;
    }
}
