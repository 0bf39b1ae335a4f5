/*
 * A trigger that calls IsInvisible on the Enemy of each collider that leaves.
 */
using UnityEngine;

public class EnemyExit : MonoBehaviour {
	
	public EnemyExit(){
		
	}
	
	void OnTriggerExit2D(Collider2D collision){
		collision.GetComponent<Enemy>().IsInvisible();
	}
}
