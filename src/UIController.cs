using UnityEngine;
using System.Collections;

/// <summary>
/// The "UI Controller" of either scene, as GameManager reaches it when a mission moves on.
/// </summary>
public abstract class UIController : MonoBehaviour {
	public abstract IEnumerator ShowMissionComplete(int index, ActiveMission am);
	public abstract void SetTemp(int index);
}
