using UnityEngine;

/// <summary>
/// The companion that takes a hit for the fox. The number of mice is kept between levels.
/// </summary>
public class Mouse : MonoBehaviour {

	public static int number;

	//Requirement
	public GameObject model;

	private bool disabled;

	void Start(){
		Refresh();
	}

	/// <summary>
	/// Returns false when a hit finds no mouse to take it.
	/// </summary>
	public bool ChangeNumber(int delta){

		// Switched off, the mice neither protect nor get used up.
		if(disabled && delta < 0)
			return false;

		bool result = delta > 0 || number > 0;

		number = Mathf.Clamp(number + delta, 0, 3);

		Refresh();

		return result;
	}

	public void Disable(){
		disabled = true;
		Refresh();
	}

	public void Enable(){
		disabled = false;
		Refresh();
	}

	private void Refresh(){
		model.SetActive(number > 0 && !disabled);
	}
}
