/*
 * Keeps the camera a set lead ahead of the character's root bone by setting its rigidbody velocity
 * each frame. Awake sizes that lead from the visible frustum width at the character's depth and
 * gives the level arranger its starting height. Start applies the sound setting and finds the
 * bone. Pickups leaving the camera's trigger after the first five seconds are returned to the
 * pool.
 */
using UnityEngine;
using System.Collections;

public class D3TripCamera : MonoBehaviour
{
	
	public Transform target;
	public D3TripCharacter character;
	BlurEffect blur;
	float gap;
	Vector3 targetPos;
	float charPos = 5;
	
	GameManager gm;
	
	WhiteScreen whiteScreen;
	
	D3TripPool pool;
	
	// Use this for initialization
	void Awake ()
	{
		pool = GameObject.Find ("Pool").GetComponent<D3TripPool> ();
		
		float dist = character.transform.position.z - transform.position.z;
		
		float height = getFrustumHeight (dist);
		
		float width = height * camera.aspect;
		
		// Example: a 60° field of view at distance 40 gives a height of about 46.2. At aspect 1.5
		// the width is about 69.3, so charPos is about 29.6.
		charPos = width * .5f - 5;
		
		GameObject.Find ("LevelArranger").GetComponent<D3LevelArranger> ().startVector = new Vector3 (0, height * -.5f, 0);
		
		whiteScreen = GameObject.Find ("WhiteScreen").GetComponent<WhiteScreen> ();
		whiteScreen.EnableWhite (0);
	}
	
	void Start ()
	{
		gm = GameObject.Find ("GameManager").GetComponent<GameManager> ();
		
		if (!gm.GetSound ()) {
			AudioListener.pause = true;
			AudioListener.volume = 0;
		}
		
		target = character.transform.Find ("Goblin/Fukko_Root_Control/Fukko_Up_Body_Control/Fukko_Hip_Control/Fukko_RootBone");
		whiteScreen.DisableWhite (1);
	}
	
	float getFrustumHeight (float distance)
	{
		return 2.0f * distance * Mathf.Tan (camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
	}
	
	public IEnumerator TweenCharPos (float p)
	{
		float amount = 15;
		
		// Starts 15 units beyond p and steps back 0.5 each frame for 31 frames, then snaps to
		// exactly p.
		while (amount >= 0) {
			amount -= .5f;
			charPos = p + amount;
			yield return new WaitForEndOfFrame ();
		}
		
		charPos = p;		
	}
	
	void setToOriginalPosition (bool onStart)
	{
		targetPos.z = -40;
		targetPos.x = (target.position.x + charPos);
		
		if (onStart)
			targetPos.x += 5;
		transform.position = targetPos;
	}
	
	void LateUpdate ()
	{
		if (character.isDead || target == null) {
			rigidbody.velocity = Vector3.zero;
			return;
		}
	
		gap = transform.position.x - target.position.x;
		// The gap is truncated to hundredths and the lead is subtracted. Any surplus beyond
		// charPos is taken off the speed, so a camera too far ahead slows until the lead returns.
		// A camera that is behind simply moves at plain speed.
		gap = Mathf.Floor (gap * 100) / 100f;
		gap -= charPos;
		gap = gap <= 0 ? 0 : gap;
		Vector3 v = Vector3.right * character.horizontalSpeed ;
		v.x -= gap;
		rigidbody.velocity = v;
		
	}
	
	void OnTriggerExit (Collider other)
	{
		if (Time.timeSinceLevelLoad < 5)
			return;
	
		// Parts of the character and the boss crossing the edge are ignored here.
		if (other.transform.root.gameObject.tag == "char" || other.gameObject.tag == "tripBoss")
			return;
		
		
		if (target == null || character.isDead)
			return;
		
		
		if (other.gameObject.name == "coin(Clone)" || other.gameObject.name == "coin_clone") {
			pool.DeSpawnMushroom (other.gameObject);
		}

	}
}
