using UnityEngine;
using System.Collections;
using System.IO;
using System;

/// <summary>
/// Static store for progress kept in a property-list file. Each accessor first checks dontUse, and
/// on Android it never touches the file.
/// </summary>
public class GameDataHandler : MonoBehaviour
{

	static Hashtable playerHash;
	static string rawPlistFilePath;
	static string plistFilePath;
	static string plistFileName = "changelog.plist";
	/// <summary>
	/// While this is true, Awake loads nothing and every getter returns a fixed value instead of
	/// reading playerHash.
	/// </summary>
	static bool dontUse=true;

	void Awake ()
	{
		if (dontUse)
						return;
	
				// On iPhone the bundled default copy is read from the Raw folder and the working
				// copy lives in persistent storage. Elsewhere both sit under the data path.
				if (Application.platform == RuntimePlatform.IPhonePlayer) {
						rawPlistFilePath = System.IO.Path.Combine (Application.dataPath, "Raw");
						plistFilePath = Application.persistentDataPath;
				} else if (Application.platform == RuntimePlatform.Android) {
						return;
				} else {
						plistFilePath = System.IO.Path.Combine (Application.dataPath, "changelog");
						rawPlistFilePath = System.IO.Path.Combine (Application.dataPath, "StreamingAssets");
				}
		
				// Both paths end in the same file name, so the default and working copies are both
				// "changelog.plist".
				rawPlistFilePath = System.IO.Path.Combine (rawPlistFilePath, plistFileName);
				plistFilePath = System.IO.Path.Combine (plistFilePath, plistFileName);
		
				// On first run, copy the bundled defaults into place so the load below finds a
				// file.
				if (!File.Exists (plistFilePath)) {
						Debug.Log ("default values loaded.");
						ReturnToDefaults ();
				}
		
				playerHash = new Hashtable ();
				PropertyListSerializer.LoadPlistFromFile (plistFilePath, playerHash);
		}

	/// <summary>
	/// kullanici datasini sifirlar
	/// </summary>
	public static void ReturnToDefaults ()
	{
				if (dontUse)
						return;
		
				// Overwrites the working file with the bundled defaults. playerHash itself is left
				// unchanged here.
				Hashtable defaultHash = new Hashtable ();
		
				PropertyListSerializer.LoadPlistFromFile (rawPlistFilePath, defaultHash);
		
				PropertyListSerializer.SavePlistToFile (plistFilePath, defaultHash);
		}

	static void SavePlayerOptions ()
	{
				if (dontUse)
						return;
		
				if (Application.platform == RuntimePlatform.Android)
						return;
		
				PropertyListSerializer.SavePlistToFile (plistFilePath, playerHash);
		}
	
	/// <summary>
	/// Adds the mor mantar.
	/// </summary>
	/// <param name="count">Count.</param>
	public static void AddMorMantar (int count)
	{
					if (dontUse)
						return;
		
			if (Application.platform == RuntimePlatform.Android)
				return;
		
				// The key must already hold an int. The whole file is rewritten after every
				// change.
				playerHash ["mor-mantar"] = (int)playerHash ["mor-mantar"] + count;
		
				SavePlayerOptions ();
		}
	
	/// <summary>
	/// Gets the mor mantar.
	/// </summary>
	/// <returns>The mor mantar.</returns>
	public static int GetMorMantar ()
	{
					if (dontUse)
						return 10;
					
					if (Application.platform == RuntimePlatform.Android)
						return 10;
						
					return (int)playerHash ["mor-mantar"];
		}
	
	/// <summary>
	/// Adds the kirmizi mantar.
	/// </summary>
	/// <param name="count">Count.</param>
	public static void AddKirmiziMantar (int count)
	{
					if (dontUse)
						return;
		
			if (Application.platform == RuntimePlatform.Android)
					return;
		
				playerHash ["kirmizi-mantar"] = (int)playerHash ["kirmizi-mantar"] + count;
		
				SavePlayerOptions ();
		}
	
	/// <summary>
	/// Gets the kirmizi mantar.
	/// </summary>
	/// <returns>The kirmizi mantar.</returns>
	public static int GetKirmiziMantar ()
	{
					if (dontUse)
						return 1000;
		
			if (Application.platform == RuntimePlatform.Android)
					return 2000;
					
					return (int)playerHash ["kirmizi-mantar"];
		}
	
	/// <summary>
	/// Sets the level status.
	/// </summary>
	/// <param name="level">Level.</param>
	/// <param name="status">Status.</param>
	public static void SetLevelStatus (int level, int status)
	{
					if (dontUse)
						return;
		
			if (Application.platform == RuntimePlatform.Android)
					return;
		
				Hashtable temp = (Hashtable)(playerHash ["levels"]);
				// Level keys are stored as strings, so level 3 becomes "3".
				temp [level + string.Empty] = status;
		
				SavePlayerOptions ();
		}
	
	/// <summary>
	/// Gets the level status.
	/// </summary>
	/// <returns>The level status.</returns>
	/// <param name="level">Level.</param>
	public static int GetLevelStatus (int level)
	{
					if (dontUse)
						return 3;
		
			if (Application.platform == RuntimePlatform.Android)
					return UnityEngine.Random.Range (0, 4);
		
		Hashtable temp = (Hashtable) (playerHash ["levels"]);
		return (int)temp [level + string.Empty];
	}
	
	/// <summary>
	/// Determines whether this instance is shop item owned the specified itemName.
	/// </summary>
	/// <returns><c>true</c> if this instance is shop item owned the specified itemName; otherwise, <c>false</c>.</returns>
	/// <param name="itemName">Item name.</param>
	public static bool IsShopItemOwned (string itemName)
	{
					if (dontUse)
						return true;
		
				if (Application.platform == RuntimePlatform.Android)
						return true;
		
				// Any nonzero value counts as owned. Purchases store 1.
				int status = (int)playerHash [itemName];
		
				return status != 0;
		}
	
	/// <summary>
	/// Shops the item purchased.
	/// </summary>
	/// <param name="itemname">Itemname.</param>
	public static void ShopItemPurchased (string itemname)
	{
					if (dontUse)
						return;
		
			if (Application.platform == RuntimePlatform.Android)
					return;
		
				playerHash [itemname] = 1;
				SavePlayerOptions ();
		}
	
	public static bool IsUsed ()
	{
				return !dontUse;
		}
}
