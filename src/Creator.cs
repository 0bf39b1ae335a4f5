/*
 * Declares inspector-set land categories, a chosen category, a land stock and lists for crates and
 * prefabs.
 */
using UnityEngine;
using System.Collections.Generic;

public class Creator : MonoBehaviour {

	//referencja
	[Header("Data")]
	public CreatorLand[] land;
	public CreatorLand.Category creates;
	public LandStock stock;

	//variable
	private List<GameObject> cratesList = new List<GameObject>();
	private List<GameObject> prefabList;
}
