/*
 * Drives a patrolling yeti enemy. A NiceUpdate tick every 0.2 s picks walk, run or attack from
 * physics probes, sets the rigidbody velocity and flips direction at ledges and walls, while
 * Update turns the body to face that direction. The yeti dies either from a trigger tagged ass or
 * from the character landing on it. Both deaths switch it to a ragdoll and advance mission 7, and
 * the landing also spawns mushrooms. Unless mission 21 is active, the ragdoll is faded and handed
 * back to PlatformPool, and OnEnable restores the living state for reuse.
 */
using UnityEngine;
using System.Collections;

public class PlatformYeti : PlatformEnemy {
	#region Fields
	public Vector3 direction = Vector3.right;

	public float walkSpeed;
	public float runSpeed;

	private bool alarmed;
	private bool isRunning;

	public bool attacking;
	private bool isWalking = true;

	private bool charDead;

	private GameObject yetiBody;

	private PlatformCharacter character;
	private int charLayer;
	private int ignoreDirectionLayer;

	private GameManager gm;

	public int mushroomCount;
	public GameObject mushroom;

	private GameObject deathSound;
	private GameObject seeSound;
	private GameObject attackSound;

	private bool isStarted;

	private PlatformPool pool;
	#endregion

	#region Methods
	// Use this for initialization
	void Start () {
		// gm must be set before SetRagdoll below, because SetRagdoll reads a mission index from
		// it.
		gm = GameObject.Find("GameManager").GetComponent<GameManager>();
		character = GameObject.Find("Char(Clone)").GetComponent<PlatformCharacter>();
		yetiBody = transform.FindChild("Yeti_body").gameObject;

		yetiBody.animation["yeti_walk"].speed = 0.7f;
		yetiBody.animation["yeti_tokat"].speed = 1.5f;
		// charLayer hits only layer 12. ignoreDirectionLayer hits every layer except 2, 12, 13 and
		// 15, so objects on those layers never turn the yeti around.
		charLayer = 1 << 12;
		ignoreDirectionLayer = ~((1 << 2) | (1 << 12) | (1 << 13) | (1 << 15));
		
		SetRagdoll(false, Vector3.zero);
		
		InvokeRepeating("NiceUpdate", 0, 0.2f);
		
		attackSound = transform.Find ("attackSound").gameObject;
		deathSound = transform.Find("deathSound").gameObject;
		seeSound = transform.Find("seeSound").gameObject;

		pool = GameObject.Find ("PlatformPool").GetComponent<PlatformPool> ();

		isStarted = true;
	}
	
	void OnEnable () {
		// Skipped on the first enable, which precedes Start. On later enables it undoes
		// RemoveRagdoll's drag and fade and restarts the tick that OnDisable cancelled.
		if (isStarted) {
			direction = Vector3.right;
			attacking = false;
			isWalking = true;
			charDead = false;
			isDead = false;

			Rigidbody[] rigids = transform.FindChild ("Yeti_body").GetComponentsInChildren<Rigidbody>();
			foreach (Rigidbody r in rigids) {
				r.drag = 0;
			}
			
			transform.FindChild ("Yeti_body/Plane10").renderer.material.color = Color.white;
				
			SetRagdoll (false, Vector3.zero);		

			InvokeRepeating ("NiceUpdate", 0, 0.2f);
		}
	}

	void OnDisable () {
		CancelInvoke ("NiceUpdate");
	}
	
	void NiceUpdate () {

		// Running takes priority over walking. Neither branch sets velocity while the attack or
		// alarm clip plays, so the zero velocity from charNear holds during those clips.
		if (isDead) {
			return;
		}
		
		//Play walking and running animations here
		if (isRunning && !yetiBody.animation.IsPlaying ("yeti_attack") && !yetiBody.animation.IsPlaying ("yeti_alarm")) {
			
			if (!yetiBody.animation.IsPlaying ("yeti_run")) {
				yetiBody.animation.CrossFade ("yeti_run");
			}
			
			rigidbody.velocity = direction * runSpeed;
			
		} else if (isWalking && !yetiBody.animation.IsPlaying ("yeti_attack") && !yetiBody.animation.IsPlaying ("yeti_alarm")) {
			
			if (!yetiBody.animation.IsPlaying ("yeti_walk")) {
				yetiBody.animation.CrossFadeQueued ("yeti_walk", 0, QueueMode.CompleteOthers);
			}
			
			rigidbody.velocity = direction * walkSpeed;
		}



		obstacleCast ();

		// Gravity acts only when no collider lies within 1.25 units below the pivot.
		if (isGrounded ()) {
			rigidbody.useGravity = false;
		} else {
			rigidbody.useGravity = true;
		}
	}
	
	void Update () {
		// Each frame the body moves 5 × deltaTime of the remaining angle toward the new facing, so
		// a direction flip turns it over several frames instead of snapping.
		yetiBody.transform.rotation = Quaternion.Lerp (yetiBody.transform.rotation, Quaternion.LookRotation (direction), 5 * Time.deltaTime);
	}
	
	/// <summary>
	/// Probes are checked nearest first. A ray reaching 1.5 units ahead starts the attack, and a
	/// sphere of radius 5 centred 3 units ahead starts the chase; anything else returns to walking.
	/// After CharDied neither character probe counts.
	/// </summary>
	void obstacleCast () {
		
		//This is to check if the character is near so attack for real
		if (Physics.Raycast (transform.position, direction, 1.5f, charLayer) && !charDead) {
			
			charNear ();
			
			//This is to check if the character is seen so start running before attacking
		} else if (Physics.CheckSphere (transform.position + direction * 3, 5, charLayer) && !charDead) {
			
			charSeen ();
			
			//This is to check if char is still seen but out of sphere, so return back to walk
		} else {
			charDisappeared ();
		}
		
		//The line for direction change
		Debug.DrawLine (transform.position + Vector3.up * 0.5f, transform.position + Vector3.up * 0.5f + (Vector3.down + direction) * 1.4f, Color.red);
		//The line for obstacle on the path
		Debug.DrawLine (transform.position + Vector3.up * 0.5f, transform.position + Vector3.up * 0.5f + direction * 1, Color.green);
		
		//This one casts three rays (one from down to front, one from front of enemy to down infront, one for direction change). If nothing on ray one, or obstacle is found on other rays, change the direction
		if (!Physics.Raycast (transform.position + Vector3.up * 0.5f, Vector3.down + direction, 3, ignoreDirectionLayer) || Physics.Raycast (transform.position + Vector3.up * 0.5f, direction, 1, ignoreDirectionLayer) || Physics.Raycast (transform.position + Vector3.up * 0.5f, direction + Vector3.down, 1.75f, ignoreDirectionLayer)) {
			
			// The first and third rays point the same way, so the yeti keeps its direction only
			// when that ray hits between 1.75 and 3 units away and nothing lies within 1 unit
			// straight ahead.
			direction *= -1;
		}
	}
	
	void OnDrawGizmosSelected () {	
		
	}
	
	void charNear () {
		
		if (!character.isDead) {
			
			alarmed = false;
			
			isRunning = false;
			isWalking = false;
			
			attacking = true;
			
			rigidbody.velocity = Vector3.zero;
			
			yetiBody.animation.CrossFade ("yeti_tokat");
			
			// Once the clip has advanced past time 0, later charNear ticks do not queue the sound
			// again.
			if(yetiBody.animation["yeti_tokat"].enabled && yetiBody.animation["yeti_tokat"].time == 0){
				//if this animation just started to play and the sound didn't started to play
				attackSound.audio.PlayDelayed(0.1f);
			}
		}
	}
	
	void charSeen () {
		
		if (!alarmed) {
			
			// Mathf.Sign returns 1 for 0, so a character directly above sends the yeti right. The
			// alarmed flag limits the turn and the sound to once per sighting, until
			// charDisappeared clears it.
			direction.x = Mathf.Sign (character.transform.position.x - transform.position.x);
			
			alarmed = true;
			isWalking = false;
			attacking = false;
			isRunning = true;
			
			seeSound.audio.Play();
		}
	}
	
	public void CharDied () {
		charDead = true;
	}
	
	void charDisappeared () {
		
		yetiBody.animation.CrossFade ("yeti_walk");
		
		alarmed = false;
		isRunning = false;
		attacking = false;
		isWalking = true;
	}
	
	public bool isGrounded () {
		
		Debug.DrawRay (transform.position, Vector3.up * 1.15f, Color.red);
		return Physics.Raycast (transform.position, -Vector3.up, 1.25f);
	}
	
	
	/// <summary>
	/// Switches between the animated body and loose physics bones. Colliders tagged platformYeti
	/// stay on, and come back on after RemoveRagdoll turned them off.
	/// </summary>
	public void SetRagdoll (bool active, Vector3 force) {
		yetiBody.animation.enabled = !active;
		rigidbody.isKinematic = active;
		transform.FindChild ("Yeti_Physic").collider.enabled = !active;

		Collider[] cols = transform.FindChild ("Yeti_body").GetComponentsInChildren<Collider>();
		foreach (Collider c in cols) {
			if (c.gameObject.tag != "platformYeti") {
				c.enabled = active;
			} else {
				c.enabled = true;
			}
		}
		Rigidbody[] rigids = transform.FindChild ("Yeti_body").GetComponentsInChildren<Rigidbody>();
		foreach (Rigidbody r in rigids) {
			r.isKinematic = !active;
			r.constraints = RigidbodyConstraints.FreezePositionZ;
		}

		if (active) {
			transform.FindChild ("Yeti_body/Bip02").rigidbody.AddForce (force, ForceMode.Impulse);
		}

		// With mission 21 active, the ragdoll is left lying and this method never despawns it.
		int index = gm.FindMissionIndex (21);
		if (active && index == -1) {
			StartCoroutine (RemoveRagdoll ());
		}
	}

	/// <summary>
	/// Timeline after death: at 3 s the bones get drag 35 and every body collider, tagged ones
	/// included, turns off. At 4 s Plane10 starts fading to transparent over 1 s, and at 5.5 s the
	/// yeti goes back to the pool.
	/// </summary>
	IEnumerator RemoveRagdoll(){
		yield return new WaitForSeconds(3);
		Rigidbody[] rigids = transform.FindChild ("Yeti_body").GetComponentsInChildren<Rigidbody>();
		foreach (Rigidbody r in rigids) {
			r.drag = 35;
		}
		Collider[] cols = transform.FindChild ("Yeti_body").GetComponentsInChildren<Collider>();
		foreach (Collider c in cols) {
			c.enabled = false;
		}
		yield return new WaitForSeconds(1);
		TweenColor.Begin(transform.Find("Yeti_body/Plane10").gameObject,1,new Color(1,1,1,0));
		yield return new WaitForSeconds(1.5f);
		pool.DeSpawnYeti (gameObject);
	}
	
	void die (GameObject go) {

		if (!isDead) {
			go.GetComponent<PlatformAss> ().EnemyDown (gameObject);

			isDead = true;
			
			// Negating the unit vector toward the killer and scaling it by 50 gives an impulse of
			// 50 that pushes the yeti away from the killer.
			Vector3 force = (go.transform.position - transform.position).normalized;
			
			SetRagdoll (true, force * -50);

			int index = gm.FindMissionIndex (7);		//Kill an enemy
			if (index != -1) {
				ActiveMission am	= gm.GetActiveMission (index);
				int temp			= gm.ChangeTemp (index, 1);
				if (temp >= am.number) {
					gm.CompleteMission (7);
				}
			}
		}
	}
	
	void OnTriggerEnter (Collider col) {
		if (col.gameObject.tag == "ass") {
			die (col.transform.root.gameObject);
		}
	}
	
	void OnCollisionEnter(Collision collision){
		// A contact kills only when the relative velocity's y is below -5. Several contacts in one
		// collision cannot kill twice, because dieFromChar checks isDead.
		foreach (ContactPoint contact in collision.contacts) {
			if(contact.otherCollider.gameObject.tag == "char"){
				if(collision.relativeVelocity.y < -5){
					dieFromChar(contact.otherCollider.gameObject);
				}
			}
		}
	}
	
	void dieFromChar (GameObject go) {
		if (!isDead) {
			deathSound.audio.Play ();
			
			isDead = true;
			attacking = false;
			
			character.JumpFromEnemy();
			
			StartCoroutine(InstantiateMushroom());

			SetRagdoll (true, Vector3.zero);

			int index = gm.FindMissionIndex (7);		//Kill an enemy
			if (index != -1) {
				ActiveMission am	= gm.GetActiveMission (index);
				int temp			= gm.ChangeTemp (index, 1);
				if (temp >= am.number) {
					gm.CompleteMission (7);
				}
			}
		}
	}
	
	IEnumerator InstantiateMushroom () {
		if(isDead) {
			GameObject[] coins = new GameObject[mushroomCount];
			for(int i = 0; i < mushroomCount; i++) {
				coins[i] = pool.SpawnMushroom (true, true, true);
				coins[i].transform.position = transform.position;
				// Integer Random.Range(-4,4) gives -4 to 3, so each mushroom starts at the yeti's
				// position with a sideways push of up to 4 and an upward push of 5.
				coins[i].rigidbody.AddForce(new Vector3(Random.Range(-4, 4), 5.0f, 0.0f));
			}
			
			yield return new WaitForSeconds(0.3f);
		}
	}
	#endregion
}
