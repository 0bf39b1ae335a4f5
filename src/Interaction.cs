using UnityEngine;

/// <summary>
/// A crate's, pick-up's or enemy's contract. Interaction ids: 0 touch, 1 attack, 2 jump on or
/// under, 3 slide, 4 slam. Anything but the player (an explosion, a fall) acts with the id held
/// in Info.interaction.
/// </summary>
public class Interaction : EditorBehaviour, IInteraction, ICollision {

	[Header("Data")]
	// Stock method run by name with this transform; empty on an enemy runs Stock.WrogZgon.
	public string action = string.Empty;
	public int[] actionId = new int[0];
	public int[] damageId = new int[0];
	public bool enemy;
	// Falls when what holds it breaks.
	public bool gravity;

	[Header("State")]
	public bool destruction;
	public bool bounce;

	public bool Action(int id, bool player){

		if(!enabled)
			return false;

		if(player && System.Array.IndexOf(damageId, id) >= 0)
			return true;

		if(!player)
			id = Info.interaction;

		if(System.Array.IndexOf(actionId, id) < 0)
			return false;

		if(action.Length > 0)
			Info.stock.SendMessage(action, transform);
		else if(enemy)
			Info.stock.WrogZgon(transform, !player);

		if(destruction)
			Info.map.Destruction(gameObject);

		return false;
	}

	public bool Bounce(){
		return bounce;
	}

	public bool Gravity(){
		return gravity;
	}

	public void Deactive(){
		enabled = false;
	}

	/// <summary>
	/// Landing on the player hits like a jump from under it.
	/// </summary>
	public void Collision(MyPhysics physics){
		Info.interaction = 2;
		Action(2, false);
	}
}
