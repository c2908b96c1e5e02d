/*
 * Saves the local pose of children buz1 to buz4 in Awake, restores it and shows them on enable,
 * and hides them on disable, so a pooled block reappears whole.
 */
using UnityEngine;

public class PlatformIceBlock : MonoBehaviour {
	private Vector3[] pos;
	private Quaternion[] rot;
	void Awake()
	{
		pos = new Vector3[4];
		rot = new Quaternion[4];
		// Child numbers 1 to 4 map to array slots 0 to 3.
		for(int i=1;i<5;i++)
		{
			pos[i-1] = transform.FindChild("buz"+i).localPosition;
			rot[i-1] = transform.FindChild("buz"+i).localRotation;
		}
	}

	// Use this for initialization
	void Start () {
	
	}
	void OnEnable()
	{
		for(int i=1;i<5;i++)
		{
			transform.FindChild("buz"+i).renderer.enabled = true;
			transform.FindChild("buz"+i).localPosition = pos[i-1];
			transform.FindChild("buz"+i).localRotation = rot[i-1];
		}
	}
	void OnDisable()
	{
		for(int i=1;i<5;i++)
		{
			transform.FindChild("buz"+i).renderer.enabled = false;
		}
	}
	// Update is called once per frame
	void Update () {
	
	}
}
