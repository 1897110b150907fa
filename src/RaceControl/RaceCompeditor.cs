using System;
using UnityEngine;

public class RaceCompeditor : RaceControllerItem, IComparable<RaceCompeditor>
{
    private const bool cheatCheckpoints = false;

    private int nextNextCheckpointId;
    private int nextCheckpointId;
    private float lapProgress;
    private float finishTime = float.MaxValue;
    private int lap;
    
    public  string       carName;

    // Determine if we missed a checkpoint
    public bool HasMissedCheckpoint
    {
        get { return CheckHasMissedCheckpoint(); }
    }

    // The current lap closest lap we are on
    public int Lap
    {
        get { return lap; }
    }

    // The current lap progress we are on
    public float LapProgress
    {
        get { return lapProgress; }
    }

    // The current progress (both lap and within the lap)
    public float Progress
    {
        get
        {
            return Mathf.Clamp01((lapProgress + lap) / Laps);
        }
    }

    public bool IsFinished { get { return lap >= Laps; } }

    public RaceCheckpoint NextNextCheckpoint
    {
        get { return HasCheckpoints ? Controller.checkpoints[nextNextCheckpointId] : null; }
    }

    public RaceCheckpoint NextCheckpoint
    {
        get { return HasCheckpoints ? Controller.checkpoints[nextCheckpointId] : null; }
    }

    public RaceCheckpoint PrevCheckpoint
    {
        get { return HasCheckpoints ? Controller.checkpoints[PrevCheckpointId] : null; }
    }

    private int PrevCheckpointId
    {
        get
        {
            return HasCheckpoints ?
                (nextCheckpointId > 0 ? nextCheckpointId - 1 : Controller.checkpoints.Count - 1) :
                0;
        }
    }

    public float FinishTime
    {
        get { return finishTime; }
    }

	public float StartTime
	{
		get {return Controller.StartTime;}
	}

    public bool HasCheckpoints
    {
        get { return !IsFinished && Controller != null && Controller.checkpoints.Count > 0; }
    }

    public int Laps
    {
        get { return Controller != null ? Controller.laps : 0; }
    }

    public int Checkpoints
    {
        get { return HasCheckpoints ? Controller.checkpoints.Count : 0; }
    }

    public void Start ()
    {
        if(gameObject.tag == "Player")
        {
            if(SocialManager.Instance != null)
            {
                carName = SocialManager.Instance.GetCallSign();

            }else
            {
                Debug.Log("This is the car and I don't have a name");
            }
        }
    }

    // Determine if we missed a checkpoint
    private bool CheckHasMissedCheckpoint()
    {
        if (IsFinished)
            return false;

        RaceCheckpoint nextCheckpt = NextCheckpoint;
        RaceCheckpoint prevCheckpt = PrevCheckpoint;

        float resumeFudgeFactor = 0.00001f;

        // if our lap progress is less than the next checkpoint's lap progress then
        // we have not yet passed the checkpoint
        if ( lapProgress < nextCheckpt.lapProgress - resumeFudgeFactor )
            return false;

        // if our lap progress is greater than the previous checkpoint's lap progress and
        // our lap progress is less than the next checkpoint's lap progress then we are 
        // between checkpoints
        if ( prevCheckpt != null 
          && prevCheckpt.lapProgress >= nextCheckpt.lapProgress
          && (lapProgress >= prevCheckpt.lapProgress 
          || lapProgress < nextCheckpt.lapProgress - resumeFudgeFactor))
            return false;

        // we have a problem
        return true;
    }
    public override void Register(RaceController _controller)
    {
        base.Register(_controller);
        this.nextCheckpointId = 0;
        nextNextCheckpointId = HasCheckpoints ? (nextCheckpointId + 1) % Checkpoints : 0;
    }

    // On a checkpoint, handle all the nitty gritty
    public void ReachCheckpoint(RaceCheckpoint checkpoint)
    {
        if (checkpoint == NextCheckpoint)
        {
            nextCheckpointId++;

            // If we've reached the end of our laps (don't count the last one)
            if (nextCheckpointId >= Controller.checkpoints.Count && lap < Controller.laps)
            {
                // Update lap count 
                lap++;
                lapProgress = 0f;
                // Restart the checkpoint count
                nextCheckpointId = 0;
            }

            nextNextCheckpointId = HasCheckpoints ? (nextCheckpointId + 1) % Checkpoints : 0;

            // Update the progress to now
            lapProgress = CalcProgress();
            
            // If we're finished, update the finish time
            if (IsFinished)
            {
                finishTime = Controller.RaceTime;
            }
        }
    }

    // Update our lap progress and time remaining
    public void Update()
    {
        // Update lap progress
        lapProgress = CalcProgress();
    }

    // Calculate the lap progress
    private float CalcProgress()
    {
        if (IsFinished)
            return 1f;

        RaceCheckpoint prevCheckpt = PrevCheckpoint;
        RaceCheckpoint nextCheckpt = NextCheckpoint;
        RaceSpline spline = Controller.spline;

        if (nextCheckpt != null && spline != null)
        {
            // Start index
            bool onNewLap = lapProgress > prevCheckpt.lapProgress && prevCheckpt.lapProgress >= nextCheckpt.lapProgress;

            // Start from our current lap progress
            int nextIndex = lap + (onNewLap ? 1 : 0);
            float startT = lapProgress + lap;

            // Next checkpoint progress
            float nextT = Math.Min(Laps, nextCheckpt.lapProgress + nextIndex);

            int nextTLap = this.lap;
            float nextNearestT = spline.GetNearestT(transform.position, spline.steps, startT, nextT);

            float lapDiff = nextNearestT - lapProgress;
            if (lapDiff < -0.5)
            {
                nextTLap = this.lap + 1;
            }
            else if (lapDiff > 0.5)
            {
                nextTLap = this.lap - 1;
            }

            float lapT = Mathf.Clamp(nextNearestT + nextTLap, 0f, Laps);

            // Clamping to the start index should keep us progressing forwards along the spline.
            // It will mean that we can't 'go around a corner' that twists back, but that shouldn't happen on an ordinary circuit
            float finalT = Mathf.Clamp(lapT, startT, nextT);

            return finalT % 1f;
        }

        return 0f;
    }

    // If we did not have a spline, use linear interpolation between the two (there will be more issues)
    private float CalcCheckpointDist()
    {
        if (IsFinished)
            return 1f;

        Vector3 checkpointDist = NextCheckpoint.transform.position - PrevCheckpoint.transform.position;

        float mag = checkpointDist.magnitude;
        Vector3 normCheckpointDist = checkpointDist / mag;
        return Mathf.Clamp(Vector3.Dot(transform.position - PrevCheckpoint.transform.position, normCheckpointDist), 0f, mag);
    }

    // Okay, this one sounds odd. Get the distance from the nearest spline progress 
    // From current progress, and distance to our race position?
    public float GetRaceOffset()
    {
        Vector3 nearestPosition = Controller.spline.GetPoint(lapProgress);

        return Vector3.Distance(nearestPosition, transform.position);
    }

    public int CompareTo(RaceCompeditor other)
    {
        // If we're finished, compare results
        if (IsFinished)
        {
            return finishTime.CompareTo(other.finishTime);
        }

		if(Mathf.Abs(Progress - other.Progress) > float.Epsilon)
		{
	        // Otherwise, compare progress
	        return -Progress.CompareTo(other.Progress);
		}

		// Edge case, same progress. 
		// Happens with no checkpoints and cars on top of one another
		if(HasCheckpoints)
		{
			// Return the closer to the next checkpoint is the driver with greater progress
			float pointDist = Vector3.Distance(transform.position, NextCheckpoint.transform.position);
			float otherPointDist = Vector3.Distance(other.transform.position, NextCheckpoint.transform.position);

			return pointDist.CompareTo(otherPointDist);
		}

		// Compare by ID in a last ditch effort
		return GetInstanceID().CompareTo(other.GetInstanceID());
    }

    public void ResetCompeditor()
    {
        ResetCompeditorOffset(0f);
    }

    public void ResetCompeditorOffset(float offset)
    {
        const float speedMul = 0.5f;
        
        transform.position = Controller.spline.GetPoint(lapProgress + offset);
        transform.rotation = Quaternion.LookRotation(Controller.spline.GetTangent(lapProgress+offset));
        rigidbody.velocity = transform.forward * rigidbody.velocity.magnitude * speedMul;

        //$HACK - need to always place car above terrain when no longer on race (trying to get some reset behaviour)
        if (Terrain.activeTerrain)
        {
            float newX = transform.position.x;
            float newY = Terrain.activeTerrain.SampleHeight(transform.position) + Terrain.activeTerrain.transform.position.y;
            float newZ = transform.position.z;

            transform.position = new Vector3(newX, Mathf.Max(transform.position.y, newY), newZ);
        }
    }

    // $HACK - draw a line from the car to the spline so we have a better idea of where it's going
    //         to get us
    private void OnDrawGizmos()
    {
        Vector3 splinePoint = Controller.spline.GetPoint(lapProgress);
        Gizmos.color = Color.red;
        Gizmos.DrawLine(transform.position, splinePoint);
    }
}
