/*
 * Creates monsters at the spawn points in turn, alternating small and big: two at start, then one
 * each time Enemy.Kill asks. total counts every spawn.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class Spawner : MonoBehaviour
{
    public GameObject[] spawnPoints;	
	public GameObject monsterBig;
	public GameObject monsterSmall;
	internal int total;
	private int previousSpawnIndex;
	private bool isNextBig;
	
    public virtual void Start()
    {
        total = 0;
		previousSpawnIndex = -1;
		isNextBig = false;
		
		Spawn();
		Spawn();
	}

    public virtual void Update()
    {
    }

    public virtual void Spawn()
    {	
		GameObject spawnPoint = spawnPoints[previousSpawnIndex + 1];
	
		if(isNextBig)
			Instantiate(monsterBig,spawnPoint.transform.position,Quaternion.identity);
		else 
			Instantiate(monsterSmall,spawnPoint.transform.position,Quaternion.identity);
		
		// Walks the points in order and wraps; with 3 points the indices used are 0, 1, 2, then 0
		// again.
		previousSpawnIndex++;
		if(previousSpawnIndex == spawnPoints.Length-1)
			previousSpawnIndex = -1;
		isNextBig = !isNextBig;
		
		total++;
    }

    public virtual void Main()
    {
    }
}
