/*
 * A rolling player that always moves toward +x, with speed and animation chosen by the direction
 * input while grounded. Its crouch, slam and animation rules differ from Fox.
 */
using UnityEngine;

public class FoxRoll : Player {

	public FoxRoll(){}

	void Update(){
	
		float multiplikator = 1;

		if(this.SlamBlock){
			
			// Every slamming frame checks the ground: landing ends the slam, otherwise the
			// interaction runs at half strength.
			if(physics.OnTheGround())
				this.SlamEnd();
			else
				this.SlamInteraction(.5f);

			physics.Gravity(true);

			return;
		}

		float fastFactor = 0;

		if(physics.OnTheGround()){
			
			// Direction input only changes speed while grounded; in the air fastFactor stays 0.
			fastFactor = direction.Normalize();
		}
		Animation (fastFactor);

		if(attack){
			
			if(!animation["attack"].enabled)
				this.AttackEnd();
			else
				this.AttackInteraction ();
			
		}
		
		if(crouch){
			this.getUp = this.physics.GetUpAvability();
		}


		RaycastHit2D[] foundCollisions = null;
		
		if(!block)
			foundCollisions = physics.Position (Vector2.right, (1 + fastFactor * .5f) * speed * multiplikator);
		
		Gravity ();
		
		if (block)
			return;


		if(move)
			if(foundCollisions != null)
				move = false;

		InteractionCommon (foundCollisions, 0);
		
	}

	public override void Crouch(bool result, bool admin){

		// Ignored when blocked, already in that state, unable to stand up, or airborne without
		// admin.
		if(block || crouch == result || !getUp || (jump && !admin))
			return;

		crouch = result;

		if(attack)
			AnimationStop();
		else if(result)
			AnimationPlay("crouchstart", false, false);
		else
			AnimationPlay("crouchend", true, false);

		ColliderChange();
		
	}

	public override void Slam(){

		if(block || !jump)
			return;

		this.SlamBlock = true;

		// The slam starts at a fixed downward speed of -10.
		this.physics.gravityActualStrength = -10;

		AnimationPlay("drill", true, true);

	}


	public override void SlamEnd(){

		this.SlamBlock = false;

		AnimationStop();

	}

	protected void Animation(float direction){
		if (this.animationBlock)
			return;

		string result = "normal";

		// Negative input plays "slow", positive "fast", zero "normal"; a clip only restarts when
		// it isn't already playing.
		if(direction < 0)
			result = "slow";
		else if(direction > 0)
			result = "fast";

		if(!animation[result].enabled){
			AnimationPlay(result);
		}
	}
}
