/*
 * Spawns waves of enemies around this point while the game is running. After firstDelay, each wave
 * creates a random number of enemies in [spawnCntMin, spawnCntMax], each of a type drawn uniformly
 * from enemyTypes, then waits a random time between intervalMin and intervalMax. startSpawn
 * restarts the wave coroutine and stopSpawn halts it. Each enemy goes under
 * sceneController.enemyNode, offset within wideX and wideZ, turned toward the camera and passed to
 * EnemyAIManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyPoint : MonoBehaviour {

    public MainSceneController sceneController;
    public float firstDelay;
    public float intervalMin;
    public float intervalMax;
    public int spawnCntMin;
    public int spawnCntMax;
    public float wideX;
    public float wideZ;
    public List<int> enemyTypes;

    private Coroutine spawnEnemyTask;

    // Use this for initialization
    void Start () {
    
    }
    
    // Update is called once per frame
    void Update () {
    }

    public void startSpawn()
    {
        // The running task is stopped first so two startSpawn calls never run two spawn loops.
        stopSpawn();
        spawnEnemyTask = StartCoroutine (doSpawnEnemyTask());
    }

    public void stopSpawn()
    {
        if (spawnEnemyTask != null)
            StopCoroutine (spawnEnemyTask);
    }

    private IEnumerator doSpawnEnemyTask()
    {
        yield return new WaitForSeconds(firstDelay);
        // isGaming is checked only between waves, after each wait.
        while (MainSceneController.current.isGaming)
        {
            if (enemyTypes != null && enemyTypes.Count > 0)
            {
                // Integer Random.Range excludes its maximum, hence the +1: min 2 and max 4 gives
                // 2, 3 or 4.
                int cnt = Random.Range(spawnCntMin, spawnCntMax + 1);
                for (int index = 0; index < cnt; index++)
                {
                    int rdm = Random.Range(0, enemyTypes.Count);
                    int type = enemyTypes[rdm];
                    createEnemy(type);
                }
            }
            yield return new WaitForSeconds(Random.Range(intervalMin, intervalMax));
        }
    }

    private void createEnemy(int type)
    {
        var prefab = Resources.Load("Prefab/Enemy") as GameObject;
        GameObject enemyObj = Instantiate(prefab) as GameObject;
        CommonUI.addChild(sceneController.enemyNode, enemyObj);
        enemyObj.transform.position = transform.position + new Vector3 (Random.Range(-wideX, wideX), 0f, Random.Range(-wideZ, wideZ));
        Enemy enemy = enemyObj.GetComponent<Enemy>();
        if (enemy != null)
        {
            enemy.sceneController = sceneController;
            enemy.enemyType = type;
            enemy.lookAt(sceneController.gameCamera.transform.position);
            EnemyAIManager.SharedEnemyAIManager().buildEnemyAI(enemy);
        }
    }
}
