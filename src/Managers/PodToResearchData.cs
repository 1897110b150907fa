/*
 * Stores, as serializable nested data, three pod entries for each of three races on each of three
 * maps; each pod pairs a mod type with a mod family.
 */
using System;
using UnityEngine;

/// <summary>
/// PodToResearchData.cs
/// Holds the pods awarded for each race of each map.
/// </summary>
public class PodToResearchData : MonoBehaviour {
	public MapPodData map1;
	public MapPodData map2;
	public MapPodData map3;
	
	/// <summary>
	/// Builds a new three-element array from the map fields on every read, so assigning into the
	/// array does not change the fields.
	/// </summary>
	public MapPodData[] Maps {
		get {
			return new MapPodData[] { map1, map2, map3 };
		}
	}
	
	#region SerializableSections
	
	[Serializable]
	public class PodData {
		public CarModData.Type podType;
		public HudModButton.ModFamily podFamily;
		
		public PodData() {
		}
		
		public PodData(CarModData.Type type, HudModButton.ModFamily family) {
			podType = type;
			podFamily = family;
		}
	}
	
	[Serializable]
	public class RacePodData {
		public PodData pod0;
		public PodData pod1;
		public PodData pod2;
		public PodData[] Pods {
			get {
				return new PodData[] { pod0, pod1, pod2 };
			}
		}
	}
	
	[Serializable]
	public class MapPodData {
		public RacePodData race1;
		public RacePodData race2;
		public RacePodData race3;
		public RacePodData[] Races {
			get {
				return new RacePodData[] { race1, race2, race3 };
			}
		}
	}
	
	#endregion
}
