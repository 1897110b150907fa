using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RaceController : MonoBehaviour
{
    private readonly List<RaceCompeditor> compeditors = new List<RaceCompeditor>();

    public List<RaceCheckpoint> checkpoints = new List<RaceCheckpoint>();
    public int laps;

    public RacePlayerCar playerCar;
    public GUIStyle style;

    // Track if the race has actually started
    private bool raceStarted;

    // Track whether we should be showing the countdown
    private bool showCountdown;

    // Should we be updating the place counter?
    private bool updatePlaceCounter;

    public RaceSpline spline;

    // Countdown timers
    private string countdownString;

    // Stores whether or not the race has been finished yet
    private bool isFinished;

    // Track the start time of the race
    private float startTime;

    public RaceCheckpoint FirstCheckpoint
    {
        get { return checkpoints.Count > 0 ? checkpoints[0] : null; }
    }

    // Get a race time 
    public float RaceTime
    {
        get { return raceStarted ? Time.timeSinceLevelLoad - startTime : 0f; }
    }

    // Get a start time
    public float StartTime
    {
        get { return raceStarted ? startTime : Time.timeSinceLevelLoad; }
    }

    // Get the competitors (in the place order)
    public RaceCompeditor[] Compeditors
    {
        get { return compeditors.ToArray(); }
    }

    public string CountdownString
    {
        get { return countdownString; }
    }

    public bool ShowCountdown
    {
        get { return showCountdown; }
    }

    // Adds the checkpoints
    public void AddCheckpoints(GameObject[] sortedCheckpointObjs)
    {
        if (sortedCheckpointObjs == null)
        {
            return;
        }

        for (int i = 0; i < sortedCheckpointObjs.Length; i++)
        {
            RaceCheckpoint checkpoint = sortedCheckpointObjs[i].GetComponentInChildren<RaceCheckpoint>();

            if (checkpoint != null)
            {
                // Verify there is a spline
                if (spline != null)
                {
                    checkpoint.lapProgress = spline.GetNearestT(checkpoint.transform.position);
                }

                checkpoints.Add(checkpoint);
            }
        }
    }

    // Setup and begin the race
    public void Start()
    {

        isFinished = false;
        updatePlaceCounter = false;

        if (playerCar)
            playerCar.Register(this);

        StartCoroutine(Coroutine_Countdown());

        compeditors.Sort();

        // Update compeditors every second
        InvokeRepeating("UpdatePlace", 1f, 1f);
    }

    // Update the compeditors
    public void UpdatePlace()
    {
        if (updatePlaceCounter)
        {
            compeditors.Sort();
        }
    }

    // Coroutine for countdown
    private IEnumerator Coroutine_Countdown()
    {
        SetCarsLocked(true);
        showCountdown = true;
        // Count down 3, 2, 1 and then begin the race
        const int startFrom = 3;

        for (int i = startFrom; i >= 0; )
        {
            if (i != 0)
            {
                countdownString = i.ToString();
            }
            else
            {
                // Start the race!
                updatePlaceCounter = true;
                SetCarsLocked(false);
                countdownString = "Go!";
                raceStarted = true;
                startTime = Time.timeSinceLevelLoad;
            }

            yield return new WaitForSeconds(1f);
            countdownString = string.Empty;
            i--;
        }

        showCountdown = false;
    }

    public void OnGUI_Nah()
    {
        OnGUI_ProgressBox();
        OnGUI_Countdown();
        OnGUI_RaceComplete();

        if (GUI.Button(new Rect(Screen.width - 80, Screen.height - 25, 80, 25), "Exit to Lab"))
        {
            Application.LoadLevel(0);
        }
    }

    private void OnGUI_ProgressBox()
    {
        // Display for a little bit, then remove it
        if (isFinished)
            return;

        // Start with a UI progress bar for this
        const float wWidth = 8;
        const float wHeight = 24;

        GUI.Box(new Rect(Screen.width * 0.9f, Screen.height * 0.1f, wWidth, Screen.height * 0.8f), string.Empty);

        // Draw the boxes (for now) in order of progress, starting at the top
        foreach (RaceCompeditor compeditor in compeditors)
        {
            float wStart = Screen.width * 0.9f + wWidth;
            float hStart = (Screen.height * 0.7f - wHeight) * (1f - compeditor.Progress) + Screen.height * 0.2f;

            GUI.Box(
                new Rect(wStart, hStart, 64, wHeight),
                compeditor.name);
        }

        int playerPlace = GetPlayerPlace();
        string place = playerPlace == 1 ? "1st" : playerPlace == 2 ? "2nd" : playerPlace == 3 ? "3rd" : playerPlace + "th";

        // Draw a place-box at the top right
        string placeString = string.Format("{0}/{1}", place, compeditors.Count);
        const float placeWidth = 128;
        const float placeHeight = 128;

        GUI.Box(
            new Rect(Screen.width * 0.9f, Screen.height * 0.04f, placeWidth, placeHeight),
            placeString,
            this.style);
    }

    public int GetPlayerPlace()
    {
        int playerPlace = 1;
        if (playerCar != null)
        {
            RaceCompeditor playerCompeditor = playerCar.GetComponent<RaceCompeditor>();
            if (playerCompeditor != null)
            {
                playerPlace = compeditors.IndexOf(playerCompeditor) + 1;
            }
        }

        return playerPlace;
    }

    public void OnGUI_Countdown()
    {
        // Display in the form
        if (!showCountdown)
            return;

        const float boxWidth = 128;
        const float boxHeight = 64;

        GUI.Box(
            new Rect((Screen.width - boxWidth) * 0.5f, (Screen.height - boxHeight) * 0.25f, boxWidth, boxHeight),
            countdownString,
            this.style);
    }

    public void OnGUI_RaceComplete()
    {
        // Display in the form
        if (!isFinished)
            return;

        int playerPlace = GetPlayerPlace();
        string place = playerPlace == 1 ? "1st" : playerPlace == 2 ? "2nd" : playerPlace == 3 ? "3rd" : playerPlace + "th";

        string placeString = string.Format("Race Complete!\nYou came {0}!", place);
        const float boxWidth = 400;
        const float boxHeight = 128;

        GUI.Box(
            new Rect((Screen.width - boxWidth) * 0.5f, (Screen.height - boxHeight) * 0.25f, boxWidth, boxHeight),
            placeString,
            this.style);
    }

    private void SetCarsLocked(bool locked)
    {
        foreach (RaceCompeditor c in compeditors)
        {
            c.transform.SendMessage("SetCarLocked", locked);
        }
    }

    public void PlayerFinished()
    {
        Debug.Log("RaceController: PlayerFinished");
        if (!isFinished)
        {
            isFinished = true;

            if (PlayerStats.Instance != null)
                PlayerStats.Instance.OnRaceFinished();
        }
    }

    // Adds the compeditors found on the given objects
    public void AddCompeditors(GameObject[] opponents)
    {
        if (opponents == null)
        {
            return;
        }

        foreach (GameObject opponent in opponents)
        {
            if (opponent == null)
                continue;

            RaceCompeditor compeditor = opponent.GetComponentInChildren<RaceCompeditor>();

            if (compeditor != null)
            {
                compeditor.Register(this);
                compeditors.Add(compeditor);
            }
        }
    }
}
