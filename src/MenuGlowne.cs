using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class MenuGlowne : MonoBehaviour {

	//Requirement - online (the name and author fields serve the search, the share and the author change)
	[Header("Requirement - online")]
	public Text onlineNazwaTekst;
	public Text onlineAutorTekst;
	public Text[] onlineMapyTekst;
	public Text komunikatTekst;

	//State - MySql reads them
	[Header("State")]
	public int kategoriaId;
	[HideInInspector]
	public int intTemp;
	[HideInInspector]
	public bool blokada;

	MySql mysql;
	int[] mapyId = new int[0];

	//Funkcje unity
	// Awake: the entries can be used before the first frame's Start
	void Awake(){
		mysql = GetComponent<MySql>();
	}

	void Start(){
		// A new player starts the campaign with 5 lives.
		if(!PlayerPrefs.HasKey("Zycie"))
			PlayerPrefs.SetInt("Zycie", 5);
		// The options kept beside the steering (Opcje1): sound on and shadows off until switched.
		Silnik.sound = PlayerPrefs.GetInt("Opcje2", 1) == 1;
		Info.shadows = PlayerPrefs.GetInt("Opcje3") == 1;
		Silnik.Music(MusicType.Menu);
	}

	//Komunikaty
	public void Komunikat(string tekst){
		komunikatTekst.text = tekst;
	}

	public void Powrot(){
		komunikatTekst.text = string.Empty;
	}

	//Przyciski
	public void Kampania(){
		Info.edytor = false;
		Info.online = false;
		Silnik.ScenaLadowanie(2);
	}

	public void Edytor(int slot){
		Silnik.SciezkaSrodek("Edytor");
		Silnik.SciezkaOkreslenie(slot);
		Info.edytor = true;
		Info.kampania = false;
		Info.online = false;
		Silnik.ScenaLadowanie(4);
	}

	public void Sterowanie(int typ){
		PlayerPrefs.SetInt("Opcje1", typ);
	}

	public void Dzwiek(){
		Silnik.sound = !Silnik.sound;
		PlayerPrefs.SetInt("Opcje2", Silnik.sound.ToInt());
		Silnik.Music(MusicType.Menu);
		AudioListener.pause = !Silnik.sound;
	}

	public void Cienie(){
		Info.shadows = !Info.shadows;
		PlayerPrefs.SetInt("Opcje3", Info.shadows.ToInt());
	}

	public void Autor(){
		if(!blokada)
			mysql.AutorZmiana(onlineAutorTekst.text);
	}

	public void Udostepnij(int slot){
		if(blokada)
			return;
		// The slot's path only: Info.mapaId stays the downloaded map, the one Ocen rates.
		int mapaId = Info.mapaId;
		Silnik.SciezkaSrodek("Edytor");
		Silnik.SciezkaOkreslenie(slot);
		Info.mapaId = mapaId;
		if(!File.Exists(Info.sciezkaGra)){
			Komunikat("Empty slot");
			return;
		}
		if(onlineNazwaTekst.text != string.Empty)
			PlayerPrefs.SetString("Nazwa" + slot, onlineNazwaTekst.text);
		mysql.Udostepnianie(slot, File.ReadAllText(Info.sciezkaGra));
	}

	public void Szukaj(){
		if(!blokada)
			mysql.MapaFiltrowanie();
	}

	public void Kategoria(int id){
		kategoriaId = id;
	}

	public void Sortowanie(){
		Info.onlineSortowanie = !Info.onlineSortowanie;
	}

	public void Pobierz(int indeks){
		if(blokada || indeks >= mapyId.Length)
			return;
		Info.mapaId = mapyId[indeks];
		mysql.MapaPobieranie(Info.mapaId);
	}

	public void Ocen(int wartosc){
		if(blokada)
			return;
		intTemp = wartosc;
		mysql.OcenaZmiana();
	}

	//Odpowiedzi serwera (MySql.SendMessage)
	public void SqlAutor(string tekst){
		PlayerPrefs.SetInt("AutorId", int.Parse(tekst));
		Komunikat("Author saved");
	}

	// One map a line: id \t name \t author \t views \t rating
	public void SqlMapaOnline(string tekst){
		string[] linie = tekst.Trim().Split('\n', System.StringSplitOptions.RemoveEmptyEntries);
		mapyId = new int[linie.Length];
		foreach(Text i in onlineMapyTekst)
			i.text = string.Empty;
		for(int i = 0; i < linie.Length; i++){
			string[] pola = linie[i].Trim().Split('\t');
			mapyId[i] = int.Parse(pola[0]);
			if(i < onlineMapyTekst.Length)
				onlineMapyTekst[i].text = pola[1] + " - " + pola[2] + "   views: " + pola[3] + "   rating: " + pola[4];
		}
		Komunikat(linie.Length == 0 ? "No maps found" : "Maps found: " + linie.Length);
	}

	public void SqlMapaOnlineLadowanie(string tekst){
		Silnik.SciezkaSrodek("Online");
		Silnik.SciezkaOkreslenie(Info.mapaId);
		File.WriteAllText(Info.sciezkaGra, tekst);
		Info.online = true;
		Info.kampania = false;
		Info.edytor = false;
		Info.achievement = new bool[2];
		Info.state = new int[]{5, 0};
		Silnik.ScenaLadowanie(3);
	}

	public void SqlOcena(string tekst){
		Komunikat("Rating: " + tekst.Trim());
	}

	public void SqlUdostepnianie(string tekst){
		Komunikat("Map shared, id " + tekst.Trim());
	}
}
