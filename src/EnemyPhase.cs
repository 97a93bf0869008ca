using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gives a boss more lives. When its health runs out, the next phase starts instead of the
/// removal: a new health bar and, if the phase has escorts, a shield that lasts until every escort
/// is destroyed. After the last phase the boss is removed here, as Enemy does for normal enemies.
/// </summary>
public class EnemyPhase : MonoBehaviour
{
    [System.Serializable]
    public class Phase
    {
        public int Health; //Maximum health of the boss in this phase
        public Enemy[] Enemies; //Escorts spawned at the phase start, the boss can't be hit while any is left
        public float SpawnRadius; //Escorts appear at random within this distance of the boss
        public string StateName; //State changed to at the phase start, empty keeps the current one
    }

    public Phase[] Phases; //Phases that follow the first health bar, in order

    Enemy MainComponent;
    EnemyHealth HealthComponent;
    int FirstHealth;
    int NextPhase;
    List<GameObject> Escorts = new List<GameObject>();

    public void Init(Enemy Main)
    {
        MainComponent = Main;
    }

    void Awake()
    {
        HealthComponent = GetComponent<EnemyHealth>();
        FirstHealth = HealthComponent.MaximumHealth;
    }

    //Every respawn starts again from the first health bar, which the phases overwrote
    void OnEnable()
    {
        NextPhase = 0;
        Escorts.Clear();
        HealthComponent.MaximumHealth = FirstHealth;
        HealthComponent.CurrentHealth = FirstHealth;
    }

    //Called by Enemy in place of the removal when the destroy sequence is finished
    public void PhaseOnPreDestroyFinish()
    {
        if (NextPhase < Phases.Length)
        {
            StartPhase(Phases[NextPhase]);
            NextPhase++;
        }
        else
        {
            RemoveEnemy();
        }
    }

    void StartPhase(Phase Current)
    {
        // The sprites come back from the destroyed color
        EnemyTint TintComponent = GetComponent<EnemyTint>();
        if (TintComponent)
        {
            TintComponent.SetDefaultColors(TintComponent.InitialColors);
            TintComponent.OnRespawn();
        }

        MainComponent.PhaseStartWithHealth(Current.Health);

        if (!string.IsNullOrEmpty(Current.StateName))
        {
            MainComponent.ChangeState(Current.StateName);
        }

        if (Current.Enemies.Length > 0)
        {
            MainComponent.PhaseStartWithEnemies();
            Escorts.Clear();
            for (int i = 0; i < Current.Enemies.Length; i++)
            {
                Vector3 SpawnPos = transform.position + (Vector3)(Random.insideUnitCircle * Current.SpawnRadius);
                GameObject Escort = ObjectManager.instance.RespawnObject(Current.Enemies[i].gameObject, SpawnPos, Quaternion.identity);
                // Escorts that are not child enemies hold the wave open like spawned enemies
                if (!Current.Enemies[i].IsChildEnemy)
                {
                    EnemyManager.instance.AddActiveEnemy(Escort);
                }
                Escorts.Add(Escort);
            }
            StartCoroutine(WaitForEscorts());
        }
    }

    //An escort is gone once it is destroyed or recycled to its pool
    IEnumerator WaitForEscorts()
    {
        bool EscortLeft = true;
        while (EscortLeft)
        {
            yield return null;
            EscortLeft = false;
            for (int i = 0; i < Escorts.Count; i++)
            {
                if (Escorts[i] != null && Escorts[i].activeSelf)
                {
                    EscortLeft = true;
                }
            }
        }
        Escorts.Clear();
        MainComponent.EnableColliders();
    }

    //Same removal as Enemy.PreDestroyFinish gives an enemy without phases
    void RemoveEnemy()
    {
        if (!MainComponent.IsChildEnemy)
        {
            EnemyManager.instance.RemoveActiveEnemy(gameObject);
            ScoreManager.instance.AddScore(Mathf.RoundToInt(ScoreManager.instance.ToScoreRatio * EnemyManager.instance.GetEnemyValue(MainComponent)), true);
            EnemyDestroyed DestroyedComponent = GetComponent<EnemyDestroyed>();
            ObjectManager.instance.RecycleObject(gameObject, DestroyedComponent ? DestroyedComponent.Trails : null, 5f, false);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
