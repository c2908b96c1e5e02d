using UnityEngine;

/// <summary>
/// Base of the platform enemies.
/// </summary>
public class PlatformEnemy : MonoBehaviour {
	public bool isDead;
}
