using UnityEngine;

public class RaceModPod : MonoBehaviour
{
    public int podId;

    private string RaceKey
    {
        get { return RaceData.Instance.raceKeyPrefix; }
    }

	// Make sure we should actually exist
	public void Start ()
	{
		if (!ShouldExist())
		{
			Debug.Log(string.Format("RaceModPod: destroying pod because {0} pod {1} is marked found", RaceKey, podId));
			Destroy(gameObject);
		}
	}

	// The player's car picks the pod up as it drives through
	public void OnTriggerEnter(Collider other)
	{
		if (other.attachedRigidbody != null && other.attachedRigidbody.GetComponent<RacePlayerCar>() != null)
		{
			Collect();
			Destroy(gameObject);
		}
	}

    // Gotta check if the pod exists
    private bool ShouldExist()
    {
        return !EconomyManager.HasPodBeenFound(RaceKey, podId);
    }

    public void Collect()
    {
        int raceNum = RaceData.Instance.RaceNumber - 1;
        int mapNum = RaceData.Instance.MapNumber - 1;

        PodToResearchData.PodData podData = RacePlayerModLoader.Instance.podToResearchData.Maps[mapNum].Races[raceNum].Pods[podId];
        string lKey = EconomyManager.GetKeyForModPod(RacePlayerModLoader.Instance.podToResearchData, podData);

		// Get the real world technology name from the string table
		string realTech;
		StringTable.Lookup(lKey, "realworldtechnology", out realTech);
		realTech = StringOps.ReplaceNewlines(realTech, "~p2~~c~");

        // Show sparky a message 
		string[] congrats = new string[] { "Nice Work!", "Congratulations!", "Awesome!", "Yes!", "OMG!" };
		SparkyWidget.ShowSparkyText(string.Format("{0} You found the {1} pod!~p3~",	congrats[Random.Range(0, congrats.Length)], realTech));

        // Assign to the store
        EconomyManager.AssignFoundPod(RaceKey, podId);
    }

}
