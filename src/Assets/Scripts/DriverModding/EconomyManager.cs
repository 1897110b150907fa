/*
 * Keeps the player's progress as static helpers over PlayerPrefs, so every value lives in
 * persisted key-value storage rather than in fields. Race keys follow "m{map}r{race}" with 1-based
 * map and race numbers. The suffixes "_bestPlace", "_foundPod{n}" (n is a 0-based pod id),
 * "_unlocked" and "_Researched" are appended to race, map or mod keys. Supporter totals are
 * recomputed on each read by summing best placings race by race, then map by map. Mod keys are
 * built from pod counts taken from a PodToResearchData asset, and unlock state is recorded by
 * whether a key exists, not by its value.
 */
using UnityEngine;
using System.Collections.Generic;

public class EconomyManager : MonoBehaviour {

	/// <summary>
	/// These counts bound the loops below: map and race numbers in keys run from 1 to the count,
	/// and pod ids run from 0 to the count minus 1.
	/// </summary>
	private const int numMaps = 4;
	private const int numRaces = 3;
	private const int numPods = 3;
	
	private static Dictionary<string, int> valueCache;
	
	public static int NumMaps { get { return numMaps;}}
	public static int NumPods { get { return numPods;}}
	public static int NumRaces { get { return numRaces;}}
	
	/// <summary>
	/// 6 is the reward for first place in GetSupportersForRace, and a map has three races, so 3 × 6
	/// = 18 per map.
	/// </summary>
	public static int MaxSupportersPerRace { get { return 6;}}
	public static int MaxSupportersPerMap { get { return 18;}}
	public static int SupportersToUnlockNextMap { get { return 16;}}
	
	public static int Cash { 
		get {
			// Returns 0 when the key has never been written, because GetInt defaults to 0.
			return PlayerPrefs.GetInt("Economy_Cash");
		}
		set {
			PlayerPrefs.SetInt("Economy_Cash", value);
		}
	}
	
	public static int TotalSupporters {
		get { return GetTotalSupporters(); }
	}
	
	/// <summary>
	/// Sums maps 1 to 4, so with every race won the total is 4 × 18 = 72.
	/// </summary>
	public static int GetTotalSupporters()
	{
		int total = 0;
		for(int i=0; i<numMaps; i++) {
			total += GetSupportersForMap(i +1);
		}
		
		return total;
	}
	
	
	/// <summary>
	/// Takes a 1-based map number and adds up its races 1 to 3.
	/// </summary>
	public static int GetSupportersForMap(int map)
	{
		int total = 0;
		for(int i=0; i<numRaces; i++) {
			total += GetSupportersForRace(map, i + 1);
		}
		return total;
	}
	
	
	/// <summary>
	/// For example, map 2 and race 3 give "m2r3", the prefix of every per-race key.
	/// </summary>
	public static string GetKeyForRace(int map, int race)
	{
		return string.Format("m{0}r{1}", map, race);
	}
	/// <summary>
	/// Map 1 gives "Map1". IsMapUnlocked and UnlockMap append "_unlocked" to this, which matches
	/// GetMapUnlockedKey.
	/// </summary>
	public static string GetKeyForMap(int map)
	{
		return string.Format("Map{0}", map);
	}
	
	public static int GetSupportersForRace(int map, int race)
	{
		return GetSupportersForRace(GetKeyForRace(map, race));
	}
	
	
	/// <summary>
	/// Reads the stored best placing, which is 0-based. A missing key reads as int.MaxValue and
	/// matches no case, so a race never placed in gives 0. Placing 0 gives 6, 1 gives 5, 2 gives 3,
	/// and any other value gives 0.
	/// </summary>
	public static int GetSupportersForRace(string raceKey)
	{
		int supportersForRace = 0;
		
		int bestPlacing = PlayerPrefs.GetInt(raceKey + "_bestPlace", int.MaxValue);
		switch(bestPlacing)
		{
		case 0: // 1st
			supportersForRace = 6; // Wins 6 supporters
			break;
		case 1: // 2nd
			supportersForRace = 5; // Wins 5 supporters
			break;
		case 2: // 3rd
			supportersForRace = 3; // Wins 3 supporters
			break;
		}
		
		return supportersForRace;
	}
	
	public static void AssignSupportersForPlace(int map, int race, int place)
	{
		AssignSupportersForPlace(GetKeyForRace(map, race), place);
	}
	
	/// <summary>
	/// Supporters are never stored directly. Only the best placing is saved, and supporter counts
	/// are derived from it when read.
	/// </summary>
	public static void AssignSupportersForPlace(string raceKey, int place)
	{
		// don't earn supporters if came last
		if(place > 2) { return; }
		
		// Taking the minimum keeps the better result: a stored 2 and a new 0 store 0, while a
		// stored 0 and a new 1 keep 0.
		string bestPlacePrefName = raceKey + "_bestPlace";
		// Only assign if it is a better placing than before
		
		PlayerPrefs.SetInt(bestPlacePrefName, Mathf.Min(PlayerPrefs.GetInt(bestPlacePrefName, int.MaxValue), place));
		
		// TotalSupporters rereads every race key, so the logged total already includes this
		// placing.
		Debug.Log(string.Format("Economy: supporters updated for map {0}, global total is now {1}", raceKey, TotalSupporters));
	}
	
	/// <summary>
	/// Returns int.MaxValue when the race has no recorded placing.
	/// </summary>
	public static int GetBestPlace(string raceKey)
	{
		string bestPlacePrefName = raceKey + "_bestPlace";
		
		return PlayerPrefs.GetInt(bestPlacePrefName, int.MaxValue);
	}
	
	/// <summary>
	/// Pod ids are 0-based, and a found pod is stored as 1 under "{raceKey}_foundPod{podId}".
	/// </summary>
	public static void AssignFoundPod(string raceKey, int podId)
	{
		string podPref = raceKey + "_foundPod" + podId;
		// save which pods are found
		PlayerPrefs.SetInt(podPref, 1);
	}
	
	
	/// <summary>
	/// Deletes the key rather than writing 0. HasPodBeenFound treats both as not found.
	/// </summary>
	public static void UnassignFoundPod(string raceKey, int podId)
	{
		string podPref = raceKey + "_foundPod" + podId;
		// remove from persistence
		PlayerPrefs.DeleteKey(podPref);
	}
	
	
	
	public static int GetNumPodsForRace(int map, int race)
	{
		return GetNumPodsForRace(GetKeyForRace(map, race));
	}
	
	/// <summary>
	/// Counts found pods across races 1 to 3 of the map, so the result is at most 3 × 3 = 9.
	/// </summary>
	public static int GetNumPodsForMap(int map)
	{
		int total = 0;
		for(int i=1; i<=numRaces; i++) {
			total += GetNumPodsForRace(GetKeyForRace(map, i));
		}
		return total; 
	}
	
	/// <summary>
	/// Checks pod ids 0, 1 and 2, so the result is 0 to 3.
	/// </summary>
	public static int GetNumPodsForRace(string raceKey)
	{
		int podsFound = 0;
		for(int i=0; i<numPods; i++) {
			if(HasPodBeenFound(raceKey, i)) {
				podsFound+=1;
			}
		}
		
		return podsFound; 
	}
	
	public static bool HasPodBeenFound(string raceKey, int podId)
	{
		// Any nonzero stored value counts as found, and a missing key reads as 0.
		string podPref = raceKey + "_foundPod" + podId;
		
		return ! (PlayerPrefs.GetInt(podPref, 0) == 0);
	}
	
	/// <summary>
	/// Clears every PlayerPrefs key, not just economy data, so callsign and login entries are
	/// removed too.
	/// </summary>
	public static void DeleteAllKeys()
	{
		PlayerPrefs.DeleteAll();
	}
	
	/// <summary>
	/// Returns the same string as GetKeyForMap(mapId) plus "_unlocked". GetRaceUnlockedKey likewise
	/// equals GetKeyForRace plus "_unlocked".
	/// </summary>
	public static string GetMapUnlockedKey(int mapId)
	{
		return string.Format("Map{0}_unlocked", mapId);
	}
	
	public static string GetRaceUnlockedKey(int map, int race)
	{
		return string.Format("m{0}r{1}_unlocked", map, race);
	}
	
	public static void UnlockRace(string raceKey)
	{
		PlayerPrefs.SetInt(raceKey + "_unlocked",1);
	}
	
	/// <summary>
	/// Unlock state is whether the key exists, and the stored value is never read, which is why
	/// Lock deletes the key instead of writing 0.
	/// </summary>
	public static bool IsMapUnlocked(string mapKey)
	{
		return PlayerPrefs.HasKey(mapKey + "_unlocked");
	}
	
	public static bool IsRaceUnlocked(string raceKey)
	{
		return PlayerPrefs.HasKey(raceKey + "_unlocked");
	}
	
	public static void UnlockMap(string mapKey)
	{
		PlayerPrefs.SetInt(mapKey + "_unlocked",1);
	}
	
	public static void Unlock(string key)
	{
		PlayerPrefs.SetInt(key + "_unlocked",1);
	}
	
	public static void Lock(string key)
	{
		PlayerPrefs.DeleteKey(key + "_unlocked");
	}
	
	
	
	/// <summary>
	/// Lower-cases the scene name so the match ignores case, and returns 0 for any scene other than
	/// the four map scenes.
	/// </summary>
	public static int GetMapIdForScene(string sceneName)
	{
		switch(sceneName.ToLower())
		{
		case "5_map1":
			return 1;
		case "6_map2":
			return 2;
		case "7_map3":
			return 3;
		case "8_map4":
			return 4;
		}
		return 0;
	}
	
	public static bool HasModBeenUnlocked(string modKey)
	{
		return PlayerPrefs.HasKey(modKey + "_unlocked");
	}
	
	/// <summary>
	/// Counts found pods whose family and type both equal podType's. It walks the maps, races and
	/// pods of the data asset rather than the numMaps, numRaces and numPods constants. Array
	/// indices become 1-based map and race numbers for the key, while the pod index is used
	/// directly as the 0-based pod id.
	/// </summary>
	public static int GetPodCount(PodToResearchData dataPrefab, PodToResearchData.PodData podType)
	{
		int count = 0;
		for(int i=0; i<dataPrefab.Maps.Length; i++)
		{
			PodToResearchData.MapPodData mapPodData = dataPrefab.Maps[i];
			for(int raceId=0; raceId<mapPodData.Races.Length; raceId++)
			{
				PodToResearchData.RacePodData racePodData = mapPodData.Races[raceId];
				for(int podId=0; podId<racePodData.Pods.Length; podId++)
				{
					PodToResearchData.PodData pod = racePodData.Pods[podId];
					
					if(podType.podFamily != pod.podFamily) { continue; }
					if(podType.podType != pod.podType) { continue; }
					
					string raceKey = EconomyManager.GetKeyForRace(i+1, raceId+1);
					if(HasPodBeenFound(raceKey, podId))
					{
						count++;
					}
				}
			}
		}
		return count;
	}

	
	/// <summary>
	/// For example, ("Boost", "C", 3) gives "CarMod_Boost_C_Lvl3".
	/// </summary>
	public static string GetKeyForMod(string typeName, string familyName, int level)
	{
		return string.Format("CarMod_{0}_{1}_Lvl{2}", typeName, familyName, level);
	}
	
	// Determines the name of a mod upgrade given the current finished pods.
	// returns it for player to create in-game
	// Assumes it is starting from a locked mod.
	public static string GetKeyForModPod(PodToResearchData podData, PodToResearchData.PodData pod)
	{
		// find the total number of pods in this af x category
		int podCount = EconomyManager.GetPodCount(podData, pod) + 1;
		
		// The level is one more than the number of matching pods already found. For example, with
		// one Power pod of family A found, the key is "CarMod_Power_A_Lvl2".
		return EconomyManager.GetKeyForMod( // construct the model needed
				EconomyManager.CalcModTypeName(pod.podType),
				EconomyManager.CalcModFamilyName(pod.podFamily),
				podCount
			);
		
	}
	
	/// <summary>
	/// A value other than A, B or C returns "INVALID", and that string then becomes part of the mod
	/// key.
	/// </summary>
	public static string CalcModFamilyName(HudModButton.ModFamily modFamily)
	{
		switch(modFamily) // Work out type of mod 
		{
		case HudModButton.ModFamily.ModFamilyA:
			return "A";
		case HudModButton.ModFamily.ModFamilyB:
			return "B";
		case HudModButton.ModFamily.ModFamilyC:
			return "C";
		}
		return "INVALID";
	}
	
	public static string CalcModTypeName(CarModData.Type modType)
	{
		switch(modType) // Work out type of mod 
		{
		case CarModData.Type.Boost:
			return "Boost";
		case CarModData.Type.Handling:
			return "Handling";
		case CarModData.Type.Power:
			return "Power";
		}
		return "INVALID";
	}
	
	/// <summary>
	/// Marks pods 0 to 2 of every race on maps 1 to 4 as found, which is 4 × 3 × 3 = 36 keys.
	/// </summary>
	public static void CheatGiveAllPods()
	{
		for(int i=0; i<numMaps; i++)
		{
			for(int raceId=0; raceId<numRaces; raceId++)
			{
				for(int podId=0; podId<numPods; podId++)
				{
					string raceKey = EconomyManager.GetKeyForRace(i+1, raceId+1);
					AssignFoundPod(raceKey, podId);
				}
			}
		}
	}
	
	/// <summary>
	/// Sets levels 1 to 3 for all nine type-family pairs, unlocking levels up to modLevel and
	/// locking the rest. A modLevel of 2 unlocks Lvl1 and Lvl2 and locks Lvl3, and 0 locks all 27
	/// keys.
	/// </summary>
	public static void CheatGiveAllMods(int modLevel)
	{
		string[] modFamilies = new string[] {
			"A", "B", "C"
		};
		string[] modTypes = new string[] {
			"Boost", "Handling", "Power"
		};
		
		for(int m=0; m<modFamilies.Length; m++)
		{
			for(int mo=0; mo<modTypes.Length; mo++)
			{
				for(int l = 1; l<= 3; l++)
				{
					
					string modId = GetKeyForMod(modTypes[mo], modFamilies[m], l);
					if(l <= modLevel)
					{
						Unlock(modId);
					}
					else
					{
						Lock(modId);
					}
				}
			}
		}
	}
	
	// Has the user previously opened the diagnostic minigame for this car mod (any family, level, etc)
	public static bool IsMinigameCompleteForMod(string modId)
	{
		// Only the key's existence matters. SetMinigameCompleteForMod writes it, and among the
		// shown code only DeleteAllKeys removes it.
		return PlayerPrefs.HasKey(modId + "_Researched");
	}
	
	/* indicato this car mode has been researched for and don't run the minigame any more.
	 */
	public static void SetMinigameCompleteForMod(string modId)
	{
		PlayerPrefs.SetInt(modId + "_Researched",1);
	}
	
	/* User's chosen two-part callsign, supplied by the first game menu.
	 */
	public static void SetCallSign( string name1, string name2 )
	{
		// The two parts are stored under separate keys, and HasCallSign checks only the first.
		PlayerPrefs.SetString ("CallSign1", name1);
		PlayerPrefs.SetString ("CallSign2", name2);
	}
	
	public static bool HasCallSign()
	{
		return PlayerPrefs.HasKey("CallSign1");
	}
	
	public static string GetCallSign1()
	{
		return PlayerPrefs.GetString("CallSign1");
	}
	
	public static string GetCallSign2()
	{
		return PlayerPrefs.GetString("CallSign2");
	}
	
	public static string GetCallSignComplete()
	{
		// Joins the two parts with a single space; a part that was never set reads as an empty
		// string.
		return EconomyManager.GetCallSign1() + " " + EconomyManager.GetCallSign2();
	}
	
	/// <summary>
	/// Checks whether a user name has been stored, which is tracked separately from whether a login
	/// has been recorded.
	/// </summary>
	public static bool HasSOLMERENUserName()
	{
		return PlayerPrefs.HasKey("SOLMERENUserName");
	}
	
	public static string GetSOLMERENUserName()
	{
		return PlayerPrefs.GetString("SOLMERENUserName");
	}
	public static void SetSOLMERENUsername(string name)
	{
		PlayerPrefs.SetString("SOLMERENUserName", name);
	}
	public static bool HasSOLMERENUserLoggedIn()
	{
		return PlayerPrefs.HasKey("SOLMERENUserLoggedIn");
	}
	public static void SetSOLMERENUserLoggedIn()
	{
		// HasSOLMERENUserLoggedIn checks only that the key exists, so the "yes" value itself is
		// never read.
		PlayerPrefs.SetString("SOLMERENUserLoggedIn", "yes");
	}
	public static void SetCurrentLoginStatus(string status)
	{
		PlayerPrefs.SetString("SOLMERENCurrentLoginStatus", status);
	}
	public static string GetCurrentLoginStatus()
	{
		// Returns "error:" when no status has been stored yet.
		if(!PlayerPrefs.HasKey("SOLMERENCurrentLoginStatus")) { return "error:"; }
		return PlayerPrefs.GetString("SOLMERENCurrentLoginStatus");
	}
	
	/// <summary>
	/// SetTime and the three setters after it write under the caller's key exactly as given, with
	/// no suffix added.
	/// </summary>
	public static void SetTime(string name,float val)
	{
		PlayerPrefs.SetFloat (name,val);
	}
	
	public static void SetPlace(string name,int val)
	{
		PlayerPrefs.SetInt (name,val);
	}
	
	public static void SetPods(string name,int val)
	{
		PlayerPrefs.SetInt (name,val);
	}
	
	public static void SetSupporters(string name,int val)
	{
		PlayerPrefs.SetInt (name,val);
	}
	
}
