/*
 * Holds the list of wave definitions. On Awake it parses each wave's queue and random spawn
 * strings into enemy arrays, and it exposes a lazily found scene instance as the shared access
 * point.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class WaveDatabase : MonoBehaviour 
{
    private static WaveDatabase _instance;

    //Initialization
    public static WaveDatabase instance
    {
        get
        {
            // The first access searches the scene and caches the result; if no WaveDatabase exists
            // the result stays null, and every later access searches again.
            if(_instance == null)
                _instance = FindObjectOfType<WaveDatabase>();
            return _instance;
        }
    }

	public 	WaveData[]			WaveDataList;
	
	void Awake()
	{
        // Initialize the waves (initalize the enemy queue)
        this.WaveDataInit();
	}
	
	
    // Queue the enemies and create random list
	private void WaveDataInit()
	{
        for(int i = 0; i < this.WaveDataList.Length; i++)
        {
                // A wave whose group strings are null skips parsing, which leaves its EnemyQueue
                // or RandomEnemyGroups list empty.
                if(this.WaveDataList[i].QueueSpawns.EnemyGroupStrings != null)
                    this.WaveDataList[i].QueueSpawns.InitializeQueue();

                if(this.WaveDataList[i].RandomSpawns.EnemyGroupStrings != null)
                    this.WaveDataList[i].RandomSpawns.InitializeEnemyGroups();
        }
	}

}
