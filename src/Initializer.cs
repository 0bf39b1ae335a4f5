/*
 * Start copies the scene's references into Info's static fields, clears Info.Lost, and loads the
 * map at Info.sciezkaGra through Info.general, passing a GameMap built from this component,
 * landStock and map. It then hands controller and control to player, refreshes the status display
 * and starts the music.
 */
using UnityEngine;

/// <summary>
/// Starts a level: sets the shared state, loads Info.sciezkaGra and hands the steering to the
/// player the map chose.
/// </summary>
public class Initializer : MonoBehaviour {

	[Header("Requirement")]
	public Controller controller;
	public Stock stock;
	public Map map;
	public LandStock landStock;
	public Mouse mouse;
	public GameObject control;

	[Header("Requirement - map")]
	public GameObject achievementInfo;
	public Transform crystal;
	public GameObject crystalCzaszka;
	public Transform finish;
	public GameObject firefly;
	public GameObject teacher;
	public GameObject[] playerObject;

	[Header("Requirement - sky")]
	public new Light light;
	public Color[] lightColor;
	public SpriteRenderer skyRenderer;
	public Sprite[] skySprite;

	[Header("State")]
	public Player player;

	void Start(){

		Info.controller = controller;
		Info.stock = stock;
		Info.map = map;
		Info.mouse = mouse;
		Info.Lost = false;

		// Info.general is not assigned in this class, so it must be set before Start runs, or this
		// call throws.
		Info.general.Load(Info.sciezkaGra, new General.GameMap(this, landStock, map));

		Controller.player = player;
		player.Begin(controller, control);

		controller.ui.StatusCaloscOdswiezenie();

		Silnik.Music(MusicType.Medieval);
	}
}
