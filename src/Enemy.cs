using System.Collections;
using UnityEngine;

/// <summary>
/// An enemy acts only while the camera sees it. Its model is child 0.
/// </summary>
public class Enemy : EditorBehaviour {

	private bool visible;

	public void IsVisible(){
		if(visible || !enabled)
			return;
		visible = true;
		StartCoroutine(Sequence());
	}

	public void IsInvisible(){
		visible = false;
		StopAllCoroutines();
	}

	protected virtual IEnumerator Sequence(){
		yield break;
	}

	/// <summary>
	/// Plays the clip with its sound over and over until the enemy leaves the view.
	/// </summary>
	protected void Endless(string animation, AudioClip clip){
		StartCoroutine(EndlessLoop(animation, clip));
	}

	private IEnumerator EndlessLoop(string name, AudioClip clip){
		Animation model = transform.GetChild(0).GetComponent<Animation>();
		while(enabled){
			model.Play(name);
			Silnik.Audio(clip, transform, AudioType.special);
			// Play doesn't rewind a clip that is still playing: the next round waits for its end.
			yield return new WaitWhile(() => model.IsPlaying(name));
		}
	}
}
