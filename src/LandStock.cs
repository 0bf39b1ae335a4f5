using UnityEngine;

/// <summary>
/// The prefabs of each land, indexed by the game id that the map files use.
/// </summary>
public class LandStock : MonoBehaviour {

	[System.Serializable]
	public class Land {
		public GameObject[] array;
		public GameObject ground;
	}

	public Land[] land;
}
