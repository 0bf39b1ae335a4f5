/*
 * A player whose Update handles slam, attack, crouch and slide, then moves horizontally, rides
 * elevators, applies gravity and runs shared interactions.
 */
using UnityEngine;

public class Fox : Player {

	public Fox(){}

	public override void Begin(Controller controller, GameObject control){

		base.Begin (controller, control);

		// A slide lasts 1.5 times the slide clip's length.
		this.slideTime = animation["slide"].length * 1.5f;

	}

	void Update(){

		float multiplikator = 1;

		// While slamming, only the slam and gravity run: landing ends it, otherwise the slam
		// interaction continues.
		if(this.SlamBlock){

			if(this.slam){
			
				if(physics.OnTheGround())
					this.SlamEnd();
				else
					this.SlamInteraction(1);

			}

			physics.Gravity(true);

			return;
		}

		Animation ();

		if(attack){

			if(!animation["attack"].enabled)
				this.AttackEnd();
			else
				this.AttackInteraction ();

		}
		
		if(crouch){

			if(!slide){
				animation["crouch"].speed = direction.Abs();
				// Crouch-walking moves at 30% speed and plays the crouch clip at the movement
				// magnitude.
				multiplikator *= .3f;
			}

			this.getUp = this.physics.GetUpAvability();
		}

		if(slide){

			// slideBonus multiplies speed and decays each frame; the slide ends once it reaches 1
			// or less.
			slideBonus -= Time.deltaTime * slideMultiplier;

			if(slideBonus <= 1)
				SlideEnd();

			multiplikator *= slideBonus;
			
		}

		RaycastHit2D[] foundCollisions = null;

		// Elevator displacement is added before own movement, so the fox rides the platform.
		if(elevator)
			this.transform.position += (Vector3)elevator.diffrence;

		if(!block)
			foundCollisions = physics.Position (Vector2.right, direction * speed * multiplikator);
		
		Gravity ();
		
		if (block)
			return;

		bool slideJump = (slide && !jump);

		if(move)
			if(foundCollisions != null){
				physics.Rotation(animation.transform, direction);
				move = false;
			}

		// Sliding while on the ground passes 3 to the shared interaction; otherwise 0.
		InteractionCommon (foundCollisions, slideJump.ToInt () * 3);
		
	}
}
