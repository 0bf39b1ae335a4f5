using UnityEngine;

/// <summary>
/// State shared by every scene: the level's singletons, the run's flags and the chosen map.
/// </summary>
public static class Info {

	//Referencje
	public static General general;
	public static Controller controller;
	public static Stock stock;
	public static Map map;
	public static Mouse mouse;

	//Stan
	public static bool Lost, Pause, Freeze;
	// Lives and coins.
	public static int[] state = new int[]{5, 0};
	// Crystals of the current map: 0 crystal, 1 all crates, 2 skull, 3 time, 4 achievement, 5 hell mode.
	public static bool[] achievement = new bool[6];
	public static int challengeType, etapId, interaction, landId, mapaId, scena, scenaPorzednia;
	public static bool edytor, kampania, online, onlineSortowanie, shadows, standardPlayer = true;
	public static float gravityStrength;
	public static Quaternion itemRotation = Quaternion.identity;
	public static string sciezkaEdytor, sciezkaGra;

	public static bool HaveAvailableHP(){
		return state[0] > 0;
	}

	public static bool IsInteractive(RaycastHit2D hit){
		return (general.layerInteractive & (1 << hit.transform.gameObject.layer)) != 0;
	}

	public static bool IsElevator(RaycastHit2D hit){
		return hit.transform.GetComponent<Elevator>();
	}
}
