using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class WaveData 
{
	public string 			WaveName;
	public float 			SpawnDelay;  
	public QueueData 		QueueSpawns;
	public RandomData 		RandomSpawns;

    public float CacheInterval()
    {
        // Both bounds are 5, so this always returns 5.
        return UnityEngine.Random.Range(5f, 5f);
    }
    
    [Serializable]
    public class QueueData
    {
        public string[] EnemyGroupStrings;

        // Given in string a particular pattern. This needs to be negotiated
        // to an enemy queue array
        [HideInInspector]
        public List<Enemy[]> EnemyQueue = new List<Enemy[]>();

        /// <summary>
        /// Each string holds quantity/enemy pairs, e.g. "2.A.3.B" queues A twice then B three
        /// times. An odd count of parts or a non-number quantity makes int.Parse or indexing throw.
        /// </summary>
        public void InitializeQueue()
        {
            for(int i = 0; i < this.EnemyGroupStrings.Length; i++)
            {
                    // Acquire the string values and differentiate them.
                    string[] strings = this.EnemyGroupStrings[i].Split('.');

                    // Initialize the arrays.
                    Enemy[] groupEnemy 		= new Enemy[strings.Length / 2];
                    int[] groupQuantity 	= new int[strings.Length / 2];

                    // Place the individual strings on the array
                    for(int j = 0; j < strings.Length; j+=2)
                    {
                        groupQuantity[j/2]	= int.Parse(strings[j+0]);
                        groupEnemy[j/2]		= EnemyManager.instance.GetEnemyFromString(strings[j+1]);
                    }
                    
                        // Add the needed enemy to the pool if it isn't there already
                        for(int k = 0; k < groupEnemy.Length; k++)
                        {
                            // Each enemy type is pooled once with 20 objects, whichever wave first
                            // uses it.
                            if(!ObjectManager.instance.IsObjectPooled(groupEnemy[k].gameObject))
                                ObjectManager.instance.AddPool(groupEnemy[k].gameObject, 20);
                        }

                    this.AddToQueue(groupEnemy, groupQuantity);
            }
        }

        /// <summary>
        /// Adds the Enemy to queue "Enemies" n times.
        /// For example, 1 Melee, 2 Dwarf, 3 Meteor, 4 Storm in the parameters
        /// will add 10 Enemies: Melee,Dwarf, Dwarf, Meteor, Meteor, Meteor, Storm, Storm, Storm, Storm
        /// </summary>
        /// <param name="enemyComponent">The enemy that will be added to the queue</param>
        /// <param name="quantity">How many time this enemy will be added to the queue</param>
        private void AddToQueue(Enemy[] enemyComponent, int[] quantity)
        {
            // Expands the pairs into a flat list in the given order, so one group holds
            // quantity-sum entries.
            int totalQuantity = 0;
            for(int i = 0; i < quantity.Length; i++)
                totalQuantity += quantity[i];

            Enemy[] tempEnemyQueue = new Enemy[totalQuantity];

            // Populate the Random List
            int index = 0;
            for(int i = 0; i < quantity.Length; i++)
            {
                for(int j = 0; j < quantity[i]; j++)
                {
                    tempEnemyQueue[index] = enemyComponent[i];	
                    index += 1;
                }
            }

            this.EnemyQueue.Add(tempEnemyQueue);
        }
    }
    
    [Serializable]
    public class RandomData
    {
        public string[] EnemyGroupStrings;

        public int StartReserve;
        public int Growth;
        public int MaxChanceBound;

        // Given in string a particular pattern. This needs to be negotiated
        // to an enemy queue array
        public List<EnemyGroup> RandomEnemyGroups = new List<EnemyGroup>();

        /// <summary>
        /// Returns the upper bound of weighted rolls open at currentWave. Groups must be ordered by
        /// MinimumWave; if the first one is already above currentWave, index -1 throws.
        /// </summary>
        public int GetChanceBound(int currentWave)
        {
            // The point where the chance bound becomes limited.
            for(int i = 0; i < this.RandomEnemyGroups.Count; i++)
            {
                if(this.RandomEnemyGroups[i].MinimumWave > currentWave)
                {
                    // Uses the bound of the last group that qualifies, which only covers open
                    // groups if groups with Chance 0 are not counted.
                    return this.RandomEnemyGroups[i - 1].ChanceBound[1];
                }
            }

            return this.MaxChanceBound;
        }
        
        public void InitializeEnemyGroups()
        {
            // Format is "minWave.chance" followed by quantity/enemy pairs, e.g. "3.10.2.A" is two
            // A from wave 3 at weight 10.
            for(int i = 0; i < this.EnemyGroupStrings.Length; i++)
            {
                        // Acquire the string values and differentiate them.
                        string[] strings = this.EnemyGroupStrings[i].Split('.');

                        // Initialize the arrays.
                        Enemy[] groupEnemy 		= new Enemy[(strings.Length - 2) / 2];
                        int[] groupQuantity 	= new int[(strings.Length - 2) / 2];

                        // Place the individual strings on the array
                        for(int j = 0; j < strings.Length - 2; j+=2)
                        {
                            groupQuantity[j/2]	= int.Parse(strings[j+2]);
                            groupEnemy[j/2]		= EnemyManager.instance.GetEnemyFromString(strings[j+3]);
                        }

                        // Add the needed enemy to the pool if it isn't there already
                        for(int k = 0; k < groupEnemy.Length; k++)
                        {
                            if(!ObjectManager.instance.IsObjectPooled(groupEnemy[k].gameObject))
                                ObjectManager.instance.AddPool(groupEnemy[k].gameObject, 20);
                        }

                        this.AddToList(groupEnemy, groupQuantity,int.Parse(strings[0])
                                    ,int.Parse(strings[1]));
            }

            // Bounds depend on list order, so they are built once after all groups are added.
            this.UpdateGroupsBounds();
        }

        /// <summary>
        /// Gives each weighted group a range that does not overlap the others. Starting from
        /// MaxChanceBound 0, weights 10 and 5 give 0..9 and 10..14, leaving the total at 15.
        /// Running this twice would shift the ranges again.
        /// </summary>
        private void UpdateGroupsBounds()
        {
            for(int i = 0; i < this.RandomEnemyGroups.Count; i++)
            {
                // Groups with Chance 0 get no range and are never picked.
                if(this.RandomEnemyGroups[i].Chance > 0)
                { 
                    this.RandomEnemyGroups[i].ChanceBound		= new int[2];

                    this.RandomEnemyGroups[i].ChanceBound[0]	= this.MaxChanceBound;

                    this.MaxChanceBound += this.RandomEnemyGroups[i].Chance;

                    // Save the value
                    this.RandomEnemyGroups[i].ChanceBound[1] 	= this.MaxChanceBound - 1;
                }
            }
        }
        
        /// <summary>
        /// Adds the Enemy to queue "Enemies" n times. Adds separately to a EnemyGroup list
        /// based on their category.
        /// For example, 1 Melee, 2 Dwarf, 3 Meteor, 4 Storm in the parameters
        /// will add 10 Enemies: Melee,Dwarf, Dwarf, Meteor, Meteor, Meteor, Storm, Storm, Storm, Storm
        /// All 10 will be added in a list of EnemyGroup together and will have the given MinWave and Chance.
        /// </summary>
        /// <param name="enemyComponent">The enemy that will be added to the queue</param>
        /// <param name="quantity">How many time this enemy will be added to the queue</param>
        /// <param name="minWave">Minimum wave needed before this can be encountered</param>
        /// <param name="chance">Chance that this will Appear (1 - 100)</param>
        private void AddToList(Enemy[] enemyComponent, int[] quantity, int minWave, int chance)
        {
            int totalQuantity = 0;
            for(int i = 0; i < quantity.Length; i++)
                totalQuantity += quantity[i];

            Enemy[] tempEnemyGroup = new Enemy[totalQuantity];

            // Populate the Random List
            int index = 0;
            for(int i = 0; i < quantity.Length; i++)
            {
                for(int j = 0; j < quantity[i]; j++)
                {
                    tempEnemyGroup[index] = enemyComponent[i];
                    index += 1;
                }
            }

            // Create a new Enemy Group
            EnemyGroup enemyGroup		= new EnemyGroup();
            enemyGroup.EnemyList		= tempEnemyGroup;
            enemyGroup.MinimumWave		= minWave;
            enemyGroup.Chance			= chance;

            enemyGroup.InitializeGroup();

            this.RandomEnemyGroups.Add(enemyGroup);
        }


        [Serializable]
        public class EnemyGroup
        {
            public Enemy[] EnemyList;
            public int MinimumWave;						// Minimum wave needed before this can be encountered
            public int Chance;							// Lowest to highest chance (relative). 0 will disable this
            public int GroupValue;

            public int[] ChanceBound = new int[2];

            public void InitializeGroup()
            {
                for(int i = 0; i < this.EnemyList.Length; i++)
                {
                    // GroupValue is the sum of enemy values, counting repeated entries.
                    this.GroupValue += EnemyManager.instance.GetEnemyValue(this.EnemyList[i]);
                }
            }
        }
    }
}
