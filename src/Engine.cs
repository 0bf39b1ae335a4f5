/*
 * Helpers that add MyPhysics to an object if it isn't given, bind its transform and collider,
 * apply the player-obstacle layer and optionally wire an ICollision. They also hold global enemy
 * speed and gravity, which Controller scales per frame.
 */
using UnityEngine;

public static class Engine {

	//Static

	public static MyPhysics SetPhysics(GameObject gameObject, MyPhysics physics = null){

		if(!physics){
			physics = gameObject.AddComponent<MyPhysics> ();
			physics.body = gameObject.transform;
			physics.collider = gameObject.GetComponent<Collider2D> ();
		}

		physics.SetValues(Info.general.layerObstaclePlayer);

		return physics;
	}

	public static MyPhysics SetPhysicsWithCollision(GameObject gameObject){
		MyPhysics 
			physics = SetPhysics(gameObject);
		physics.collision = gameObject.GetComponent<ICollision> ();
		return physics;
	}
	
	//variable
	public static float enemySpeed = 1;
	public static float gravityStrength = -40f;
	
}
