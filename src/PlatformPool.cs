using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the pieces of the day's theme and hands out enemies, vaults and mushrooms, reusing those that
/// were given back.
/// </summary>
public class PlatformPool : MonoBehaviour {
	public bool city, snow, desert;
	public GameObject cityStartObject;
	public GameObject[] cityStart, cityPieces, forrestStart, forrestPieces, snowStart, snowPieces, desertStart, desertPieces;
	public GameObject gnomeMeelee, gnomeRanged, gnomeFlying, gnomeWorker, yeti, arabian, mummy, vault, mushroom;
	private GameObject[] prefabs, prefabsStart;
	private Dictionary<GameObject, List<GameObject>> free = new Dictionary<GameObject, List<GameObject>>();

	void Awake () {
		GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();
		// The theme by day, as PlatformLevelArranger.ArrangeLevel picks it; desert is set on the object and has no snow.
		city = gm.GameDay < 3;
		snow = gm.GameDay >= 7;
		if(gm.GameDay > 10) {
			snow = Random.Range(0,4) != 3;
		}
		if (desert) {
			snow = false;
			prefabsStart = desertStart;
			prefabs = desertPieces;
		}
		else if (city) {
			prefabsStart = cityStart;
			prefabs = cityPieces;
		}
		else if (snow) {
			prefabsStart = snowStart;
			prefabs = snowPieces;
		}
		else {
			prefabsStart = forrestStart;
			prefabs = forrestPieces;
		}
	}

	// An inactive copy of one of the theme's start or normal pieces.
	public GameObject GetPrefab(bool start) {
		GameObject[] list = start ? prefabsStart : prefabs;
		GameObject go = (GameObject) Instantiate(list[Random.Range(0, list.Length)], Vector3.zero, Quaternion.identity);
		go.SetActive(false);
		return go;
	}

	GameObject Spawn(GameObject prefab) {
		if (!free.ContainsKey(prefab))
			free[prefab] = new List<GameObject>();
		List<GameObject> list = free[prefab];
		if (list.Count == 0)
			return (GameObject) Instantiate(prefab, Vector3.zero, Quaternion.identity);
		GameObject go = list[0];
		list.RemoveAt(0);
		go.SetActive(true);
		return go;
	}

	void DeSpawn(GameObject prefab, GameObject go) {
		go.SetActive(false);
		if (!free.ContainsKey(prefab))
			free[prefab] = new List<GameObject>();
		free[prefab].Add(go);
	}

	public GameObject SpawnGnomeMeelee() { return Spawn(gnomeMeelee); }
	public GameObject SpawnGnomeRanged() { return Spawn(gnomeRanged); }
	public GameObject SpawnGnomeFlying() { return Spawn(gnomeFlying); }
	public GameObject SpawnGnomeWorker() { return Spawn(gnomeWorker); }
	public GameObject SpawnYeti() { return Spawn(yeti); }
	public GameObject SpawnArabian() { return Spawn(arabian); }
	public GameObject SpawnMummy() { return Spawn(mummy); }
	public GameObject SpawnVault() { return Spawn(vault); }

	public void DeSpawnGnomeMeelee(GameObject go) { DeSpawn(gnomeMeelee, go); }
	public void DeSpawnGnomeRanged(GameObject go) { DeSpawn(gnomeRanged, go); }
	public void DeSpawnGnomeWorker(GameObject go) { DeSpawn(gnomeWorker, go); }
	public void DeSpawnYeti(GameObject go) { DeSpawn(yeti, go); }
	public void DeSpawnArabian(GameObject go) { DeSpawn(arabian, go); }
	public void DeSpawnMummy(GameObject go) { DeSpawn(mummy, go); }

	/// <summary>
	/// A mushroom: (true, true, true) is thrown from a dead enemy, free to fall and to be pushed;
	/// (false, true, false) is placed still on a marker.
	/// </summary>
	public GameObject SpawnMushroom(bool useGravity, bool active, bool pushed) {
		GameObject m = Spawn(mushroom);
		m.rigidbody.useGravity = useGravity;
		m.rigidbody.isKinematic = !pushed;
		m.rigidbody.velocity = Vector3.zero;
		m.SetActive(active);
		return m;
	}
}
