using UnityEngine;

/// <summary>
/// The runner of the trip. It runs right at horizontalSpeed and jumps when told to; touching the boss
/// or falling below the view ends the day with the results.
/// </summary>
public class D3TripCharacter : MonoBehaviour {
	public float horizontalSpeed = 10f;
	public float jumpSpeed = 10f;
	public bool canJump;
	public bool isDead;
	public int meters;
	private float startX;
	private Camera cam;
	// The ground is on layer 11.
	private int groundLayer = 2048;

	void Start () {
		startX = transform.position.x;
		cam = GameObject.Find("Main Camera").camera;
	}

	void Update () {
		if (isDead)
			return;
		rigidbody.velocity = new Vector3(horizontalSpeed, rigidbody.velocity.y, 0f);
		canJump = Physics.Raycast(transform.position + Vector3.up * 0.1f, Vector3.down, 0.2f, groundLayer);
		meters = (int)(transform.position.x - startX);
		if (cam.WorldToViewportPoint(transform.position).y < 0f)
			Die();
	}

	public void Jump() {
		rigidbody.velocity = new Vector3(rigidbody.velocity.x, jumpSpeed, 0f);
		canJump = false;
	}

	void OnTriggerEnter(Collider c) {
		if (c.gameObject.tag == "tripBoss")
			Die();
	}

	void Die() {
		if (isDead)
			return;
		isDead = true;
		rigidbody.velocity = Vector3.zero;
		D3TripUIController ui = GameObject.Find("UI Controller").GetComponent<D3TripUIController>();
		ui.StartCoroutine(ui.ShowLevelEnd());
	}
}
