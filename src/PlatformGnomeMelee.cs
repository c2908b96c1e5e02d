/*
 * Runs a melee enemy that patrols, attacks the character when it is close, and dies into a
 * ragdoll. A repeating 0.2 s tick, NiceUpdate, sets walking velocity and calls obstacleCast, which
 * chooses attack or walk and turns the enemy back at ledges and walls; Update only eases the
 * body's facing toward direction. Death comes from an "ass" trigger or from a "char" contact
 * landing from above. Both paths set isDead, call SetRagdoll(true) and count toward mission 4.
 * RemoveRagdoll fades the body and hands it back to the pool, and OnEnable resets the reused
 * object.
 */
using UnityEngine;
using System.Collections;

public class PlatformGnomeMelee :PlatformEnemy
{


	/// <summary>
	/// When true, NiceUpdate never sets walking velocity or the walk animation, and charDisappeared
	/// never queues the walk; the attack and turn-around checks still run.
	/// </summary>
	public bool isTut;
	public float walkSpeed ;
	public bool attacking ;
	/// <summary>
	/// Set by CharDied and cleared only in OnEnable; while true, NiceUpdate and Update do nothing.
	/// </summary>
	private bool charDead;
	private GameObject gnomeBody;
	private PlatformCharacter character;
	private int charLayer;
	private int ignoreDirectionLayer;

	public int mushroomCount;
	public GameObject mushroom;

	public AudioClip attackSound ;
	public AudioClip dieSound ;

	
	
	public Vector3 direction = Vector3.right; 
	private bool isWalking = true;
	/// <summary>
	/// Unity calls OnEnable before Start on first activation, so this flag keeps the reset in
	/// OnEnable from running before gm, gnomeBody and pool are looked up.
	/// </summary>
	private bool isStarted;
	private PlatformPool pool;
	private GameManager gm;
	void Start () {
		gm = GameObject.Find("GameManager").GetComponent<GameManager>();
		character = GameObject.Find("Char(Clone)").GetComponent<PlatformCharacter>();
		gnomeBody = transform.FindChild("gnome_body").gameObject;
		gnomeBody.animation["gnome_melee_walk"].speed = 0.8f;
		gnomeBody.animation["gnome_melee_attack"].speed = 2f;
		// Mask with only bit 12 set, so the capsule check reacts to layer 12 alone.
		charLayer = 1 << 12;
		// Every layer except 2, 12, 13 and 15, so the turn-around rays ignore colliders on those
		// layers.
		ignoreDirectionLayer = ~((1 << 2) | (1 << 12) | (1 << 13) | (1 << 15));
		// SetRagdoll calls gm.FindMissionIndex, so gm must be assigned before this line.
		SetRagdoll(false,Vector3.zero);
		InvokeRepeating ("NiceUpdate", 0.0f, 0.2f);
		pool = GameObject.Find("PlatformPool").GetComponent<PlatformPool>();
		isStarted = true;
	}
	void OnEnable()
	{
		if(isStarted)
		{
			direction = Vector3.right; 
			attacking = false;
			isWalking = true;
			charDead = false;
			isDead = false;
			// Undoes the drag of 35 that RemoveRagdoll sets before despawning.
			Rigidbody[] rigids = transform.FindChild("gnome_body").GetComponentsInChildren<Rigidbody>();
			foreach (Rigidbody r in rigids) {
				r.drag = 0;
			}
			// Restores full alpha after the TweenColor fade to transparent in RemoveRagdoll.
			transform.Find("gnome_body/Plane05").gameObject.renderer.material.color = Color.white;
			SetRagdoll(false,Vector3.zero);
			InvokeRepeating ("NiceUpdate", 0.0f, 0.2f);
		}
	}
	void OnDisable()
	{
		CancelInvoke ("NiceUpdate");
	}
	void NiceUpdate () {
		if(!isDead && !charDead){
			if(!isTut && isWalking && !gnomeBody.animation.IsPlaying("gnome_melee_attack") && !gnomeBody.animation.IsPlaying("gnome_mele_jump"))
			{
				if(!gnomeBody.animation.IsPlaying("gnome_melee_walk"))
					gnomeBody.animation.CrossFadeQueued("gnome_melee_walk", Time.deltaTime, QueueMode.PlayNow);
				// Velocity is overwritten on every tick, so a push from outside lasts at most 0.2
				// s.
				rigidbody.velocity = direction*walkSpeed; 
			}
			obstacleCast();
			// Gravity applies only while the 0.7-unit downward ray in isGrounded finds nothing.
			if(isGrounded())
			{
				rigidbody.useGravity = false;
			}
			else
			{
				rigidbody.useGravity = true;
			}
		}
	}
	void Update()
	{
		if(!isDead && !charDead)
		{
			// A factor of 5*deltaTime closes about 8% of the remaining angle per frame at 60 fps.
			gnomeBody.transform.rotation = Quaternion.Lerp(gnomeBody.transform.rotation,Quaternion.LookRotation(direction),5*Time.deltaTime);
		}
	}
	private void obstacleCast(){
		// Vertical capsule of radius 1 from the feet to 5.5 units up; the character is near when a
		// layer-12 collider overlaps it.
		if(Physics.CheckCapsule(transform.position,transform.position+Vector3.up*5.5f,1,charLayer) && !charDead)
		{
			charNear();
		}
		else if(!charDead)
		{
			charDisappeared();
		}
		
		Debug.DrawLine(transform.position+Vector3.up*0.5f,transform.position+Vector3.up*0.5f+(Vector3.down+direction)*3.75f,Color.red);
		Debug.DrawLine(transform.position+Vector3.up*0.5f,transform.position+Vector3.up*0.5f+direction,Color.green);
		
		// Turns back if no ground lies within 2 units diagonally down and forward, which is a
		// ledge, or if something lies within 1 unit straight ahead or diagonally down.
		if(!Physics.Raycast(transform.position+Vector3.up*0.5f,Vector3.down+direction,2,ignoreDirectionLayer) || 
		               Physics.Raycast(transform.position+Vector3.up*0.5f,direction,1,ignoreDirectionLayer) ||
		               Physics.Raycast(transform.position+Vector3.up*0.5f,direction+Vector3.down,1,ignoreDirectionLayer))
		{
			direction*=-1;
		}
	}
	

	void charNear()
	{
		if(!character.isDead)
		{
			rigidbody.velocity = Vector3.zero;
			// Mathf.Sign returns 1 for zero, so with equal x the enemy faces right.
			direction.x = Mathf.Sign(character.transform.position.x-transform.position.x);
			isWalking = false;
			attacking = true;
			gnomeBody.animation.CrossFade("gnome_melee_attack");
			if(!audio.isPlaying)
				StartCoroutine(PlayAttackSound());
		}
		else
		{
			CharDied();
		}
	}
	IEnumerator PlayAttackSound()
	{
		// Loops while the attack lasts and the source is idle, scheduling the clip 0.3 s later and
		// rechecking every 2 s.
		while(attacking && !audio.isPlaying)
		{
			audio.loop = false;
			audio.clip = attackSound;
			audio.PlayDelayed(0.3f);
			yield return new WaitForSeconds(2f);
		}
	}
	public void CharDied()
	{
		charDead = true;
		attacking = false;
		gnomeBody.animation.CrossFadeQueued("gnome_mele_jump", Time.deltaTime, QueueMode.PlayNow);
	}
	void charDisappeared()
	{
		if(!isTut && !isWalking)
			gnomeBody.animation.CrossFadeQueued("gnome_melee_walk", Time.deltaTime, QueueMode.PlayNow);
		attacking = false;
		isWalking = true;
		// Cuts off an attack sound that is still playing.
		audio.Stop();
	}
	public bool isGrounded () {
		return Physics.Raycast(transform.position, -Vector3.up, 0.7f);
	}
	/// <summary>
	/// true gives ragdoll physics: animation off, root body kinematic, Capsule collider off, child
	/// bodies dynamic with rotation frozen. Child colliders tagged "platformGnome" do the opposite
	/// of the others.
	/// </summary>
	public void SetRagdoll(bool active,Vector3 force){
		gnomeBody.animation.enabled = !active;
		rigidbody.isKinematic = active;
		transform.FindChild("Capsule").collider.enabled = !active;
		Collider[] cols = transform.FindChild("gnome_body").GetComponentsInChildren<Collider>();
		foreach (Collider item in cols) {
			if(item.gameObject.tag == "platformGnome"){
				item.enabled = !active;
			}else{
				item.enabled = active;
			}
		}
		Rigidbody[] rigids = transform.FindChild("gnome_body").GetComponentsInChildren<Rigidbody>();
		foreach (Rigidbody item in rigids) {
			item.isKinematic = !active;
			item.constraints = RigidbodyConstraints.FreezeRotation;
		}
		if(active)
			transform.FindChild("gnome_body/Root_Gizmo/Circle04/Circle01/gnome_root").rigidbody.AddForce(force,ForceMode.VelocityChange);

		// While mission 21 is active the ragdoll stays in the scene; PlatformHell deactivates
		// bodies whose gnome_root enters its trigger.
		int index = gm.FindMissionIndex(21);
		if(active && index == -1){
			StartCoroutine(RemoveRagdoll());
		}
	}

	/// <summary>
	/// Timeline: 3 s, drag 35 to settle the limbs; 0.2 s, all child colliders off; 1 s, 1-second
	/// fade to alpha 0; 1.5 s, despawn, 5.7 s in all. The pool method is picked by object name,
	/// with the worker pool as fallback.
	/// </summary>
	IEnumerator RemoveRagdoll()
	{
		yield return new WaitForSeconds(3);
		Rigidbody[] rigids = transform.FindChild("gnome_body").GetComponentsInChildren<Rigidbody>();
		foreach (Rigidbody r in rigids) {
			r.drag = 35;
		}
		yield return new WaitForSeconds(0.2f);
		Collider[] cols = transform.FindChild("gnome_body").GetComponentsInChildren<Collider>();
		foreach (Collider c in cols) {
			c.enabled = false;
		}
		yield return new WaitForSeconds(1);
		TweenColor.Begin(transform.Find("gnome_body/Plane05").gameObject,1,new Color(1,1,1,0));
		yield return new WaitForSeconds(1.5f);
		if(gameObject.name == "GnomeMelee(Clone)")
			pool.DeSpawnGnomeMeelee(gameObject);
		else if(gameObject.name == "Arabian(Clone)")
			pool.DeSpawnArabian(gameObject);
		else if(gameObject.name == "MummyClone(Clone)")
			pool.DeSpawnMummy(gameObject);
		else
			pool.DeSpawnGnomeWorker(gameObject);
	}
	void OnTriggerEnter(Collider collision) {
		string itemTag = collision.gameObject.tag;
		
		if(itemTag == "ass"){
			die(collision.transform.root.gameObject);
		}
	}
	void OnCollisionEnter(Collision collision){
		
		foreach (ContactPoint contact in collision.contacts) {
			if(contact.otherCollider.gameObject.tag == "char")
			{
				// Only landing from above kills: a relative y of -6 does, -4 doesn't; the isDead
				// guard makes repeated contacts harmless.
				if(collision.relativeVelocity.y < -5f)
				{
					dieFromChar(contact.otherCollider.gameObject);
				}
			}
		}
	}
	void dieFromChar(GameObject go)
	{
		if(!isDead)
		{
			StopCoroutine("PlayAttackSound");
			audio.loop = false;
			audio.clip = dieSound;
			audio.Play();
			// isDead must be set before InstantiateMushroom starts, because that coroutine spawns
			// nothing unless isDead is true.
			isDead = true;
			attacking = false;
			character.JumpFromEnemy();
			StartCoroutine(InstantiateMushroom());
			SetRagdoll(true,Vector3.zero);
			int index = gm.FindMissionIndex(4);
			PlayBlood();
			if (index != -1) {
				ActiveMission m = gm.GetActiveMission(index);
				// ChangeTemp returns the updated count, which completes the mission once it
				// reaches m.number.
				int cur = gm.ChangeTemp(index,1);
				if(cur >= m.number)
				{
					gm.CompleteMission(4);
				}
			}
		}
	}
	IEnumerator InstantiateMushroom()
	{
		if(isDead)
		{
			GameObject[] coins = new GameObject[mushroomCount];
			// One mushroom every 0.1 s at the current position; Random.Range with ints excludes
			// the maximum, so the x push is -4 to 3.
			for(int i=0;i<mushroomCount;i++)
			{				
				coins[i] = pool.SpawnMushroom(true,true,true);				
				coins[i].transform.position = transform.position;
				coins[i].rigidbody.AddForce(new Vector3(Random.Range(-4,4),5,0));
				yield return new WaitForSeconds(0.1f);
			}
		}
	}
	void PlayBlood()
	{
	}
	/// <summary>
	/// Kill through PlatformAss: pushes the ragdoll away from the attacker at 50 units/s but spawns
	/// no mushrooms and doesn't bounce the character.
	/// </summary>
	void  die ( GameObject go  ) {
		if(!isDead)
		{
			go.GetComponent<PlatformAss>().EnemyDown(gameObject);
			isDead = true;
			Vector3 direction = (go.transform.position - transform.position).normalized;
			SetRagdoll(true,direction*-50);
			int index = gm.FindMissionIndex(4);
			if (index != -1) {
				ActiveMission m = gm.GetActiveMission(index);
				int cur = gm.ChangeTemp(index,1);
				if(cur >= m.number)
				{
					gm.CompleteMission(4);
				}
			}
		}
	}
}
