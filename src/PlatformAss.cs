using UnityEngine;

/// <summary>
/// The object tagged "ass" that knocks enemies down when it lands on them.
/// </summary>
public class PlatformAss : MonoBehaviour {
	public int enemiesDown;

	public void EnemyDown(GameObject enemy) {
		enemiesDown++;
	}
}
