using UnityEngine;

public static class UILabelExtensions {
	/// <summary>
	/// Sets the label to lang[index] of the GameManager.
	/// </summary>
	public static void SetLocalText(this UILabel label, int index) {
		label.SetLocalText("", index);
	}

	/// <summary>
	/// Sets the label to text followed by lang[index]; for example "250 " and 80 give "250 MUSHROOMS".
	/// </summary>
	public static void SetLocalText(this UILabel label, string text, int index) {
		label.text = text + GameObject.Find("GameManager").GetComponent<GameManager>().lang[index];
	}
}
