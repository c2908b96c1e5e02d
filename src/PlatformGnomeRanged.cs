/*
 * Runs a ranged enemy that patrols and throws axes at the character. A repeating 0.2 s tick walks
 * it and calls obstacleCast, which checks a sphere ahead and turns the enemy back at ledges and
 * walls. Seeing the character starts charSeen, which holds a new axe in the right hand, then
 * releases it spinning. Death by stomp or "ass" trigger ragdolls the body and counts toward
 * missions 4 and 5. RemoveRagdoll later fades it and returns it to the pool, and OnEnable resets
 * the reused object.
 */
using UnityEngine;
using System.Collections;

public class PlatformGnomeRanged : PlatformEnemy {
	public float walkSpeed ;
	public GameObject axe;
	public bool attacking ;
	private GameObject gnomeBody;
	private PlatformCharacter character;
	public Vector3 direction = Vector3.right; 
	private bool isWalking = true;
	private int charLayer;
	private int ignoreDirectionLayer;
	private GameManager gm;
	
	public int mushroomCount;
	public GameObject mushroom;

	public AudioClip throwSound;
	public AudioClip deathSound;
	/// <summary>
	/// Keeps OnEnable's reset from running on first activation, which comes before Start has found
	/// gnomeBody, gm and pool.
	/// </summary>
	private bool isStarted;
	private PlatformPool pool;
	void Start () {
		gm = GameObject.Find("GameManager").GetComponent<GameManager>();
		character = GameObject.Find("Char(Clone)").GetComponent<PlatformCharacter>();
		gnomeBody = transform.FindChild("gnome_body").gameObject;
		charLayer = 1 << 12;
		ignoreDirectionLayer = ~((1 << 2) | (1 << 12) | (1 << 13) | (1 << 15));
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
			isDead = false;
			Rigidbody[] rigids = transform.FindChild("gnome_body").GetComponentsInChildren<Rigidbody>();
			foreach (Rigidbody r in rigids) {
				r.drag = 0;
			}
			// Restores alpha after the fade in RemoveRagdoll.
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
		// Stopped only by death; a dead character is handled through the sphere check instead.
		if(isDead)
			return;
		if(isWalking && !gnomeBody.animation.IsPlaying("gnome_ranged_attack"))
		{
			if(!gnomeBody.animation.IsPlaying("gnome_ranged_walk"))
				gnomeBody.animation.CrossFadeQueued("gnome_ranged_walk", 0.0f, QueueMode.PlayNow);
			rigidbody.velocity = direction*walkSpeed; 
		}
		
		
		obstacleCast();
		
		
		
		// Gravity applies only when the 0.85-unit downward ray hits nothing.
		if(isGrounded())
		{
			rigidbody.useGravity = false;
		}
		else
		{
			rigidbody.useGravity = true;
		}
	}
	
	void Update()
	{
		
		// Has no isDead check, so the body keeps easing toward direction after death too.
		gnomeBody.transform.rotation = Quaternion.Lerp(gnomeBody.transform.rotation,Quaternion.LookRotation(direction),5*Time.deltaTime);
	}
	private void obstacleCast(){
		
		
		
		// Sphere of radius 5 centred 5 units ahead: facing right from x=0, it covers x from 0 to
		// 10.
		if(Physics.CheckSphere (transform.position + direction * 5,5,charLayer) && !character.isDead)
		{
			// Started on every tick while the character is seen; the attacking guard makes the
			// extra runs end at once.
			StartCoroutine(charSeen());
		}
		else
		{
			// Only resumes walking; attacking stays true until charSeen finishes.
			charDisappeared();
		}
		
		
		if(!Physics.Raycast(transform.position+Vector3.up*0.5f,Vector3.down+direction,2,ignoreDirectionLayer) || 
		               Physics.Raycast(transform.position+Vector3.up*0.5f,direction,1,ignoreDirectionLayer) ||
		               Physics.Raycast(transform.position+Vector3.up*0.5f,direction+Vector3.down,1,ignoreDirectionLayer))
		{
			direction*=-1;
		}
	}
	/// <summary>
	/// Holds a kinematic axe in the hand for 0.5 s, throws it at 10 units/s along direction, then
	/// waits 1 s before clearing attacking, so throws come at least 1.5 s apart.
	/// </summary>
	IEnumerator charSeen()
	{
		if(!attacking){
			attacking = true;
			direction.x = Mathf.Sign(character.transform.position.x-transform.position.x);
			
			isWalking = false;
			rigidbody.velocity = Vector3.zero;
			gnomeBody.animation.CrossFade("gnome_ranged_attack");
			Transform rightHand = this.transform.FindChild("gnome_body/Root_Gizmo/Circle04/Circle01/gnome_root/gnome_Spine_1/gnome_spine_2/gnome_upper_arm_R/gnome_lower_arm_R/gnome_hand_R");
			GameObject ax = Instantiate(axe, rightHand.position, Quaternion.Euler(0,90,-90)) as GameObject;
			ax.rigidbody.isKinematic = true;
			ax.transform.parent = rightHand;
			yield return new WaitForSeconds(0.5f);
			audio.clip = throwSound;
			audio.Play();
			// The axe may have been destroyed during the 0.5 s wait.
			if(ax != null)
			{
				ax.rigidbody.isKinematic = false;
				ax.transform.parent = null;
				ax.transform.rotation = Quaternion.Euler(0,90,-90);
				// Raised so the 500 torque about z is not capped by the default angular velocity
				// limit.
				ax.rigidbody.maxAngularVelocity = 5000;
				ax.rigidbody.AddForce(direction*10,ForceMode.VelocityChange);
				ax.rigidbody.AddTorque(new Vector3(0,0,1) * 500.0f);
			}
			yield return new WaitForSeconds(1);
			attacking = false;
		}
	}
	void charDisappeared()
	{
		
		if(!isWalking)
			gnomeBody.animation.CrossFadeQueued("gnome_ranged_walk", 0.0f, QueueMode.PlayNow);
		
		isWalking = true;
	}
	
	
	public bool isGrounded () {
		return Physics.Raycast(transform.position, -Vector3.up, 0.85f);
	}
	void OnTriggerEnter(Collider col) {
		string itemTag = col.gameObject.tag;
		
		if(itemTag == "ass"){
			die(col.transform.root.gameObject);
		}
	}
	void OnCollisionEnter(Collision collision){
		foreach (ContactPoint contact in collision.contacts) {
			if(contact.otherCollider.gameObject.tag == "char")
			{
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
			// Set first so InstantiateMushroom sees isDead and spawns.
			isDead = true;
			character.JumpFromEnemy();
			SetRagdoll(true,Vector3.zero);
			int index = gm.FindMissionIndex(4);
			audio.clip = deathSound;
			audio.Play();
			PlayBlood();
			StartCoroutine(InstantiateMushroom());
			if (index != -1) {
				ActiveMission m = gm.GetActiveMission(index);
				int cur = gm.ChangeTemp(index,1);
				if(cur >= m.number)
				{
					gm.CompleteMission(4);
				}
			}
			// Each kill also counts toward mission 5 if that mission is active.
			index = gm.FindMissionIndex(5);
			if (index != -1) {
				ActiveMission m = gm.GetActiveMission(index);
				int cur = gm.ChangeTemp(index,1);
				if(cur >= m.number)
				{
					gm.CompleteMission(5);
				}
			}
		}
	}
	IEnumerator InstantiateMushroom()
	{
		if(isDead)
		{
			GameObject[] coins = new GameObject[mushroomCount];
			// All mushrooms spawn in one frame; the 0.3 s wait comes after the loop.
			for(int i=0;i<mushroomCount;i++)
			{				
				coins[i] = pool.SpawnMushroom(true,true,true);				
				coins[i].transform.position = transform.position;
				coins[i].rigidbody.AddForce(new Vector3(Random.Range(-4,4),5,0));
			}
			yield return new WaitForSeconds(0.3f);
		}

	}
	void PlayBlood()
	{
	}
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
			index = gm.FindMissionIndex(5);
			if (index != -1) {
				ActiveMission m = gm.GetActiveMission(index);
				int cur = gm.ChangeTemp(index,1);
				if(cur >= m.number)
				{
					gm.CompleteMission(5);
				}
			}
		}
	}
	/// <summary>
	/// Unlike the melee version, every child collider follows active, with no tag exception.
	/// </summary>
	public void SetRagdoll(bool active,Vector3 force){
		gnomeBody.animation.enabled = !active;
		rigidbody.isKinematic = active;
		transform.FindChild("Capsule").collider.enabled = !active;
		Collider[] cols = transform.FindChild("gnome_body").GetComponentsInChildren<Collider>();
		foreach (Collider item in cols) {
			item.enabled = active;
		}
		Rigidbody[] rigids = transform.FindChild("gnome_body").GetComponentsInChildren<Rigidbody>();
		foreach (Rigidbody item in rigids) {
			item.isKinematic = !active;
			item.constraints = RigidbodyConstraints.FreezeRotation;
		}
		if(active)
			transform.FindChild("gnome_body/Root_Gizmo/Circle04/Circle01/gnome_root").rigidbody.AddForce(force,ForceMode.VelocityChange);
		
		int index = gm.FindMissionIndex(21);
		if(active && index == -1){
			StartCoroutine(RemoveRagdoll());
		}
	}
	/// <summary>
	/// Timeline: 2 s, drag 35 and all child colliders off together; 1 s, a 1-second fade; 1.5 s,
	/// back to the ranged pool, 4.5 s in all.
	/// </summary>
	IEnumerator RemoveRagdoll()
	{
		yield return new WaitForSeconds(2);
		Rigidbody[] rigids = transform.FindChild("gnome_body").GetComponentsInChildren<Rigidbody>();
		foreach (Rigidbody r in rigids) {
			r.drag = 35;
		}
		Collider[] cols = transform.FindChild("gnome_body").GetComponentsInChildren<Collider>();
		foreach (Collider c in cols) {
			c.enabled = false;
		}
		yield return new WaitForSeconds(1);
		TweenColor.Begin(transform.Find("gnome_body/Plane05").gameObject,1,new Color(1,1,1,0));
		yield return new WaitForSeconds(1.5f);
		pool.DeSpawnGnomeRanged(gameObject);
	}
}
