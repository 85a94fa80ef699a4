/*
 * Keeps one enemy active at a time: each spawn picks a random index, turns the shared root to a
 * random yaw and activates that enemy, and fading out deactivates it and spawns the next.
 */
using UnityEngine;

public class EnemiesController : MonoBehaviour
{
	public GameObject[] enemies;
	public GameObject enemiesRoot;
	int currentEnemyIndex = 0;

	// Use this for initialization
	void Start()
	{
		SpawnEnemy();
	}



	void SpawnEnemy()
	{
		currentEnemyIndex = Random.Range(0, 6);
		Debug.Log("Enemy Index:" + currentEnemyIndex);

		enemiesRoot.transform.rotation *= Quaternion.AngleAxis(Random.Range(0f, 360f), Vector3.up);

		enemies[currentEnemyIndex].SetActive(true);
	}

	public void FadeOutActiveEnemy()
	{
		Debug.Log("fadeout");
		enemies[currentEnemyIndex].SetActive(false);
		SpawnEnemy();
	}
}
