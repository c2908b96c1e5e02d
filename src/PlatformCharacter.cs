using UnityEngine;

/// <summary>
/// The runner of the platform scene. It runs right while it is neither blocked nor dead, bounces off a
/// stomped enemy, and dies while it touches a living enemy that is attacking.
/// </summary>
public class PlatformCharacter : MonoBehaviour {
	public float runSpeed = 6f;
	public float bounceSpeed = 12f;
	public bool isBlocked;
	public bool isDead;
	public float fullMantarCount;
	public GameObject activeVault;
	private GameObject touchedEnemy;

	void Update () {
		if (isDead)
			return;
		if (touchedEnemy != null && IsAttacking(touchedEnemy)) {
			Die();
			return;
		}
		rigidbody.velocity = new Vector3(isBlocked ? 0f : runSpeed, rigidbody.velocity.y, 0f);
	}

	public void JumpFromEnemy() {
		rigidbody.velocity = new Vector3(rigidbody.velocity.x, bounceSpeed, 0f);
	}

	void OnCollisionEnter(Collision col) {
		if (col.transform.root.GetComponent<PlatformEnemy>() != null)
			touchedEnemy = col.transform.root.gameObject;
	}

	void OnCollisionExit(Collision col) {
		if (col.transform.root.gameObject == touchedEnemy)
			touchedEnemy = null;
	}

	bool IsAttacking(GameObject enemy) {
		if (enemy.GetComponent<PlatformEnemy>().isDead)
			return false;
		PlatformGnomeMelee melee = enemy.GetComponent<PlatformGnomeMelee>();
		PlatformGnomeRanged ranged = enemy.GetComponent<PlatformGnomeRanged>();
		PlatformYeti yeti = enemy.GetComponent<PlatformYeti>();
		return (melee != null && melee.attacking) || (ranged != null && ranged.attacking) || (yeti != null && yeti.attacking);
	}

	void Die() {
		isDead = true;
		rigidbody.velocity = Vector3.zero;
		foreach (PlatformYeti yeti in FindObjectsOfType(typeof(PlatformYeti))) {
			yeti.CharDied();
		}
	}
}
