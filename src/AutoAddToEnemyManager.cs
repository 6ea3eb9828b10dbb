/*
 * Registers its object with EnemyManager on Start under the chosen type, with spawnID set to -1.
 */
using UnityEngine;

[RequireComponent(typeof(Enemy))]
public class AutoAddToEnemyManager : MonoBehaviour
{
    public Enemy.EnemyType type;

    void Start()
    {
        EnemyManager.sEnemyHeaderData _data = new EnemyManager.sEnemyHeaderData();
        _data.enemy = gameObject;
        _data.enemyType = type;
        _data.spawnID = -1;
        EnemyManager.Instance.AddEnemy(_data);
    }
}
