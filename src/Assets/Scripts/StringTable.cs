/*
 * Loads string data from XML in Awake and builds a two-level map in which each ROW element's id
 * attribute keys a table of its other attribute names to their values. When externalAssetBuild is
 * set and the game is not running in a web player, it reads externalFilename and falls back to the
 * embedded xmlAsset if that load throws. Otherwise it uses xmlAsset directly. The static Lookup
 * and GetIdsStartingWith methods read through the instance that last ran Awake, so they return
 * errors or an empty array until then.
 */
using UnityEngine;

using System.Collections.Generic;

using System.Xml;

public class StringTable : MonoBehaviour
{		
	private Dictionary< string, Dictionary<string, string> >
		stringTable = new Dictionary< string, Dictionary<string, string> >();

	#region Singleton
	public TextAsset xmlAsset;
	public bool externalAssetBuild = true;
	public string externalFilename = @".\data\Alternator Mod Text Assets.xml";


	static StringTable instance = null;

	/// <summary>
	/// Returns false with an error message in outStr if there is no instance, id or key. On
	/// success, each two-character backslash-n sequence becomes a real newline, so the characters
	/// a, \, n, b come out as "a", newline, "b".
	/// </summary>
	public static bool Lookup(string id, string key, out string outStr)
	{		
		if (instance == null)
		{
			outStr = "Error, no string table";
			return false;
		}

		Dictionary<string, string> subTable = null;
		if (!instance.stringTable.TryGetValue(id, out subTable))
		{
			outStr = "Error, id:'" + id + "' not in string table";
			return false;
		}

		string outString;
		if (!subTable.TryGetValue(key, out outString))
		{
			outStr = "Error, key:'" + key + "' not in string table";
			return false;
		}
		
		string newstring = string.Empty;
		for (int i = 0; i < outString.Length; i++)
		{
			if ((i < outString.Length - 1) && outString[i] == '\\' && outString[i + 1] == 'n')
			{
				newstring += '\n';
				// Skips the 'n' already consumed by the pair.
				i++;
			}
			else
			{
				newstring += outString[i];
			}
			
		}
		outStr = newstring;
		
		return true;
	}

	public static string[] GetIdsStartingWith(string prefix)
	{
		if (instance == null)
		{			
			return new string[0];
		}
		
		List<string> outlist = new List<string>();
		foreach (string s in instance.stringTable.Keys)
		{
			// Matches case-insensitively, and results follow the dictionary's enumeration order.
			if (s.ToLower().StartsWith(prefix.ToLower()))
			{
				outlist.Add(s);
			}
		}

		return outlist.ToArray();
	}


	public void Awake()
	{
		instance = this;

		XmlDocument doc = new XmlDocument();
		// With no resolver, external resources referenced by the document are not fetched.
		doc.XmlResolver = null;
		if (externalAssetBuild && Application.platform != RuntimePlatform.WindowsWebPlayer && Application.platform != RuntimePlatform.OSXWebPlayer)
		{
			try
			{
				string datapath = externalFilename;
				Debug.Log("Trying to load string table from " + datapath  );

				doc.Load(datapath);
			}
			catch (System.Exception ex)
			{
				Debug.Log("Couldn't load because:" + ex.ToString());
				doc.LoadXml(xmlAsset.text);
			}
		}
		else
		{
			doc.LoadXml(xmlAsset.text);
		}

		XmlNodeList list = doc.GetElementsByTagName("ROW");
		foreach (XmlNode node in list)
		{
			LogXML(node, string.Empty);
			LoadXML(node);
		}

		LogXML(doc, string.Empty);
	}


	protected void LogXML(XmlNode node, string prefix)
	{
		foreach (XmlNode childNode in node)
		{
			LogXML(childNode, prefix + '\t');
		}
	}

	protected void LoadXML(XmlNode node)
	{
		if (node.Attributes == null)
		{
			return;
		}
		
		XmlAttribute idAtt = node.Attributes["id"];
		if (idAtt == null)
		{
			return;
		}

		string id = idAtt.Value;
		Dictionary<string, string> subTable = new Dictionary<string, string>();
		// On a duplicate id the first row is kept, and the new subTable is filled but never
		// stored.
		if (!stringTable.ContainsKey(id))
		{
			stringTable.Add(id, subTable);
		}
		else
		{
			Debug.LogWarning("String table already has subtable id:" + id);
		}
				
		foreach (XmlAttribute att in node.Attributes)
		{
			//empty element node <ROW id="1"/> will have an id attribute. ignore it here
			//since it has already processed it above
			if (att == idAtt)
			{
				continue;
			}

			subTable.Add(att.Name, att.Value);
		}		
	}
	#endregion



}
