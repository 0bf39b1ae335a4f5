/*
 * Level rule sets that the Controller calls into through hooks for pause, death, jumps, destroyed
 * objects, teleports, per-frame updates, level end and winning. Win returns the ids of the
 * crystals earned, or null when the level isn't won. The ids used are 0 for the crystal, 1 for
 * clearing all crates, 2 for the skull, 3 for beating the timer, 4 for an achievement and 5 for
 * hell mode. Death decides whether the player respawns (true) or the scene restarts (false).
 * GameMap.SetMapSettings picks one subclass per level, and GameMap.EndLoad calls Start once the
 * map exists.
 */
using UnityEngine;

public class Challenge {

	//Var
	protected bool lost;

	//Referencje
	protected UI ui;

	/// <summary>
	/// When false, Pause leaves the communique panel alone; Time and HellMode challenges set it to
	/// false.
	/// </summary>
	protected bool pauseEnablesCommunique = true;

	/// <summary>
	/// Caches the UI from Info.controller, so the controller must be registered before any
	/// challenge is built.
	/// </summary>
	public Challenge(string info){
		ui = Info.controller.ui;
	}

	/// <summary>
	/// Shows the communique while Info.Pause is set and hides it otherwise; PauseAction fills it
	/// only on the paused branch.
	/// </summary>
	public void Pause(){

		if(!pauseEnablesCommunique)
			return;

		ui.communique.gameObject.SetActive(Info.Pause);

		if(Info.Pause)
			PauseAction();

	}

	public virtual void End(){}
	/// <summary>
	/// Read by Controller.TryReborn: true lets the player respawn, false restarts the scene.
	/// </summary>
	public virtual bool Death(){ return true;}
	public virtual void Jump(){}
	public virtual void ObjectDestroyed(Interaction interaction){}
	public virtual void Teleport(){}
	public virtual void Update(){}

	public virtual void PauseAction(){}
	public virtual void Start(){}
	/// <summary>
	/// The result goes to Controller.WinBegin, which passes it to ShowCrystals.
	/// </summary>
	public virtual int[] Win(){return null;}

}

public class NormalChallenge : Challenge{

	protected int cratesAmount;
	protected bool diament;
	public NormalChallenge(string info, Initializer initializer) : base(info){
		this.pauseEnablesCommunique = true;

		// If achievement slot 0 is already set, the crystal pickup is removed from the level.
		if(Info.achievement[0])
			GameObject.Destroy(initializer.crystal.gameObject);
	}

	public override void PauseAction(){
		// Integer subtraction happens before string concatenation, e.g. 10 crates at start with 3
		// left shows "7/10".
		ui.Communique(cratesAmount - Info.map.CratesAmount() + "/" + cratesAmount);
		
	}

	public override void Start(){
		// Runs from GameMap.EndLoad after map.Load, so this is the level's starting crate count.
		cratesAmount = Info.map.CratesAmount();
	}

	public override int[] Win(){
		bool noMoreCrates = Info.map.CratesAmount() <= 0;

		// A win needs the crystal or zero crates left; both conditions together give {0, 1}.
		if(!diament && !noMoreCrates)
			return null;

		System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();

		if(diament)
			list.Add(0);
		if(noMoreCrates)
			list.Add(1);

		return list.ToArray();
	}

	public void Diament(){
		diament = true;
	}
}

public class StoryChallenge : NormalChallenge{

	protected bool czaszka;
	protected bool teleport;

	public StoryChallenge(
		string info,
		Initializer initializer,
		string teacherInfo) : base(info, initializer){
		
		// info holds the skull crystal's x:y position.
		int[] array = info.ToIntArray(':');

		if(!Info.achievement[2])
			GameObject.Instantiate(initializer.crystalCzaszka)
				.transform.position = new Vector2(array[0], array[1]);

		// With achievement 0 set, no teacher is spawned at all.
		if(Info.achievement[0])
			return;

		Teacher teacher = GameObject.Instantiate(initializer.teacher).GetComponent<Teacher>();

		// teacherInfo is "positions;lines", where positions are tab-separated x:y pairs and lines
		// are tab-separated text.
		string[] value = teacherInfo.Split(new char[]{';'});

		// Without a ';' the teacher gets no positions or lines from here but still starts.
		if(value.Length > 1){

			string[] kordy = value[0].Split(new char[]{'\t'});

			int
			length = kordy.Length;

			teacher.pozycjaArray = new Vector2[length];

			int counter = 0;

			foreach(string element in kordy){

				array = element.ToIntArray(':');
				teacher.pozycjaArray[counter++] = new Vector2(array[0], array[1]);

			}

			teacher.kwestia = value[1].Split('\t');
		}
		
		teacher.Poczatek(initializer.controller);
	}

	public override bool Death(){

		// Dying before any teleport was used permanently swaps every teleport for the
		// used-teleport prefab; the player still respawns.
		if(!this.teleport){
			foreach(GameObject teleport in Info.map.GetTeleports()){
				Info.map.SwitchObjectsPermamenty(teleport.transform, Info.stock.usedTeleport);
			}
		}

		return base.Death ();
	}
	public override void Teleport(){
		this.teleport = true;
	}

	public override int[] Win(){

		int[] array = base.Win();

		// No base win and no skull gives null; skull alone gives {2}; a base win without the skull
		// is returned unchanged; both together append 2, e.g. {0, 1} becomes {0, 1, 2}.
		if(array == null || !czaszka){

			if(czaszka)
				return new int[]{2};

			return array; 
		}

		int length = array.Length;
		System.Array.Resize<int>(ref array, length + 1);
		array[length] = 2;

		return array;
	}

	public void Czaszka(){
		czaszka = true;
	}
}

public class TimeChallenge : Challenge{

	float time;
	public TimeChallenge(string info, Initializer initializer) : base(info){
		this.pauseEnablesCommunique = false;
		// info is the time limit in whole seconds; the communique stays visible throughout,
		// because Pause won't toggle it.
		this.time = int.Parse (info);
		
		ui.EnableCommunique();

		GameObject.Destroy(initializer.crystal.gameObject);
	}

	public override bool Death(){
		// Any death restarts the scene instead of respawning.
		return false;
	}

	public override void Update(){
		
		if(this.lost)
			return;

		// Once the time drops below zero, lost sticks, so the error is shown once and Win returns
		// null.
		if(this.time < 0){
			lost = true;
			ui.CommuniqueError();
			return;
		}

		// The remaining time is shown before this frame's delta is subtracted.
		ui.Communique(Main.CzasMinuty(this.time));
		this.time -= Time.deltaTime;

	}

	public override int[] Win(){

		if(this.lost)
			return null;

		return new int[]{3};
	}
}

public class HellModeChallenge : Challenge{

	public HellModeChallenge(string info, Initializer initializer) : base(info){
		this.pauseEnablesCommunique = false;
		// The mouse stays disabled for the whole run; End, called from Controller.Quit, re-enables
		// it.
		Info.mouse.Disable();

		GameObject.Destroy(initializer.crystal.gameObject);
	}

	public override bool Death(){
		return false;
	}

	public override void End(){
		Info.mouse.Enable();
	}

	public override int[] Win(){
		return new int[]{5};
	}
}

public class AchievementChallenge : Challenge{

	protected int[] winResult = new int[]{4}; 

	/// <summary>
	/// value is info parsed by ':'. value[0] selected the subclass in GameMap, and subclasses read
	/// value[1] as their parameter.
	/// </summary>
	public AchievementChallenge(string info, int[] value) : base(info){}

	public override int[] Win(){
		if(this.lost)
			return null;

		return winResult;
	}

	public virtual string Body(){
		return string.Empty;
	}

	public virtual string Header(){
		return string.Empty;
	}

}

public class ItIsRainingCrates : AchievementChallenge{

	float time, requiredTime;
	System.Collections.Generic.List<MyPhysics> physics = new System.Collections.Generic.List<MyPhysics>();
	
	public ItIsRainingCrates(string info, int[] value) : base(info, value){
		this.requiredTime = value[1];
	}

	/// <summary>
	/// Every requiredTime seconds, a crate prefab drops 10 units above the player's centre, shifted
	/// right by up to 3 units (Random.value * .3 * 10).
	/// </summary>
	public override void Update(){
		
		this.time += Time.deltaTime;

		if(time < this.requiredTime)
			return;

		// The timer resets to zero rather than subtracting requiredTime, so any overshoot is
		// dropped.
		this.time = 0;

		GameObject newDrop = GameObject.Instantiate(Info.stock.skrzynki[8],
		                                            Controller.player.GetCenterPosition() + new Vector3(Random.value * .3f, 1) * 10,
		                                            Quaternion.identity);

		Engine.SetPhysicsWithCollision(newDrop).alwaysCollide = true;
	}

	public override string Header(){
		return "It's raining crates";
	}
	public override string Body(){
		return "Hallelujah!";
	}

}

public class Pacifist : AchievementChallenge{

	public Pacifist(string info, int[] value) : base(info, value){
	}

	public override void ObjectDestroyed(Interaction interaction){
		// Destroying any enemy restarts the scene immediately.
		if(interaction.enemy){
			Info.controller.Restart();
		}
	}
		
	public override string Header(){
		return "Pacifist";
	}
	public override string Body(){
		return "Can't touch me";
	}

}


public class FearOfHeights : AchievementChallenge{

	int jumps, maxJumps;

	public FearOfHeights(string info, int[] value) : base(info, value){
		this.maxJumps = value[1];
	}

	public override void Jump(){
		// Every jump counts, the double one too; one more than allowed loses the achievement (the level goes on).
		if(++jumps > maxJumps)
			this.lost = true;
	}

	public override void PauseAction(){
		// Shows jumps used against the limit; after 4 jumps with a limit of 3 it reads "4/3".
		ui.Communique(jumps + "/" + maxJumps);
	}

	public override string Header(){
		return "Fear of heights";
	}
	public override string Body(){
		return "No more than " + maxJumps + " jumps";
	}

}

public class BloodyMoon : AchievementChallenge{

	int killed, requiredKills;

	public BloodyMoon(string info, int[] value) : base(info, value){
		this.requiredKills = value[1];
	}

	public override void ObjectDestroyed(Interaction interaction){
		if(interaction.enemy)
			killed++;
	}

	public override void PauseAction(){
		ui.Communique(killed + "/" + requiredKills);
	}

	public override int[] Win(){
		// Kills below the target block the win; otherwise base Win returns {4} unless lost.
		if(killed < requiredKills)
			return null;

		return base.Win();
	}

	public override string Header(){
		return "Bloody moon";
	}
	public override string Body(){
		return "Defeat " + requiredKills + " enemies";
	}

}

public class WhoTurnedOutTheLights : AchievementChallenge{

	float time;
	GameObject firefly;

	public WhoTurnedOutTheLights(string info, int[] value, Initializer initializer) : base(info, value){
		// The firefly shines for value[1] seconds; then it goes out and the achievement is lost (the level goes on).
		this.time = value[1];
		// The scene light goes black; the firefly spawns at the player model and follows its first
		// child.
		initializer.light.color = Color.black;

		Transform model = initializer.player.animation.transform;
		firefly = GameObject.Instantiate(initializer.firefly, model.position, Quaternion.identity);
		firefly.GetComponent<Firefly>().Beginning(model.GetChild(0));
	}

	public override void Update(){

		if(this.lost)
			return;

		this.time -= Time.deltaTime;

		if(this.time < 0){
			// lost guards this, so the firefly is destroyed only once.
			this.lost = true;
			GameObject.Destroy(firefly);
		}
	}

	public override void PauseAction(){
		ui.Communique(Main.CzasMinuty(this.time));
	}

	public override string Header(){
		return "Who turned out the lights";
	}
	public override string Body(){
		// GameMap calls Body right after construction, so time still equals value[1].
		return "The firefly shines for " + Main.CzasMinuty(this.time);
	}

}
