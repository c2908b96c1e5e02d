/*
 * Zooms the camera out while this hidden marker sits near the centre of the view. When the
 * marker's viewport position lies between 0.3 and 0.7 on both axes, the camera's z_distance
 * becomes 15, and it returns to 10 when the marker leaves; the value is written only on those
 * transitions.
 */
using UnityEngine;

public class PlatformZoomPoint : MonoBehaviour {

	#region Fields

	PlatformCameraControl	cam;

	Vector3					currentPos;
	bool					isTriggered;
	PlatformCharacter		character;

	#endregion

	#region Methods

	// Use this for initialization
	void Start () {
		renderer.enabled	= false;
		collider.enabled	= false;
		
		cam					= GameObject.Find ("Main Camera").GetComponent <PlatformCameraControl> ();
		character			= GameObject.Find ("Char(Clone)").GetComponent <PlatformCharacter> ();
	}

	void Update () {

		if (character.isDead) {
			return;
		}

		currentPos	= cam.camera.WorldToViewportPoint (transform.position);

		if (currentPos.x < 0.7f && currentPos.x > 0.3f && currentPos.y < 0.7f && currentPos.y > 0.3f) {
			if (!isTriggered) {
				cam.z_distance	= 15.0f;
				isTriggered		= true;
			}
		} else {
			if (isTriggered) {
				cam.z_distance	= 10.0f;
				isTriggered		= false;
			} 
		}
	}
	#endregion


}
