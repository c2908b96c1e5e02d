// Stand-in for the PropertyListSerializer plug-in: reads and writes plist files through the plist-cil
// package.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Claunia.PropertyList;

public static class PropertyListSerializer
{
	public static void LoadPlistFromFile (string path, Hashtable plist)
	{
		foreach (KeyValuePair<string, NSObject> entry in (NSDictionary)PropertyListParser.Parse (new FileInfo (path)))
			plist [entry.Key] = ToValue (entry.Value);
	}

	static object ToValue (NSObject o)
	{
		NSDictionary dict = o as NSDictionary;
		if (dict == null)
			return o.ToObject ();
		Hashtable table = new Hashtable ();
		foreach (KeyValuePair<string, NSObject> entry in dict)
			table [entry.Key] = ToValue (entry.Value);
		return table;
	}

	public static void SavePlistToFile (string path, Hashtable plist)
	{
		PropertyListParser.SaveAsXml (ToDictionary (plist), new FileInfo (path));
	}

	static NSDictionary ToDictionary (Hashtable table)
	{
		NSDictionary dict = new NSDictionary ();
		foreach (DictionaryEntry entry in table)
			dict.Add ((string)entry.Key, entry.Value is Hashtable ? ToDictionary ((Hashtable)entry.Value) : NSObject.Wrap (entry.Value));
		return dict;
	}
}
