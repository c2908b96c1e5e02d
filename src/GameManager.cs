using UnityEngine;

/// <summary>
/// Keeps the progress and the three active missions of both scenes through PlayerPrefs, and the texts
/// of Resources/lang.txt, one line an index.
/// </summary>
public class GameManager : MonoBehaviour {
	public string[] lang;
	public GoogleAnalyticsV3 googleAnalytics = new GoogleAnalyticsV3();
	// The shown level at which each costume is unlocked.
	public int[] costumeRequiredLevels = new int[] {2, 4, 6, 8};

	public ActiveMission[] activeMissions = new ActiveMission[3];
	public int[] activeMissionsDone = new int[3];
	// The place in the mission list of each slot.
	private int[] slots = new int[3];

	// The missions in the order they are handed out: type, number, hasTemp. A new game starts with the
	// first three, and the first is a type 1 mission so that a first trip can finish one.
	private int[,] missions = new int[,] {
		{1, 10, 0}, {4, 3, 1}, {12, 1, 1}, {11, 1, 1}, {5, 2, 1}, {7, 2, 1},
		{21, 2, 1}, {9, 22, 0}, {1, 40, 0}, {4, 10, 1}
	};
	private string[] missionTexts = new string[] {
		"COLLECT [X] MUSHROOMS IN ONE TRIP", "STOMP [X] ENEMIES", "FIND [X] VAULTS", "OPEN [X] VAULTS", "DEFEAT [X] AXE GNOMES", "DEFEAT [X] YETIS",
		"DROP [X] ENEMIES INTO THE PIT", "PLAY AT [X] O'CLOCK", "COLLECT [X] MUSHROOMS IN ONE TRIP", "STOMP [X] ENEMIES"
	};

	void Awake () {
		lang = ((TextAsset)Resources.Load("lang")).text.Split('\n');
		for (int i=0; i<3; i++) {
			slots[i] = PlayerPrefs.GetInt("Mission"+i, i);
			activeMissions[i] = NewMission(slots[i]);
			activeMissions[i].temp = PlayerPrefs.GetInt("MissionTemp"+i, 0);
			activeMissionsDone[i] = PlayerPrefs.GetInt("MissionDone"+i, 0);
			activeMissions[i].hasDone = activeMissionsDone[i];
		}
	}

	public int GameDay { get { return PlayerPrefs.GetInt("GameDay", 1); } set { PlayerPrefs.SetInt("GameDay", value); } }
	public int DayRecord { get { return PlayerPrefs.GetInt("DayRecord", 0); } set { PlayerPrefs.SetInt("DayRecord", value); } }
	public int TotalMushrooms { get { return PlayerPrefs.GetInt("TotalMushrooms", 0); } set { PlayerPrefs.SetInt("TotalMushrooms", value); } }
	public int GreenMushrooms { get { return PlayerPrefs.GetInt("GreenMushrooms", 0); } set { PlayerPrefs.SetInt("GreenMushrooms", value); } }
	public int MetersRecord { get { return PlayerPrefs.GetInt("MetersRecord", 0); } set { PlayerPrefs.SetInt("MetersRecord", value); } }
	public int MushroomRecord { get { return PlayerPrefs.GetInt("MushroomRecord", 0); } set { PlayerPrefs.SetInt("MushroomRecord", value); } }
	public int Level { get { return PlayerPrefs.GetInt("Level", 0); } set { PlayerPrefs.SetInt("Level", value); } }
	public int AdsRemoved { get { return PlayerPrefs.GetInt("AdsRemoved", 0); } set { PlayerPrefs.SetInt("AdsRemoved", value); } }
	public bool BuyCostume { get { return PlayerPrefs.GetInt("BuyCostume", 0) == 1; } set { PlayerPrefs.SetInt("BuyCostume", value ? 1 : 0); } }
	public int CostumeIndex { get { return PlayerPrefs.GetInt("CostumeIndex", 0); } set { PlayerPrefs.SetInt("CostumeIndex", value); } }
	public int Keys { get { return PlayerPrefs.GetInt("Keys", 0); } set { PlayerPrefs.SetInt("Keys", value); } }
	public int Pills { get { return PlayerPrefs.GetInt("Pills", 0); } set { PlayerPrefs.SetInt("Pills", value); } }
	public int Coffees { get { return PlayerPrefs.GetInt("Coffees", 0); } set { PlayerPrefs.SetInt("Coffees", value); } }

	public void KeyUsed() {
		Keys--;
	}

	public void PillGained() {
		Pills++;
	}

	public void CoffeeGained() {
		Coffees++;
	}

	public bool GetSound() {
		return PlayerPrefs.GetInt("Sound", 1) == 1;
	}

	// Every seventh day is holy, in the trip and in the platform scene.
	public bool CheckHolyTrip() {
		return GameDay % 7 == 0;
	}

	public bool CheckHolyPlatform() {
		return CheckHolyTrip();
	}

	ActiveMission NewMission(int listIndex) {
		ActiveMission am = new ActiveMission();
		am.type = missions[listIndex, 0];
		am.number = missions[listIndex, 1];
		am.hasTemp = missions[listIndex, 2];
		return am;
	}

	/// <summary>
	/// The slot of the active mission of this type that is not done yet, else -1.
	/// </summary>
	public int FindMissionIndex(int type) {
		for (int i=0; i<3; i++) {
			if (activeMissions[i].type == type && activeMissionsDone[i] == 0)
				return i;
		}
		return -1;
	}

	public ActiveMission GetActiveMission(int index) {
		return activeMissions[index];
	}

	public string GetMissionText(int index) {
		return missionTexts[slots[index]].Replace("[X]", "" + activeMissions[index].number);
	}

	public int ChangeTemp(int index, int d) {
		activeMissions[index].temp += d;
		PlayerPrefs.SetInt("MissionTemp"+index, activeMissions[index].temp);
		GameObject.Find("UI Controller").GetComponent<UIController>().SetTemp(index);
		return activeMissions[index].temp;
	}

	public void CompleteMission(int type) {
		int index = FindMissionIndex(type);
		if (index == -1)
			return;
		activeMissions[index].hasDone = 1;
		activeMissionsDone[index] = 1;
		PlayerPrefs.SetInt("MissionDone"+index, 1);
		UIController ui = GameObject.Find("UI Controller").GetComponent<UIController>();
		ui.StartCoroutine(ui.ShowMissionComplete(index, activeMissions[index]));
	}

	/// <summary>
	/// Puts the next mission of the list in a done slot, skipping the types of the three slots, the
	/// done one included.
	/// </summary>
	public ActiveMission GetNewForCompleted(int index) {
		int next = PlayerPrefs.GetInt("NextMission", 3) % missions.GetLength(0);
		while (FindType(missions[next, 0]))
			next = (next + 1) % missions.GetLength(0);
		PlayerPrefs.SetInt("NextMission", next + 1);
		PlayerPrefs.SetInt("Mission"+index, next);
		PlayerPrefs.SetInt("MissionTemp"+index, 0);
		PlayerPrefs.SetInt("MissionDone"+index, 0);
		slots[index] = next;
		activeMissions[index] = NewMission(next);
		activeMissionsDone[index] = 0;
		return activeMissions[index];
	}

	bool FindType(int type) {
		for (int i=0; i<3; i++) {
			if (activeMissions[i].type == type)
				return true;
		}
		return false;
	}
}
