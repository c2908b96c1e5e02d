using UnityEngine;

/// <summary>
/// Follows the character: its x, its y but no lower than min_y, and z_distance behind it.
/// </summary>
public class PlatformCameraControl : MonoBehaviour {
	public float min_y;
	public float z_distance = 10f;
	private Transform character;

	void Start () {
		character = GameObject.Find("Char(Clone)").transform;
	}

	void LateUpdate () {
		Vector3 p = character.position;
		transform.position = new Vector3(p.x, Mathf.Max(p.y, min_y), p.z - z_distance);
	}
}
