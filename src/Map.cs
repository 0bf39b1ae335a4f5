using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level's objects. Child 0 holds the static ones; child 1 the dynamic ones, made anew from
/// objectsInfo on every Load, so a respawn brings back what was broken since the last checkpoint.
/// objectsInfo, objectsInfoTemp and createdObjects are parallel arrays, one slot an object.
/// </summary>
public class Map : MonoBehaviour {

	[System.Serializable]
	public class ObjectInfo {

		public GameObject prefab;
		public Vector2 position;
		public General.NonstandardInfo info;

		public ObjectInfo(GameObject prefab, Vector2 position, General.NonstandardInfo info){
			this.prefab = prefab;
			this.position = position;
			this.info = info;
		}
	}

	[Header("State")]
	public ObjectInfo[] objectsInfo;
	// A slot's replacement until the next respawn, or for good at a checkpoint.
	public GameObject[] objectsInfoTemp;
	public GameObject[] createdObjects;

	// Temporary objects (coins, debris) that the next Load removes.
	private List<GameObject> roll = new List<GameObject>();

	public void Load(){

		foreach(GameObject element in roll)
			if(element)
				Destroy(element);
		roll.Clear();

		if(createdObjects == null || createdObjects.Length != objectsInfo.Length)
			createdObjects = new GameObject[objectsInfo.Length];

		Transform parent = transform.GetChild(1);

		for(int i = 0; i < objectsInfo.Length; i++){

			if(createdObjects[i])
				Destroy(createdObjects[i]);
			createdObjects[i] = null;
			objectsInfoTemp[i] = null;

			ObjectInfo info = objectsInfo[i];
			if(info == null)
				continue;

			createdObjects[i] = Instantiate(info.prefab, info.position, Quaternion.identity, parent);

			if(info.info != null)
				createdObjects[i].GetComponent<ILoad>().Load(info.info.info);
		}
	}

	public void AddToRoll(GameObject gameObject){
		roll.Add(gameObject);
	}

	public void AddToRoll(Transform transform){
		AddToRoll(transform.gameObject);
	}

	public void Destruction(GameObject gameObject){

		Destroy(gameObject);

		Interaction interaction = gameObject.GetComponent<Interaction>();
		if(interaction)
			Info.controller.challenge.ObjectDestroyed(interaction);
	}

	/// <summary>
	/// The object stays where it is but no longer interacts.
	/// </summary>
	public void GameObjectDesactive(GameObject gameObject){
		gameObject.GetComponent<IInteraction>().Deactive();
	}

	public void SwitchAndReplaceObject(Transform transform, GameObject prefab){

		GameObject created = Instantiate(prefab, transform.position, Quaternion.identity, transform.parent);
		int id = Slot(transform);

		Destroy(transform.gameObject);

		if(id < 0){
			AddToRoll(created);
			return;
		}

		objectsInfoTemp[id] = prefab;
		createdObjects[id] = created;
	}

	/// <summary>
	/// From the next Load on, the slot holds the prefab.
	/// </summary>
	public void SwitchObjectsPermamenty(Transform transform, GameObject prefab){
		int id = Slot(transform);
		if(id >= 0)
			objectsInfo[id] = new ObjectInfo(prefab, objectsInfo[id].position, null);
	}

	/// <summary>
	/// What is broken stays broken and what was replaced stays replaced.
	/// </summary>
	public void ApplyCheckpoint(){
		for(int i = 0; i < objectsInfo.Length; i++){
			if(!createdObjects[i])
				objectsInfo[i] = null;
			else if(objectsInfoTemp[i])
				objectsInfo[i] = new ObjectInfo(objectsInfoTemp[i], objectsInfo[i].position, null);
		}
	}

	public int CratesAmount(){
		return Tagged("Crate").Count;
	}

	public List<GameObject> GetTeleports(){
		return Tagged("Teleport");
	}

	private List<GameObject> Tagged(string tag){
		List<GameObject> list = new List<GameObject>();
		foreach(GameObject element in createdObjects)
			if(element && element.tag == tag)
				list.Add(element);
		return list;
	}

	private int Slot(Transform transform){
		return System.Array.FindIndex(createdObjects, element => element && element.transform == transform);
	}
}
