/*
 * Moves a platform back and forth between two points set by Load. Update advances time unless
 * stopped, and Move lerps the position and stores this frame's displacement in diffrence. Fox adds
 * that displacement to ride along. On arrival the platform stops, and after delay seconds it swaps
 * start and finish and moves again.
 */
using UnityEngine;

public class Elevator : EditorBehaviour, ILoad {

	//Data
	[Header("Data")]
	public float delay;
	public float speed;

	//State
	[Header("State")]
	public Vector2 diffrence;
	public float time;
	public float travelTime;
	public Vector2 finish;
	public Vector2 start;
	public bool stop;

	//Requirement
	[Header("Requirement")]
	public Transform transform;
	
	void Update () {
		
		if(this.stop)
			return;

		this.time += Time.deltaTime;

		Move();
	}

	
	public void CelPodmiana(){
		Main.SwitchVariable<Vector2>(this.start, this.finish, out this.start, out this.finish);
	}

	private void CelZmiana(){

		CelPodmiana();

		this.time = 0f;
		this.Stop();
	}

	private void Stop(){
		// Toggles rather than sets, so the arrival stop and the stop in CelZmiana alternate to
		// pause and then resume.
		this.stop = !this.stop;
	}

	private void Move(){

		Vector3 fromPosition = transform.position;

		Vector3 targetPosition = Vector2.Lerp(start, finish, time / travelTime);
		transform.position = targetPosition;

		diffrence = (Vector2)(targetPosition - fromPosition);

		if(time >= travelTime){

			diffrence = Vector2.zero;
			this.Stop();

			Invoke("CelZmiana", this.delay);

		}

	}

	public void Load(string info){

		int[] array = Extensions.ToIntArray(info, ':');

		Vector2 pos = (Vector2)this.transform.position;

		// array[2] and array[4] offset the start backward; array[3] and array[5] offset the finish
		// forward.
		this.start = pos - new Vector2(array[2], array[4]);
		this.finish = pos + new Vector2(array[3], array[5]);

		// Speed is array[0] tenths of a unit per second, e.g. 20 gives 2 units/s, so a distance of
		// 10 takes 5 seconds.
		this.travelTime = (finish - start).magnitude / (array[0] * .1f);

		this.delay = array[1] * .1f;
	}
}
