/*
 * Runs a level each frame. Update scales gravity by frame time, spins pickup items, handles Escape
 * for pause and ticks the challenge unless paused or lost. LateUpdate kills the player below the
 * camera floor and follows them with a direction-led, x-clamped camera. Damage, death, respawn,
 * winning and quitting all go through here and consult the current Challenge. Death sets
 * Info.Lost, and two seconds later TryReborn either restarts the scene or respawns the player at
 * respawnPoint and reloads the map.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Controller : MonoBehaviour, IController {
	
	//State
	[Header("State")]
	public Challenge challenge;
	public Vector2 respawnPoint;

	//Requirement
	[Header("Requirement")]
	public Transform camera;
	public UI ui;
	public GameObject pauseGameObject;
	[HideInInspector]
	public sbyte immorality;
	[HideInInspector]
	public Vector2 cameraMin, cameraMax;

	public static IPlayer player;


	//Nowe - kamera
	private float cameraShift;
	private float cameraSpeed = 1;
	private float cameraStage = 1;
	private float lastDirection;


	//Nowe - item rotation
	private float thingRotationZ;

	//Funkcje unity
	void Start(){
		Destroy(pauseGameObject);
	}
	
	void Update () {
		
		float deltaTime = Time.deltaTime;

		// This runs before the Lost check, so gravity stays scaled to the frame even while lost.
		Info.gravityStrength = Engine.gravityStrength * deltaTime;

		if(Info.Lost)
			return;

		// Items turn 20 degrees per second, wrapped into [0, 360).
		thingRotationZ = Mathf.Repeat(thingRotationZ + deltaTime * 20, 360);
		Info.itemRotation = Quaternion.Euler(-90, 0, thingRotationZ);

		if(Input.GetKeyDown(KeyCode.Escape))
			Pause();
		
		if(Info.Pause)
			return;

		this.challenge.Update();

	}

	void LateUpdate(){

		if(Info.Lost)
			return;

		// Falling below the lower camera bound counts as an instant death.
		if(player.GetPosition().y < cameraMin.y){
			InstantDeath();
			return;
		}

		bool notStop = player.GetDirection() != 0;

		if(Info.standardPlayer){

			// Mathf.Sign gives 1 for 0, so the starting lastDirection of 0 counts as facing
			// positive.
			int lastSign = (int)Mathf.Sign(lastDirection);

			if(notStop && lastSign != Mathf.Sign(player.GetDirection()))
				cameraSpeed = 1;

			// After a turn the speed resets to 1 and grows by (speed·dt·4)² per frame up to 2. The
			// stage moves toward 1 when facing positive or 0 when facing negative, giving a shift
			// of 0 or -3.
			if(cameraSpeed < 2){
				cameraSpeed += Mathf.Pow(cameraSpeed * Time.deltaTime * 4, 2);
				cameraStage = Mathf.Clamp01(cameraStage + (cameraSpeed - 1) * Time.deltaTime * lastSign);
				cameraShift = Mathf.Lerp(-3, 0, cameraStage);
			}
		}

		Vector2 destination = (Vector2)(player.GetPosition() + new Vector3(cameraShift, 6));

		// Only x is clamped to the camera bounds; y follows freely and z is fixed.
		this.camera.position = new Vector3(Mathf.Clamp(destination.x, cameraMin.x, cameraMax.x), destination.y, -7.29f);

		if(notStop){
			this.lastDirection = player.GetDirection();
		}
	}

	//Funkcje mniejsze

	public void Pause(){

		this.ui.PokazStatus();

		this.ui.menu.Action(this);

		this.challenge.Pause();

	}

	public void CollectItem(Transform transform, int id, int amount = 1) {

		this.UpdateItemStatus(id, amount); 

		// transform may be null, in which case only the counter and UI change.
		if(!transform)
			return;

		Info.map.Destruction(transform.gameObject);

	}

	private void UpdateItemStatus(int id, int amount){

		// id indexes Info.state and a two-entry message array, so only 0 and 1 are valid.
		Info.state[id] += amount;

		this.ui.SendMessage(new string[]{"Zycie", "Moneta"}[id], id);

		this.ui.StatusAktualizacja(id);
		StartCoroutine(this.ui.StatusIkonaZmianaRozmiar(this.ui.statusIkona[id], id));

	}

	public void Death(){

		Info.Lost = true;
		
		Invoke("TryReborn", 2);

	}

	public void Damage(){

		if(immorality > 0)
			return;
		
		bool hasLife = Info.mouse.ChangeNumber(-1);

		ImmoralityBegin();
		// Immunity lasts 2 seconds, or 4 when no life remains (ToInt(true) = 1 gives 2 + 2).
		Invoke("ImmoralityEnd", 2 + Extensions.ToInt(!hasLife) * 2);

		if(hasLife)
			return;

		player.DeathStart();
		Death();
	}

	public void ImmoralityBegin(){ this.immorality ++; }
	public void ImmoralityEnd(){ this.immorality --; }

	public void InstantDeath(){

		// The Lost guard makes a fall below the camera trigger death only once.
		if(Info.Lost)
			return;

		Info.mouse.ChangeNumber(-10);
		Death();
	}

	private void TryReborn(){
		
		if(!this.challenge.Death()){
			this.Restart();
			return;
		}

		// With no HP left, state resets to {5, 0} and the scene reloads.
		if(!Info.HaveAvailableHP()){
			Info.state = new int[]{5, 0};
			Restart();
			return;
		}

		// Respawning costs one from state[0].
		this.UpdateItemStatus(0, -1);

		Info.Lost = false;
		
		player.SetPosition(respawnPoint);
		player.DeathEnd();

		Info.map.Load();
	}

	public void WinBegin(){

		if(Info.Lost)
			return;

		// Immunity plus Lost freezes player damage and camera updates during the win sequence.
		ImmoralityBegin();
		Info.Lost = true;

		if(!Info.edytor)
			Silnik.Reklama();

		StartCoroutine(Info.stock.ShowCrystals(this.challenge.Win()));
	}

	public void WinEnd(){

		Silnik.Reklama();
		this.Quit();
		
	}

	public void Quit(){

		// End runs before the scene load, e.g. so HellModeChallenge can re-enable the mouse.
		this.challenge.End();

		Silnik.ScenaLadowanie(Info.scenaPorzednia);

	}

	public void Restart(){
		Silnik.ScenaLadowanie(Info.scena);
	}

	public void Continue(){
		Pause ();
	}
	
}
