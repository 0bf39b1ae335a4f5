/*
 * Each LateUpdate it eases 8% of the way toward two units ahead of the target's parent and copies
 * the target's rotation. Beginning must run first.
 */
using UnityEngine;

public class Firefly : MonoBehaviour {

	//References
	[SerializeField]
	public Transform model;

	private Transform target;
	private Transform player;
	
	public Firefly(){

	}

	public void Beginning(Transform transform){
		
		this.target = transform;
		
		this.player = transform.parent;

	}

	void LateUpdate(){

		transform.position = Vector3.Lerp(transform.position, this.target.position + player.forward * 2, .08f);
		model.rotation = this.target.rotation;

	}
}
