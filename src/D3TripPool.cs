using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Hands out the trip's segments by difficulty, the mushroom groups and the single mushrooms. A
/// mushroom given back is handed out again.
/// </summary>
public class D3TripPool : MonoBehaviour {
	public MultiGameObject[] prefabs;
	public GameObject[] coinPrefabs;
	public GameObject coinPrefab;
	private List<GameObject> freeMushrooms = new List<GameObject>();

	// An inactive copy of one of the difficulty's segments.
	public GameObject SpawnPrefab(int difficulty) {
		GameObject[] segments = prefabs[difficulty].objects;
		GameObject go = (GameObject) Instantiate(segments[Random.Range(0, segments.Length)], Vector3.zero, Quaternion.identity);
		go.SetActive(false);
		return go;
	}

	public GameObject SpawnMushroomPrefab() {
		return (GameObject) Instantiate(coinPrefabs[Random.Range(0, coinPrefabs.Length)], Vector3.zero, Quaternion.identity);
	}

	public GameObject SpawnMushroom() {
		GameObject c;
		if (freeMushrooms.Count > 0) {
			c = freeMushrooms[0];
			freeMushrooms.RemoveAt(0);
		}
		else {
			c = (GameObject) Instantiate(coinPrefab, Vector3.zero, Quaternion.identity);
		}
		// An eaten mushroom comes back shrunk and with its collider off.
		c.transform.localScale = coinPrefab.transform.localScale;
		c.collider.enabled = true;
		c.SetActive(true);
		return c;
	}

	public void DeSpawnMushroom(GameObject c) {
		if (!freeMushrooms.Contains(c)) {
			c.SetActive(false);
			freeMushrooms.Add(c);
		}
	}
}
