/*
 * Draws a launcher menu with Unity's immediate-mode GUI where the player picks a map, a race and
 * three car mods, then loads the chosen map scene. No selection lives in a field. Every OnGUI pass
 * reads each choice from PlayerPrefs, lets the selection grids change it and writes it straight
 * back, so choices persist between runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class LauncherSettings : MonoBehaviour {

	//To show buttons to jump around in the scene hierarchy.
	//When you press the button,
	//it will load the scene you say to it.
	public string[] mapScenes;
	/// <summary>
	/// Shown as the map labels. The grid index picked from here also indexes mapScenes, so the two
	/// arrays must line up entry by entry.
	/// </summary>
	public string[] mapNames;
	public GUISkin skin;

	string[] raceNames = new string[] { "Race 1", "Race 2", "Race 3" };


	/// <summary>
	/// Mod keys take the form base_type_group_level, for example CarMod_Power_B_Lvl3; OnGUI_Mods
	/// both builds and parses this form.
	/// </summary>
	string baseString = "CarMod";
	string[] typeStrings = new string[] { "Boost", "Power", "Handling" };
	string[] groupStrings = new string[] { "A", "B", "C" };
	string[] levelStrings = new string[] { "Lvl1", "Lvl2", "Lvl3" };


	//GUI stuff and the buttons that actually jump around in the scene hierarchy
	void OnGUI () 
	{
		GUI.skin = skin;

		GUILayout.BeginHorizontal();
		GUILayout.Space(150);
		GUILayout.BeginVertical();
		GUILayout.Space(16);

		OnGUI_Maps();

		GUILayout.EndVertical();
		GUILayout.BeginHorizontal ();
		GUILayout.BeginVertical();
		GUILayout.Space(16);

		OnGUI_Races();

		GUILayout.EndHorizontal();
		GUILayout.EndVertical();
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		GUILayout.Space(150);
		GUILayout.BeginVertical();
		GUILayout.Space(40);

		OnGUI_Mods();

		GUILayout.Space(16);

		if (GUILayout.Button("Start", GUILayout.Height(32)))
		{
			// IndexOf gives -1 when the saved scene name is missing or not listed; clamping to 0
			// falls back to the first scene.
			int mapId = Mathf.Max(0, System.Array.IndexOf(mapScenes, PlayerPrefs.GetString("LaunchMap")));
			Application.LoadLevel(mapScenes[mapId]);
		}

		GUILayout.EndVertical();
		GUILayout.EndHorizontal();
	}

	void OnGUI_Maps()
	{
		GUILayout.BeginVertical();

		GUILayout.Label("Maps");

		int mapId = Mathf.Max(0, System.Array.IndexOf(mapScenes, PlayerPrefs.GetString("LaunchMap")));
		mapId = GUILayout.SelectionGrid(mapId, mapNames, 1, "toggle");
		// Writing back on every pass also stores the first scene on first launch.
		PlayerPrefs.SetString("LaunchMap", mapScenes[mapId]);

		GUILayout.EndVertical();
	}

	void OnGUI_Races()
	{
		GUILayout.BeginVertical();

		GUILayout.Label("Races");

		int raceId = PlayerPrefs.GetInt("CurrentRace", 0);
		raceId = GUILayout.SelectionGrid(raceId, raceNames, 1, "toggle");
		PlayerPrefs.SetInt("CurrentRace", raceId);

		GUILayout.EndVertical();
	}

	void OnGUI_Mods()
	{
		GUILayout.BeginHorizontal();

		//generate all the combinations
		List<string> names = new List<string>();
		List<string> keys = new List<string>();
		foreach(string type in typeStrings)
			foreach(string group in groupStrings)
			foreach(string level in levelStrings)
			{
			// Loops nest as type, then group, then level, so a key's index is type*9 + group*3 +
			// level.
			keys.Add(string.Format("{0}_{1}_{2}_{3}", baseString, type, group, level));
			names.Add(string.Format("{0} {1} {2}", type, group, level));
		}

		string[] nameArray = names.ToArray();
		string[] keyArray = keys.ToArray();

		string[] modStrings = new string[] { "Front Mod", "Middle Mod", "Rear Mod" };
		string[] prefStrings = new string[] { "PlayerCar_FrontMod", "PlayerCar_MiddleMod", "PlayerCar_RearMod" };

		//for each mod...
		for(int i = 0; i < modStrings.Length; i++)
		{
			//we want to convert it into three indicies, one for each of type, group, level
			int activeIndex = Mathf.Max(0, System.Array.IndexOf(keyArray, PlayerPrefs.GetString(prefStrings[i])));
			// Inverts the loop order: CarMod_Power_B_Lvl3 sits at index 14, giving level 14%3=2,
			// group (14/3)%3=1 and type 14/9=1. An unknown saved key gives -1, clamped to 0, which
			// is Boost A Lvl1.
			int levelId = activeIndex % 3;
			int groupId = (activeIndex / 3) % 3;
			int typeId = (activeIndex / 9);

			GUILayout.BeginVertical();

			GUILayout.Label(modStrings[i]);
			GUILayout.BeginHorizontal();

			typeId = GUILayout.SelectionGrid(typeId, typeStrings, 1, "toggle");
			groupId = GUILayout.SelectionGrid(groupId, groupStrings, 1, "toggle");
			levelId = GUILayout.SelectionGrid(levelId, levelStrings, 1, "toggle");
			string key = string.Format("{0}_{1}_{2}_{3}", baseString, typeStrings[typeId], groupStrings[groupId], levelStrings[levelId]);
			
			PlayerPrefs.SetString(prefStrings[i], key);
			
			GUILayout.EndHorizontal();
			GUILayout.EndVertical();
			GUILayout.Space(16);
		}
	
		GUILayout.EndHorizontal();
	}
}
