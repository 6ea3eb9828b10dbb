/*
 * On notification, each spawn point is either switched off, when desactivate is set, or has every
 * entry of its enemyPrefabs replaced by smallEnemyPrefab.
 */
using UnityEngine;

public class StopSpawningAlphas : PostSoulDoorAction {

	public bool desactivate;

	public GameObject smallEnemyPrefab;
	public EnemySpawn[] spawns;

	public override void PostSoulDoorNotif()
	{
		for (int i = 0; i < spawns.Length; i++)
		{
			if (desactivate)
			{
				spawns[i].gameObject.SetActive(false);
			}
			else
			{
				for (int j = 0; j < spawns[i].enemyPrefabs.Count; j++)
				{
					spawns[i].enemyPrefabs[j] = smallEnemyPrefab;
				}
			}
		}
	}
}
