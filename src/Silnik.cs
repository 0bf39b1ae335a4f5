using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// What lives across scenes: the ad, the music source, sound, scene loading and the map paths.
/// </summary>
public static class Silnik {

	public static Reklama reklama;
	public static bool sound = true;

	static AudioSource muzyka;
	static string folder;

	public static void Audio(AudioClip clip, Transform transform, AudioType type){

		if(!sound)
			return;

		GameObject dzwiek = new GameObject(type.ToString());
		dzwiek.transform.position = transform.position;
		AudioSource source = dzwiek.AddComponent<AudioSource>();
		source.clip = clip;
		source.Play();
		Object.Destroy(dzwiek, clip.length + .1f);
	}

	/// <summary>
	/// One looping source kept across scenes; the same track goes on playing, None stops it.
	/// </summary>
	public static void Music(MusicType type){

		if(!muzyka){
			muzyka = new GameObject("Muzyka").AddComponent<AudioSource>();
			muzyka.loop = true;
			Object.DontDestroyOnLoad(muzyka.gameObject);
		}

		if(type == MusicType.None){
			muzyka.Stop();
			muzyka.clip = null;
			return;
		}

		AudioClip clip = Resources.Load<AudioClip>("Music/" + type);
		muzyka.mute = !sound;

		if(muzyka.clip == clip && muzyka.isPlaying)
			return;

		muzyka.clip = clip;
		muzyka.Play();
	}

	public static void Reklama(){
		if(reklama)
			reklama.Wlaczanie();
	}

	public static void ScenaLadowanie(int id){

		// A reload of the same scene keeps the scene it came from.
		if(id != Info.scena)
			Info.scenaPorzednia = Info.scena;

		Info.scena = id;
		Info.Pause = false;
		Time.timeScale = 1;

		SceneManager.LoadScene(id);
	}

	/// <summary>
	/// The campaign ships with the game; every other folder is written on the device.
	/// </summary>
	public static void SciezkaSrodek(string folder){
		string root = folder == "Kampania" ? Application.streamingAssetsPath : Application.persistentDataPath;
		Silnik.folder = Path.Combine(root, folder);
		Directory.CreateDirectory(Silnik.folder);
	}

	public static void SciezkaOkreslenie(int id){
		Info.mapaId = id;
		Info.sciezkaGra = Path.Combine(folder, id + ".txt");
		Info.sciezkaEdytor = Path.Combine(folder, id + "e.txt");
	}

	public static string Md5Sum(string text){
		byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(text));
		StringBuilder builder = new StringBuilder();
		foreach(byte element in hash)
			builder.Append(element.ToString("x2"));
		return builder.ToString();
	}
}
