using UnityEngine;

/// <summary>
/// What a beaten enemy leaves behind: the fox bounces off it.
/// </summary>
public class Bounce : MonoBehaviour, IInteraction {

	public new Animation animation;

	public bool Action(int id, bool player){
		animation.Play("bounce");
		return false;
	}

	// Named as the class, so it can only be the interface's.
	bool IInteraction.Bounce(){
		return true;
	}

	public bool Gravity(){
		return false;
	}

	public void Deactive(){
		enabled = false;
	}
}
