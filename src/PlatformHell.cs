/*
 * Kill-zone trigger: gnome root bones deactivate their whole object and count toward mission 21,
 * barrels are destroyed, and other bodies entering it are frozen as kinematic.
 */
using UnityEngine;

public class PlatformHell : MonoBehaviour {
	private GameManager gm;
	// Use this for initialization
	void Start () {
		gm = GameObject.Find("GameManager").GetComponent<GameManager>();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	void OnTriggerEnter(Collider col)
	{
		
		if(col.gameObject.name == "FGnome_RootBone" || col.gameObject.name == "gnome_root")
		{
			// Deactivating the root fires the enemy's OnDisable, which cancels its NiceUpdate
			// tick.
			col.gameObject.transform.root.gameObject.SetActive(false);
			int index = gm.FindMissionIndex(21);
			if (index != -1) {
				ActiveMission m = gm.GetActiveMission(index);
				int cur = gm.ChangeTemp(index,1);
				if(cur >= m.number)
				{
					gm.CompleteMission(21);
				}
			}
		}else if(col.gameObject.name == "Bip02")
		{
			// Assumes the root of "Bip02" has a rigidbody.
			col.gameObject.transform.root.gameObject.rigidbody.isKinematic = true;
		}
		else if(col.gameObject.transform.root.gameObject.name == "Barrel(Clone)")
		{
			Destroy(col.gameObject.transform.root.gameObject);
		}
		else if(col.gameObject.transform.root.gameObject.name == "Char(Clone)")
		{
			col.gameObject.transform.root.rigidbody.isKinematic = true;
		}else if(col.gameObject.rigidbody)
		{
			// Any remaining collider with its own rigidbody is frozen in place.
			col.gameObject.rigidbody.isKinematic = true;
		}
	}
	
}
