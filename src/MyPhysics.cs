using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's own mover: box casts along one axis at a time, stopping at `layer`. Objects on
/// layer 12 are reported but never stop it. Anything but a player falls by itself.
/// </summary>
public class MyPhysics : MonoBehaviour {

	[Header("Requirement")]
	public Transform body;
	public new Collider2D collider;
	public ICollision collision;

	[Header("Data")]
	public bool alwaysCollide;
	public LayerMask layer;

	[Header("State")]
	// Vertical speed in units per second.
	public float gravityActualStrength;
	// Half size of the collider.
	public Vector2 colliderSize;

	private const float skin = .02f;
	private bool player;
	private bool blocked;

	void Start(){
		player = body.GetComponent<Player>();
	}

	void Update(){

		if(player)
			return;

		RaycastHit2D[] hits = Gravity(false);

		if(!blocked || collision == null)
			return;

		foreach(RaycastHit2D hit in hits)
			if(alwaysCollide || hit.collider == Controller.player.GetBoxCollider()){
				collision.Collision(this);
				return;
			}
	}

	public void SetValues(LayerMask layer){
		this.layer = layer;
		colliderSize = collider.bounds.extents;
		gravityActualStrength = 0;
	}

	/// <summary>
	/// Adds gravity to the vertical speed and moves by it. While slamming the speed stays fixed.
	/// A stop on the way zeroes the speed.
	/// </summary>
	public RaycastHit2D[] Gravity(bool slam){

		if(!slam)
			gravityActualStrength += Info.gravityStrength;

		float distance = gravityActualStrength * Time.deltaTime;

		RaycastHit2D[] hits = Move(distance < 0 ? Vector2.down : Vector2.up, Mathf.Abs(distance));

		// Whatever stops the body, from above or below, takes its speed.
		if(blocked)
			gravityActualStrength = 0;

		return hits;
	}

	public RaycastHit2D[] Position(Vector2 direction, float speed){

		float distance = speed * Time.deltaTime;

		if(distance < 0){
			direction = -direction;
			distance = -distance;
		}

		return Move(direction, distance);
	}

	public bool OnTheGround(){
		Move(Vector2.down, 0);
		return blocked;
	}

	/// <summary>
	/// Room to stand up: a crouched collider is half the standing height.
	/// </summary>
	public bool GetUpAvability(){

		Bounds bounds = collider.bounds;
		Vector2 size = new Vector2(colliderSize.x, colliderSize.y * 4) - Vector2.one * skin * 2;
		Vector2 center = new Vector2(bounds.center.x, bounds.min.y + colliderSize.y * 2);

		foreach(Collider2D other in Physics2D.OverlapBoxAll(center, size, 0, layer))
			if(other != collider && other.gameObject.layer != 12)
				return false;

		return true;
	}

	public void Rotation(Transform model, float direction){
		if(direction != 0)
			model.rotation = Quaternion.Euler(0, 90 * direction.Normalize(), 0);
	}

	/// <summary>
	/// Returns what the box touches on its way; `blocked` tells whether something stopped it.
	/// </summary>
	private RaycastHit2D[] Move(Vector2 direction, float distance){

		Bounds bounds = collider.bounds;
		Vector2 size = colliderSize * 2 - Vector2.one * skin * 2;
		List<RaycastHit2D> result = new List<RaycastHit2D>();
		float travel = distance;

		blocked = false;

		foreach(RaycastHit2D hit in Physics2D.BoxCastAll(bounds.center, size, 0, direction, distance + skin * 2, layer)){

			if(hit.collider == collider)
				continue;

			float gap = Gap(bounds, hit.collider.bounds, direction);

			// Something already overlapped from behind does not hold the body.
			if(gap < -.25f || gap > distance + skin)
				continue;

			result.Add(hit);

			if(hit.transform.gameObject.layer == 12 || hit.collider.isTrigger)
				continue;

			if(gap <= travel + skin * .5f){
				travel = Mathf.Clamp(gap, 0, travel);
				blocked = true;
			}
		}

		body.position += (Vector3)(direction * travel);

		return result.ToArray();
	}

	private float Gap(Bounds own, Bounds other, Vector2 direction){
		if(direction.x > 0)
			return other.min.x - own.max.x;
		if(direction.x < 0)
			return own.min.x - other.max.x;
		if(direction.y > 0)
			return other.min.y - own.max.y;
		return own.min.y - other.max.y;
	}
}
