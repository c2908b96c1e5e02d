/*
 * Moves the boss right at the character's current horizontal speed. Before game day 3 it runs
 * under gravity. From day 3 on it flies, enlarged, with its Physical collider off. It turns toward
 * Vector3.back after the character dies.
 */
using UnityEngine;

public class D3TripBoss : MonoBehaviour
{
	D3TripCharacter character;
	float horizontalSpeed;
	GameManager gm;
	
	// Use this for initialization
	void Start ()
	{
		character = GameObject.Find ("Char").GetComponent<D3TripCharacter> ();
		
		horizontalSpeed = character.horizontalSpeed;
		
		animation[ "boss_run" ].speed = 2;
		
		gm = GameObject.Find ("GameManager").GetComponent<GameManager>();
		
		if (gm.GameDay < 3) {
			animation.Play ("boss_run");
			rigidbody.useGravity = true;
		} else {
			animation.Play ("boss_flight");
			rigidbody.useGravity = false;
			transform.Find ("Physical").collider.enabled = false;
			transform.localScale*=1.5f;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (character.isDead) {
			transform.rotation = Quaternion.Lerp (transform.rotation, Quaternion.LookRotation (Vector3.back), 1 * Time.deltaTime);
		} else {
			Vector3 velocity = Vector3.right;
			horizontalSpeed = character.horizontalSpeed;
			// Dividing by the speed cancels the multiplication below, so the vertical velocity
			// passes through unchanged.
			velocity.y = rigidbody.velocity.y / horizontalSpeed;
			
			rigidbody.velocity = velocity * horizontalSpeed;
		}
	}
	
	void OnTriggerEnter (Collider c)
	{
		if (c.gameObject.name == "Hela") {
			Destroy (this.gameObject);
		}
	}
}
