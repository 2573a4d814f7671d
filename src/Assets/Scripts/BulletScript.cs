/*
 * Moves a projectile each frame along shootDirection, with gravity unless a homing target is set,
 * and casts a ray over the distance it just covered to find hits. A hit on layer 0 stops it at the
 * surface and can burst it into 100 copies. A hit on attackLayer sticks it to the collider and
 * calls TakeBullet on a dog. Bullets that never hit a dog are destroyed five seconds after Start.
 */
using UnityEngine;

public class BulletScript : MonoBehaviour {

	public Vector3 shootDirection;
	private float life;
	private bool dead;
	private bool hitDog;
	public TrailRenderer trail;
	public bool clusterBullet;
	public GameObject selfPrefab;
	public GameObject homing;
	public DogControl ownerDog;
	public int attackLayer = 8;

	void Start () {
		// Adds an upward bias before the first aim, so every bullet starts slightly raised.
		shootDirection.y += 0.4f;
		transform.LookAt(transform.position+shootDirection);
		life = Time.time + 5;
	}

	void Update () {
		if (!dead){
			Vector3 prevPosition = transform.position;
			// The speed is 50 units per second per unit of direction length, so the Machine Gun's
			// 1.5 multiplier gives 75 units per second.
			transform.position = transform.position + shootDirection*Time.deltaTime*50;
			if (homing == null){
				shootDirection.y = shootDirection.y - 1*Time.deltaTime;
			}
			transform.LookAt(transform.position+shootDirection);
			
			if (homing != null){
				Quaternion startQ = transform.rotation;
				transform.LookAt( homing.transform.position );
				// Turns only a fraction (4 × deltaTime) of the way toward the target each frame,
				// and keeps the original speed.
				transform.rotation = Quaternion.Slerp(startQ, transform.rotation, 4*Time.deltaTime);
				shootDirection = transform.forward*shootDirection.magnitude;
			}

			// Casting over the segment travelled this frame keeps fast bullets from skipping thin
			// colliders between frames.
			Ray ra = new Ray(prevPosition, transform.position - prevPosition);
			RaycastHit rahi = new RaycastHit();
			float dist = Vector3.Distance(prevPosition, transform.position);
			int layerMask = 1<<0;
			if (Physics.Raycast(ra, out rahi, dist, layerMask)){
				dead = true;
				// Backs off 0.05 along the surface normal so the bullet rests just outside the
				// surface.
				this.transform.position = rahi.point + rahi.normal*0.05f;
				if (clusterBullet){
					ClusterFuck();
				}
			} else {
				layerMask = 1<<attackLayer;
				if (Physics.Raycast(ra, out rahi, dist, layerMask)){
					this.transform.position = rahi.point;
					// Parenting makes the stuck bullet follow whatever it hit.
					transform.parent = rahi.collider.transform;
					dead = true;
					hitDog = true;
					life = Time.time + 4;
					trail.time = 0.1f;
					trail.startWidth = 0.03f;
					// attackLayer 8 means DogA is hit; any other layer means DogB.
					if (attackLayer == 8){
						GameObject.Find("DogA").GetComponent<DogControl>().TakeBullet(shootDirection);
					} else {
						GameObject.Find("DogB").GetComponent<DogControl>().TakeBullet(shootDirection);
					}
				}
			}
		}
		if (Time.time > life && !hitDog){
			Destroy(gameObject);
		}
	}

	void ClusterFuck(){
		ownerDog.PlaySound("cluster");
		clusterBullet = false;
		for (int i = 0; i < 100; i++){
			GameObject bullet = Instantiate(selfPrefab) as GameObject;
			bullet.transform.position = transform.position;
			// The y range of -0.4 to 0.2, plus the 0.4 that Start adds, gives fragments an upward
			// component between 0 and 0.6.
			bullet.GetComponent<BulletScript>().shootDirection = new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(-0.4f, 0.2f), Random.Range(-0.5f, 0.5f));
			bullet.GetComponent<BulletScript>().clusterBullet = false;
		}
	}
}
