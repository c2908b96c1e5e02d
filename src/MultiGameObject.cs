using UnityEngine;

/// <summary>
/// The segment prefabs of one difficulty.
/// </summary>
[System.Serializable]
public class MultiGameObject {
	public GameObject[] objects;
}
