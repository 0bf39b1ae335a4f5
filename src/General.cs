using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class General : MonoBehaviour {
	
	//Data
	public LayerMask layerDefault;
	public LayerMask layerInteractive;
	public LayerMask layerObstacle;
	public LayerMask layerObstaclePlayer;

	//Audio
	[Header("Audio - player")]
	public AudioClip audioAttack;
	public AudioClip audioJump;
	public AudioClip audioRepulse;
	public AudioClip[] audioSlam;
	public AudioClip audioSlide;

	//funkcje
	void Start () {
		Info.general = this;
	}

	public void Load(string path, IMap map){

		StreamReader file = File.OpenText(path);
		string[] content = file.ReadToEnd().Split('\n');
		file.Close();

		int pos = 0;

		Info.etapId = int.Parse(content[pos++]);

		map.SetStage(Info.etapId);
		map.SetMapSettings(content[pos].ToIntArray(':'), content);
		pos += Extensions.ToInt(Info.kampania) * 4;

		map.ObjectTypeChanged(0);
		pos = LoadObjects(content, map, ++ pos);
		map.ObjectTypeChanged(1);
		pos = LoadObjects(content, map, ++ pos);

		map.EndLoad();

	}

	public int LoadObjects(string[] content , IMap map, int position){

		// Returns the index of the "*" line, so the caller's ++pos skips it.
		while(content[position] != "*") {
			
			int[] array = content[position++].ToIntArray ('\t');
			
			// Header fields: array[0] is the prefab id and array[1] the number of object lines
			// that follow.
			int
				length = array[1],
				id = array[0];

			GameObject prefab = map.PrepareObject(id);

			for(int i = 0; i < length; i ++){

				string[] info = content [position ++].Split (new char[]{'\t'});
				map.CreateObject(prefab, GetVector2(info), info, array);
			}

		}
		
		return position;
	}

	public void ApplyNonstandardInfo(List<NonstandardInfo> infoList){
		foreach(NonstandardInfo nonstandardInfo in infoList){
			// Every object that got extra info must have an ILoad component.
			nonstandardInfo.gameObject.GetComponent<ILoad> ().Load (nonstandardInfo.info);
		}
	}

	//support

	private Vector2 GetVector2(string[] info){

		// The first two fields must be integers.
		return new Vector2(int.Parse(info[0]), int.Parse(info[1]));
	}

	//Typy

	public class EditorMap : General.IMap{

		//referencja
		List<NonstandardInfo> infoList;
		EditorController controller;
		EditorStock stock;
		Transform parent;

		Field field;

		public EditorMap (EditorController controller, EditorStock stock){
			this.controller = controller;
			this.stock = stock;
		}

		/// <summary>
		/// The prepared template is moved to the position, then CreateField copies it; a third
		/// field is queued for ILoad.
		/// </summary>
		public void CreateObject(GameObject gameObject, Vector2 position, string[] info, int[] infoInt){

			controller.readyField.transform.position = position;
			GameObject newObject = controller.CreateField(parent, this.field);

			if(info.Length > 2)
				infoList.Add(new NonstandardInfo(newObject, info[2]));
		}

		public void EndLoad(){
			
			ApplyNonstandardInfo(); 
			// Extra info is applied before the template field is destroyed.
			Destroy(this.controller.readyField);
		}

		public void ObjectTypeChanged(int type){
			this.parent = this.controller.map.GetChild(type);
			// infoList is replaced on each type change, so EndLoad sees only entries gathered
			// since the last change.
			infoList = new List<NonstandardInfo>();
		}

		public GameObject PrepareObject(int id){

			// The previous type's template is destroyed before a new one is prepared.
			Destroy(this.controller.readyField);

			this.field = this.controller.GetField (id);
			this.controller.readyField = this.controller.PrepareField(this.field);

			return this.controller.readyField;
			
		}

		public void SetMapSettings(int[] array, string[] content){
			controller.SetCharacter(array[0]);
			controller.SetTimeOfDay(array[1]);
			
			// After character and time of day come three point pairs at indices 2–7.
			for (int i = 0; i < 3; i++) {

				int index = i * 2 + 2;

				controller.SetPointPosition(i, new Vector2(array[index], array[index + 1]));
			}
		}

		public void SetStage(int id){}

		private void ApplyNonstandardInfo(){
			Info.general.ApplyNonstandardInfo (infoList);
		}
	}

	public class GameMap : General.IMap{
		
		//Referencja
		List<Map.ObjectInfo> objectsInfo = new List<Map.ObjectInfo>();
		Initializer initializer;
		LandStock landStock;
		Map map;
		Transform parent;

		GameObject[] prefabArray;
		int prefabId;

		IType type;

		Static.Ground ground;
		
		public GameMap (Initializer initializer, LandStock landStock, Map map){
			this.initializer = initializer;
			this.landStock = landStock;
			this.map = map;
		}

		public void CreateObject(GameObject gameObject, Vector2 position, string[] info, int[] infoInt){
			
			type.CreateObject(gameObject, position, info, this);
		}

		public void EndLoad(){

			map.objectsInfo = objectsInfo.ToArray();
			map.objectsInfoTemp = new GameObject[map.objectsInfo.Length];
			
			// The challenge starts only after map.Load, so the NormalChallenge crate count
			// reflects loaded objects.
			map.Load ();
			Info.controller.challenge.Start();
		}

		public void ObjectTypeChanged(int type){
			
			parent = map.transform.GetChild(type);

			// Type 0 (static) instantiates immediately; type 1 (dynamic) records entries that Map
			// creates on Load and on each respawn.
			if(type == 0)
				this.type = new Static(this);
			else
				this.type = new Dynamic();

		}

		public GameObject PrepareObject(int id){
			
			prefabId = id;
			return prefabArray[id];
		}

		/// <summary>
		/// Layout: [0] player prefab, [1] sky and light index, [2,3] respawn, [4,5] crystal, [6,7]
		/// finish, [8–11] camera bounds.
		/// </summary>
		public void SetMapSettings (int[] array, string[] content){
			
			Controller controller = Info.controller;

			//Player
			controller.respawnPoint = new Vector2(array[2], array[3]);

			
			initializer.crystal.position = new Vector2(array[4], array[5]);
			initializer.finish.position = new Vector2(array[6], array[7]);

			Info.standardPlayer = array[0] == 0;
			initializer.player = Instantiate(
				initializer.playerObject[array[0]], 
				initializer.controller.respawnPoint, 
				Quaternion.identity).GetComponent<Player>();

			//camera
			initializer.skyRenderer.sprite = initializer.skySprite[ array[1] ];
			initializer.light.color = initializer.lightColor[array[1]];

			// Bounds are x+5 and x-10, e.g. a8 = 0 and a10 = 12 give min 5 and max 2, so max is
			// raised to 5.
			controller.cameraMin = new Vector2(array[8] + 5, array[9]);
			controller.cameraMax = new Vector2(array[10] - 10, array[11] + 2);

			if(controller.cameraMax.x < controller.cameraMin.x)
				controller.cameraMax.x = controller.cameraMin.x;

			//challenges
			if(Info.kampania)
				switch(Info.challengeType){
					case 0:
						controller.challenge = new StoryChallenge(content[2], initializer, content[5]);
					break;
					case 1:
						controller.challenge = new TimeChallenge(content[3], initializer);
					break;
					case 2:

						AchievementChallenge achievement = null;
						int[] achievementValue = content[4].ToIntArray(':');

						// The first number of the achievement line selects the subclass, 0–4.
						switch(achievementValue[0]){
						case 0:
							achievement = new ItIsRainingCrates(content[4], achievementValue);
							break;
						case 1:
							achievement = new Pacifist(content[4], achievementValue);
							break;
						case 2:
							achievement = new FearOfHeights(content[4], achievementValue);
							break;
						case 3:
							achievement = new BloodyMoon(content[4], achievementValue);
							break;
						case 4:
							achievement = new WhoTurnedOutTheLights(content[4], achievementValue, this.initializer);
							break;
						}

						controller.ui.MapaPoczatekOsiagniecia(
							this.initializer,
							achievement.Header(),
							achievement.Body());

						Destroy(initializer.crystal.gameObject);
						controller.challenge = achievement;
					break;
					case 3:
						controller.challenge = new HellModeChallenge(string.Empty, initializer);
						break;
				}
			else
				controller.challenge = new NormalChallenge(string.Empty, initializer);

		}

		public void SetStage(int id){
			this.prefabArray = landStock.land[id].array;
		}

		private class Static : IType{

			public Static(GameMap gameMap){

				// The ground builder takes its tile from land[0], whatever the stage.
				gameMap.ground = new Static.GroundBuild(gameMap.landStock.land[0].ground);
			}

			public void CreateObject(GameObject gameObject, Vector2 position, string[] info, GameMap gameMap){

				GameObject newObject = GameObject.Instantiate(gameObject, gameMap.parent);
				newObject.transform.position = position;

				gameMap.ground.Build (gameMap.prefabId, position, newObject, gameMap);

			}

			public class Ground{
				public Ground(){}
				public virtual void Build(int id, Vector2 position, GameObject gameObject, GameMap gameMap){}
			}
			public class GroundBuild : Ground{

				public GameObject ground;
				
				public GroundBuild(GameObject ground){
					this.ground = ground;
				}

				public override void Build(int id, Vector2 position, GameObject gameObject, GameMap gameMap){
					
					// Ids below 15 get no ground. The first id above 26 swaps in a no-op Ground,
					// so later static objects get none either.
					if(id < 15)
						return;
					//Dobrane ręcznie - można dorzucić nowy kafel 3d i dorzucić +- numer
					if(id > 26){
						gameMap.ground = new Ground ();
						return;
					}

					//------
					
					position.y = gameObject.GetComponentInChildren<Renderer>().bounds.min.y + .5f;
					Instantiate(this.ground, 
					            position,
					            Quaternion.identity, gameMap.parent);
					
					//------
					
					position.y -= 9;
					Instantiate(this.ground, 
					            position,
					            Quaternion.identity, gameMap.parent);
					
				}
			}
		}

		private class Dynamic : IType{

			public Dynamic(){
				
			}

			public void CreateObject(GameObject gameObject, Vector2 position, string[] info, GameMap gameMap){

				
				NonstandardInfo nonstandardInfo = null;
				// An optional third field is kept for the object's ILoad when Map creates it.
				if(info.Length > 2)
					nonstandardInfo = new NonstandardInfo(gameObject, info [2]);
				
				gameMap.objectsInfo.Add(new Map.ObjectInfo(gameObject, position, nonstandardInfo));
			}
		}

		private interface IType{

			void CreateObject(GameObject gameObject, Vector2 position, string[] info, GameMap gameMap);

		}
	}

	/// <summary>
	/// Pairs an object with the raw third-field text later passed to ILoad.Load.
	/// </summary>
	public class NonstandardInfo{

		public GameObject gameObject;
		public string info;

		public NonstandardInfo(GameObject gameObject, string info){

			this.gameObject = gameObject;
			this.info = info;
		}
	}

	//Interface
	public interface IMap{

		void CreateObject(GameObject gameObject, Vector2 position, string[] info, int[] infoInt);
		void EndLoad();
		void ObjectTypeChanged(int type);
		GameObject PrepareObject(int id);
		void SetMapSettings(int[] array, string[] content);
		void SetStage(int id);
	}
}
