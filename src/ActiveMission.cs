using UnityEngine;

/// <summary>
/// One of the three missions in play: its type and target number, the running count (temp) for
/// missions that keep one, and whether it is done.
/// </summary>
public class ActiveMission {
	public int type;
	public int number;
	public int temp;
	public int hasTemp;
	public int hasDone;
}
