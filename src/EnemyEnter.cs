/*
 * A trigger that calls IsVisible on the Enemy of each collider that enters.
 */
using UnityEngine;

public class EnemyEnter : MonoBehaviour {
	
	public EnemyEnter(){
		
	}
	
	void OnTriggerEnter2D(Collider2D collision){
		collision.GetComponent<Enemy>().IsVisible();
	}
}
