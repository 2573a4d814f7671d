/*
 * Runs one player's dog each frame: ground probe, jump and gravity, camera-relative movement with
 * a decaying knockback, an orbit camera pulled in front of walls, firing the current weapon,
 * animation and HUD text. The two instances are looked up by the names DogA and DogB, and p1
 * decides which one is the opponent. Bullets call TakeBullet, which ends the round for both dogs
 * at 25 hits. The star pickup calls AddWeapon to set a weapon and ammo, and firing counts the ammo
 * down until the dog falls back to Pistol. After gameOver, movement stops, the camera drifts in
 * orbit and space reloads scene 0.
 */
using UnityEngine;

public class DogControl : MonoBehaviour {

	public GameObject dogObj, dogAnimObj, camObj, gunObj, bulletPrefab;
	private Vector3 camAngle = Vector3.zero;
	private float lastShotTime;
	private float yMove;
	private Vector3 lookDirection = Vector3.forward;
	private CharacterController cc;
	private int bulletsTaken;
	public TextMesh score;
	public bool win;
	private Vector3 bumpVector;
	public GameObject deathrayObj;
	/// <summary>
	/// Weapon selection is matched by exact string comparison in Update, AddWeapon and the HUD.
	/// </summary>
	private string weapon = "Pistol";
	public TextMesh weaponText;
	private int ammo;
	public bool gameOver;
	public AudioClip snd_Pistol, snd_Homing, snd_deathRain, snd_jump, snd_hit, snd_cluster, snd_pickup;

	public bool p1 = true;

	/// <summary>
	/// Input axis and key names read through Input, so the two dogs can use different controllers.
	/// </summary>
	public string horiz = "gamepadAX1";
	public string vert = "gamepadAY1";
	public string horizAim = "gamepadAX2";
	public string vertAim = "gamepadAY2";
	public string shoot = "joystick 1 button 5";
	public string jump = "joystick 1 button 4";

	void Start(){
		lookDirection = dogObj.transform.forward;
		camAngle.y = dogObj.transform.eulerAngles.y;
		cc = GetComponent<CharacterController>();
	}
	/// <summary>
	/// Counts hits and updates the score text. At 25 hits it sets this dog's gameOver and sets
	/// gameOver and win on the opponent.
	/// </summary>
	public void TakeBullet( Vector3 shockDirection ){
		bulletsTaken++;
		score.text = bulletsTaken.ToString()+"/25";
		PlaySound("hit");
		if (bulletsTaken >= 25){
			gameOver = true;
			if (p1){
				GameObject.Find("DogB").GetComponent<DogControl>().gameOver = true;
				GameObject.Find("DogB").GetComponent<DogControl>().win = true;
			}
			if (!p1){
				GameObject.Find("DogA").GetComponent<DogControl>().gameOver = true;
				GameObject.Find("DogA").GetComponent<DogControl>().win = true;
			}
		}
		// Each hit adds a push of length 5 along the bullet's direction, which Update then decays.
		bumpVector += shockDirection.normalized*5;
	}

	void Update () {
		if (!gameOver){
			bool grounded = false;
			
			// Probes 0.1 downward to test for ground, then undoes the probe if nothing was
			// touched.
			cc.Move(-Vector3.up*0.1f);
			if (cc.isGrounded){
				grounded = true;
			}
			if (!grounded){
				cc.Move(Vector3.up*0.1f);
			}
			
			if (grounded){
				yMove = 0;
				if (Input.GetKeyDown(jump)){
					// Jump speed of 30, with gravity of 80 per second squared, gives a rise of
					// about 0.375 seconds.
					yMove = 30;
					PlaySound("jump");
				}
			} else {
				yMove -= 80*Time.deltaTime;
			}
			
			Vector3 horizMove = Vector3.zero;
			horizMove += camObj.transform.right*Input.GetAxis(horiz);
			horizMove -= camObj.transform.forward*Input.GetAxis(vert);
			float thisMag = horizMove.magnitude;
			// Drops the vertical part but keeps the original length, so a tilted camera doesn't
			// slow walking.
			horizMove.y = 0;
			horizMove = horizMove.normalized*thisMag;
			
			// Decays the knockback by 5 × deltaTime per frame; at 60 fps, each frame keeps about
			// 92% of it.
			bumpVector.x = bumpVector.x - bumpVector.x*(5*Time.deltaTime);
			bumpVector.y = bumpVector.y - bumpVector.y*(5*Time.deltaTime);
			bumpVector.z = bumpVector.z - bumpVector.z*(5*Time.deltaTime);
			
			cc.Move(horizMove*Time.deltaTime*10);
			cc.Move(Vector3.up*yMove*Time.deltaTime);
			cc.Move(bumpVector*Time.deltaTime);
			
			// Facing changes only when the stick is pushed past 0.3, so an idle dog keeps its last
			// heading.
			if (horizMove.magnitude > 0.3f){
				lookDirection = horizMove;
			}
			
			Quaternion startQ = dogObj.transform.rotation;
			dogObj.transform.LookAt(dogObj.transform.position + lookDirection);
			dogObj.transform.rotation = Quaternion.Slerp(startQ, dogObj.transform.rotation, 10*Time.deltaTime);
			
			camObj.transform.position = transform.position + Vector3.up;
			
			camAngle.y += Input.GetAxis(horizAim)*Time.deltaTime*200;
			camAngle.x += Input.GetAxis(vertAim)*Time.deltaTime*200;
			
			// Pitch is clamped to the range -45 to 75 degrees.
			if (camAngle.x < -45){
				camAngle.x = -45;
			}
			
			if (camAngle.x > 75){
				camAngle.x = 75;
			}
			
			camObj.transform.eulerAngles = camAngle;
			// Places the camera 3.4 units behind the head point along its own forward axis.
			camObj.transform.Translate(0,0,-3.4f);
			Ray cra = new Ray(transform.position+Vector3.up, camObj.transform.position - (transform.position+Vector3.up));
			RaycastHit crahi = new RaycastHit();
			float dist = Vector3.Distance(camObj.transform.position, transform.position+Vector3.up);
			int layerMask = 1<<0;
			// If level geometry lies between the head and the camera, moves the camera to the hit
			// point, 0.1 units forward, so it doesn't look through walls.
			if (Physics.Raycast(cra, out crahi, dist, layerMask)){
				camObj.transform.position = crahi.point + camObj.transform.forward*0.1f;
			}
			
			// The gun eases toward the camera's rotation, so shots follow the aim with a slight
			// lag.
			gunObj.transform.rotation = Quaternion.Slerp(	gunObj.transform.rotation, camObj.transform.rotation, 10*Time.deltaTime);
			
			if (Input.GetKey(shoot)){
				if (weapon == "Pistol"){
					if (Time.time > lastShotTime + 0.11f){
						lastShotTime = Time.time;
						GameObject bullet = Instantiate(bulletPrefab) as GameObject;
						bullet.transform.position = gunObj.transform.position;
						bullet.GetComponent<BulletScript>().shootDirection = gunObj.transform.forward;
						PlaySound("pistol");
					}
				}
				if (weapon == "Machine Gun"){
					if (Time.time > lastShotTime + 0.01f){
						lastShotTime = Time.time;
						GameObject bullet = Instantiate(bulletPrefab) as GameObject;
						bullet.transform.position = gunObj.transform.position;
						Quaternion curRot = gunObj.transform.rotation;
						// Jitters the gun by up to 2 degrees per axis to read a spread direction,
						// then restores its rotation.
						gunObj.transform.Rotate(Random.Range(-2.0f,2.0f),Random.Range(-2.0f,2.0f),Random.Range(-2.0f,2.0f));
						bullet.GetComponent<BulletScript>().shootDirection = gunObj.transform.forward *1.5f;
						gunObj.transform.rotation = curRot;
						PlaySound("pistol");
						ammo--;
						if (ammo <= 0){
							weapon = "Pistol";
						}
					}
				}
				if (weapon == "Death Rain"){
					if (Time.time > lastShotTime + 0.01f){
						lastShotTime = Time.time;
						// The aim ray hits level geometry (layer 0) and the opponent's layer: 9
						// for p1, 8 otherwise.
						layerMask = (1<<9) | (1<<0);
						if (!p1){
							layerMask = (1<<8) | (1<<0);
						}
						Ray ra = new Ray(gunObj.transform.position, gunObj.transform.forward);
						RaycastHit rahi = new RaycastHit();
						if (Physics.Raycast(ra, out rahi, 999, layerMask)){
							// Drops 10 bullets from 20 units above the aim point, within a 10 by
							// 10 area, and spends 10 ammo per volley; 1000 ammo gives 100 volleys.
							// Ammo is spent only when the ray hits.
							for (int i = 0; i < 10; i++){
								GameObject bullet = Instantiate(bulletPrefab) as GameObject;
								bullet.transform.position = rahi.point + Vector3.up*20 +Vector3.right*Random.Range(-5.0f,5.0f)+Vector3.forward*Random.Range(-5.0f,5.0f);
								bullet.GetComponent<BulletScript>().shootDirection = Vector3.up*-0.5f;
								ammo--;
							}
						}
						if (ammo <= 0){
							weapon = "Pistol";
						}
					}
				}
				if (weapon == "Cluster Gun"){
					if (Time.time > lastShotTime + 0.6f){
						lastShotTime = Time.time;
						GameObject bullet = Instantiate(bulletPrefab) as GameObject;
						bullet.transform.position = gunObj.transform.position;
						bullet.GetComponent<BulletScript>().shootDirection = gunObj.transform.forward*2;
						bullet.GetComponent<BulletScript>().clusterBullet = true;
						// The cluster bullet plays its burst sound through ownerDog.
						bullet.GetComponent<BulletScript>().ownerDog = this;
						PlaySound("pistol");
						ammo--;
						if (ammo <= 0){
							weapon = "Pistol";
						}
					}
				}
				if (weapon == "Homing"){
					if (Time.time > lastShotTime + 0.11f){
						lastShotTime = Time.time;
						GameObject bullet = Instantiate(bulletPrefab) as GameObject;
						bullet.transform.position = gunObj.transform.position;
						bullet.GetComponent<BulletScript>().shootDirection = gunObj.transform.forward;
						if (p1){
							bullet.GetComponent<BulletScript>().homing = GameObject.Find("DogB");
						}
						if (!p1){
							bullet.GetComponent<BulletScript>().homing = GameObject.Find("DogA");
						}
						PlaySound("homing");
						ammo--;
						if (ammo <= 0){
							weapon = "Pistol";
						}
					}
				}
			} else {
				// Releasing fire resets the cooldown, so the next press shoots at once.
				lastShotTime = 0;
			}
			if (grounded){
				if (horizMove.magnitude > 0.03f){
					dogAnimObj.animation.Play("run");
				} else {
					dogAnimObj.animation.Play("idle");					
				}
			} else {
				if (yMove > 0.0f){
					dogAnimObj.animation.Play("rise");
				} else {
					dogAnimObj.animation.Play("fall");
				}
			}
			string UItext = weapon;
			if (weapon != "Pistol"){
				UItext += ": "+ammo.ToString();
			}
			
			weaponText.text = UItext;
			
			// Shows the death ray marker and keeps it at the aim point, using the same layer
			// choice as firing.
			if (weapon == "Death Rain"){
				if (Input.GetKeyDown(shoot)){
					PlaySound("rain");
				}
				foreach (Transform t in deathrayObj.transform){
					t.renderer.enabled = true;
				}
				layerMask = (1<<9) | (1<<0);
				if (!p1){
					layerMask = (1<<8) | (1<<0);
				}
				Ray ra = new Ray(gunObj.transform.position, gunObj.transform.forward);
				RaycastHit rahi = new RaycastHit();
				if (Physics.Raycast(ra, out rahi, 999, layerMask)){
					deathrayObj.transform.position = rahi.point;
				}
			} else {
				foreach (Transform t in deathrayObj.transform){
					t.renderer.enabled = false;
				}
			}
		} else {
			// Freezes the idle and run animations once the round ends.
			dogAnimObj.animation["idle"].speed = 0;
			dogAnimObj.animation["run"].speed = 0;
			if (win){
				weaponText.text = "WIN!\n\npress space to restart";
			} else {
				weaponText.text = "LOSE!\n\npress space to restart";
			}
			weaponText.characterSize = 0.17f;
			if (Input.GetKeyDown("space")){
				Application.LoadLevel(0);
			}
			camObj.transform.position = transform.position + Vector3.up;
			
			// The extra 0.4 gives a steady orbit of 80 degrees per second.
			camAngle.y += (Input.GetAxis(horizAim)+0.4f)*Time.deltaTime*200;
			camAngle.x += Input.GetAxis(vertAim)*Time.deltaTime*200;
			
			if (camAngle.x < -45){
				camAngle.x = -45;
			}
			
			if (camAngle.x > 75){
				camAngle.x = 75;
			}
			
			camObj.transform.eulerAngles = camAngle;
			camObj.transform.Translate(0,0,-3.4f);
			Ray cra = new Ray(transform.position+Vector3.up, camObj.transform.position - (transform.position+Vector3.up));
			RaycastHit crahi = new RaycastHit();
			float dist = Vector3.Distance(camObj.transform.position, transform.position+Vector3.up);
			int layerMask = 1<<0;
			if (Physics.Raycast(cra, out crahi, dist, layerMask)){
				camObj.transform.position = crahi.point + camObj.transform.forward*0.1f;
			}
		}
		if (Input.GetKeyDown("escape")){
			Application.Quit();
		}
	}

	public void AddWeapon(){
		// Random.Range with integers excludes 50, so the odds are: 0–19 Machine Gun 40%, 20–29
		// Homing 20%, 30–39 Cluster Gun 20%, 40–49 Death Rain 20%.
		int ran = Random.Range(0, 50);
		if (ran < 20){
			weapon = "Machine Gun";
			ammo = 200;
		} else if (ran < 30){
			weapon = "Homing";
			ammo = 20;
		} else if (ran < 40){
			weapon = "Cluster Gun";
			ammo = 10;
		} else {
			weapon = "Death Rain";
			ammo = 1000;
		}
	}

	/// <summary>
	/// Maps a sound name to its clip; an unknown name plays nothing.
	/// </summary>
	public void PlaySound(string soundName){
		if (soundName == "jump") {
			audio.PlayOneShot(snd_jump);
		}
		if (soundName == "pistol") {
			audio.PlayOneShot(snd_Pistol);
		}
		if (soundName == "homing") {
			audio.PlayOneShot(snd_Homing);
		}
		if (soundName == "rain") {
			audio.PlayOneShot(snd_deathRain);
		}
		if (soundName == "hit") {
			audio.PlayOneShot(snd_hit);
		}
		if (soundName == "cluster") {
			audio.PlayOneShot(snd_cluster);
		}
		if (soundName == "pickup") {
			audio.PlayOneShot(snd_pickup);
		}
	}
}
