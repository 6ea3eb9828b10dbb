/*
 * Routes a kill of the linked enemy through EnemyManager.RemoveEnemy.
 */
using UnityEngine;

public class EnemyLightningTarget : MonoBehaviour {

    public Enemy enemy;
	
	public void Die( bool blood ) {

        EnemyManager.Instance.RemoveEnemy (enemy, blood);

    }

}
