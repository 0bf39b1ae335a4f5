/*
 * Serializable per-land data: a name and four categories of prefabs, sprites and a terrain layer.
 */
using UnityEngine;

[System.Serializable]
public class CreatorLand {
	
	[System.Serializable]
	public class Category {

		public GameObject[] gameObject;
		public Sprite[] sprite;
		public int terrainLayer = -1;
	}

	public string Name;
	public Category backgorund, enemy, object1, object2;

}
