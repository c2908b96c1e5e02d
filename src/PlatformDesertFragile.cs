/*
 * Drops the platform 0.6 seconds after a "char"-tagged object first touches it. Each time the
 * object is enabled, it returns to the pose saved in Awake and can be triggered again.
 */
using UnityEngine;
using System.Collections;

public class PlatformDesertFragile : MonoBehaviour {
	bool isTriggered;

	Vector3 startPos;
	Quaternion startRot;
	
	void Awake() {
		startPos = transform.localPosition;
		startRot = transform.localRotation;
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	void OnEnable() {
		isTriggered = false;
		rigidbody.isKinematic = true;
		
		transform.localPosition = startPos;
		transform.localRotation = startRot;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void OnCollisionEnter(Collision col) {
		// The flag stops later collisions from starting another fall until OnEnable clears it.
		if(col.gameObject.tag=="char" && !isTriggered) {
			StartCoroutine(Fragile());
			isTriggered = true;
		}
	}
	
	IEnumerator Fragile() {
		
		yield return new WaitForSeconds(0.1f);
		
		yield return new WaitForSeconds(0.5f);
		
		rigidbody.isKinematic = false;
		rigidbody.useGravity = true;
	}
	
}
