/*
 * Builds a closed or open Hermite spline from this object's child transforms. Each child gives a
 * point, and its forward vector scaled by localScale.z gives the tangent there. A global parameter
 * t from 0 to 1 spans the whole spline, and each segment covers 1/Count. The integer part of
 * t*Count picks the segment and the fraction is the local parameter. Nearest-point and nearest-t
 * queries cut each segment into straight chords and project onto them, so their accuracy depends
 * on the iteration count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lets Update run in the editor, so the point list and gizmos follow edits to the children.
/// </summary>
[ExecuteInEditMode]
public class RaceSpline : MonoBehaviour {
    /// <summary>
    /// Number of chords per segment, used for gizmo drawing and for the default query resolution.
    /// </summary>
    public int steps = 10;
    public float width = 1;
    /// <summary>
    /// When false, the last point has no successor: its index is clamped to itself, so that segment
    /// collapses to a single point.
    /// </summary>
    public bool closed = true;
    
    /// <summary>
    /// Children in hierarchy order. This list is refreshed only on enable and in edit-mode Update,
    /// so child changes during play are not picked up.
    /// </summary>
    private List<Transform> controlPoints = new List<Transform>();
	
	public void OnEnable() {
        UpdateSpline();
    }
    
    public void Update() {
        // Refreshes only in the editor outside play mode.
        if (!Application.isEditor || Application.isPlaying)   return;
        
        UpdateSpline();
    }
    
    private void UpdateSpline() {
        controlPoints.Clear();
        
        for (int j = 0; j < transform.GetChildCount(); j++) {
            Transform child = transform.GetChild(j);
            controlPoints.Add(child);
            // Overwrites each child's name with its index, e.g. cp0, cp1 and so on.
            child.name = "cp" + j;
        }
    }
    
    public bool ControlPointsValid() {
        if (controlPoints.Count < 2) return false;
        
        foreach (Transform t in controlPoints) {
            // Unity's null check also catches transforms that were destroyed after the list was
            // built.
            if (t == null) return false;
        }
        
        return true;
    }
    
    public void OnDrawGizmos() {
        if (!ControlPointsValid() || steps < 1) return;
        
        for (int j = 0; j < controlPoints.Count; j++) {
            // With 4 points, j=3 gives j2=0 when closed and j2=3 when open.
            int j2 = closed ? (j + 1) % controlPoints.Count : Mathf.Clamp(j + 1, 0, controlPoints.Count - 1);
            
            Vector3 p1 = controlPoints[j].position;
            Vector3 v1 = controlPoints[j].forward * controlPoints[j].localScale.z;
            
            Vector3 p2 = controlPoints[j2].position;
            Vector3 v2 = controlPoints[j2].forward * controlPoints[j2].localScale.z;
            
            Vector3 pp = p1;
            // Crossing the tangent with up gives a horizontal side vector, used to offset the edge
            // lines by half the width.
            Vector3 pw = Vector3.Cross(v1.normalized, Vector3.up);

            for (int s = 1; s <= steps; s++) {
                float t = (float)s/steps;

                Vector3 cp = Curves.Hermite(p1, v1, p2, v2, t);
                Vector3 co = Curves.HermiteTangent(p1, v1, p2, v2, t).normalized;
                Vector3 cw = Vector3.Cross(co, Vector3.up);
                
                // Shades the centre line by global t, from dark at the start toward white at the
                // end. For example, 4 points, j=1 and t=0.5 give 0.375.
                float segmentL = (t + j)/controlPoints.Count;
                
                Gizmos.color = new Color(segmentL, segmentL, segmentL, 1.0f);
                Gizmos.DrawLine(pp, cp);
                
                Gizmos.color = Color.white;
                Gizmos.DrawLine(pw * width /  2f + pp, cw * width / 2f + cp);
                Gizmos.DrawLine(pw * -width /  2f + pp, cw * -width / 2f + cp);
                Gizmos.DrawLine(cw * -width / 2f + cp, cw * width / 2f + cp);


                // Carries the previous sample forward so the next chord and edge lines join this
                // one.
                pp = cp;
                pw = cw;
            }
        }
    }

    public Vector3 GetNearestPoint(Vector3 from) {
        return GetNearestPoint(from, steps);
    }
    
    /// <summary>
    /// iterations is a float, so s/iterations divides as floats. With invalid points, the input
    /// position itself is returned.
    /// </summary>
    public Vector3 GetNearestPoint(Vector3 from, float iterations) {
        Vector3 nearestPoint = from;
        float nearestDistance = float.MaxValue;

        if (!ControlPointsValid() || iterations < 1) return nearestPoint;

        for (int j = 0; j < controlPoints.Count; j++) {
            int j2 = closed ? (j + 1)%controlPoints.Count : Mathf.Clamp(j + 1, 0, controlPoints.Count - 1);
            
            Vector3 p1 = controlPoints[j].position;
            Vector3 v1 = controlPoints[j].forward * controlPoints[j].localScale.z;
            
            Vector3 p2 = controlPoints[j2].position;
            Vector3 v2 = controlPoints[j2].forward * controlPoints[j2].localScale.z;
            
            Vector3 prevPoint = p1;
            
            for (int s = 1; s <= iterations; s++) {
                float t = s/iterations;
                
                Vector3 curPoint = Curves.Hermite(p1, v1, p2, v2, t);
                
                // Projects onto the straight chord, not the curve itself.
                Vector3 point = NearestPointToLine(from, prevPoint, curPoint);
                
                float dist = (from - point).sqrMagnitude;
                
                // The strict comparison keeps the earlier sample when two are equally close.
                if (nearestDistance > dist) {
                    nearestPoint = point;
                    nearestDistance = dist;
                }
                prevPoint = curPoint;
            }
        }
        
        return nearestPoint;
    }

    static Vector3 NearestPointToLine(Vector3 p, Vector3 p1, Vector3 p2) {
        var v = (p2 - p1);
        // Clamping keeps the result on the chord. For example, p1=(0,0,0), p2=(2,0,0) and
        // p=(3,1,0) give clamp(6/4)=1, which yields (2,0,0).
        var t = Mathf.Clamp01(Vector3.Dot((p - p1), v) / (v).sqrMagnitude);

        return (v * t) + p1;
    }

    public float GetNearestT(Vector3 from) {
        return GetNearestT(from, steps, 0, 1);
    }
    
    public float GetNearestT(Vector3 from, float iterations) {
        return GetNearestT(from, iterations, 0, 1);
    }
    
    /// <summary>
    /// Only segments overlapping minT..maxT are searched, but the result is still a global t. For
    /// example, 8 points with minT=0.3 and maxT=0.6 give floor(2.4)=2 and ceil(4.8)=5, so segments
    /// 2-3, 3-4 and 4-5 are searched. With invalid points it returns 0.
    /// </summary>
    public float GetNearestT(Vector3 from, float iterations, float minT, float maxT) {
        float nearestT = 0;
        float nearestDistance = float.MaxValue;

        if (!ControlPointsValid() || iterations < 1) return nearestT;
        
        int minControlPointId = (int)Mathf.Floor(minT * controlPoints.Count);
        int maxControlPointId = (int)Mathf.Ceil(maxT * controlPoints.Count);
        int loopIterations = maxControlPointId - minControlPointId;
        // The modulo lets the starting segment wrap; minT=1 starts at segment 0.
        int controlPointOffset = minControlPointId % controlPoints.Count;
        
        // On an open spline j1 must not wrap past the last point. For example, with 5 points and
        // start 3, at most one segment (3-4) is searched.
        if (!closed) loopIterations = Mathf.Min(controlPoints.Count - 1 - minControlPointId, loopIterations);
        
        for (int j = 0; j < loopIterations; j++) {
            int j0 = (j + controlPointOffset) % controlPoints.Count;
            int j1 = (j + controlPointOffset + 1) % controlPoints.Count;
            
            Vector3 p1 = controlPoints[j0].position;
            Vector3 v1 = controlPoints[j0].forward * controlPoints[j0].localScale.z;
            
            Vector3 p2 = controlPoints[j1].position;
            Vector3 v2 = controlPoints[j1].forward * controlPoints[j1].localScale.z;
            
            for (int s = 0; s < iterations; s++) {
                float a = s/iterations;
                float b = (s + 1.0f)/iterations;
                
                Vector3 curPoint = Curves.Hermite(p1, v1, p2, v2, a);
                Vector3 nextPoint = Curves.Hermite(p1, v1, p2, v2, b);
                
                Vector3 point = NearestPointToLine(from, curPoint, nextPoint);
                
                Vector3 pointFromCurve = nextPoint - curPoint;
                
                float segmentT = 1.0f;
                if (pointFromCurve.sqrMagnitude > 0) {
                    float nextPointDistance = pointFromCurve.magnitude;
                    // Fraction of the chord at which the projected point lies. A zero-length chord
                    // keeps 1.
                    segmentT = Mathf.Clamp01(Vector3.Dot(pointFromCurve / nextPointDistance, point - curPoint) / nextPointDistance);
                }
                
                // Treats the curve parameter as linear along the chord to estimate the local t of
                // the projected point.
                float pointT = Mathf.Lerp(a, b, segmentT);
                
                float dist = (from - point).sqrMagnitude;
                
                // Using >= lets a later sample win ties.
                if (nearestDistance >= dist) {
                    // Local to global conversion: with 4 points, j0=2 and pointT=0.5 give
                    // 2.5/4=0.625.
                    nearestT = (pointT + j0) / controlPoints.Count;
                    nearestDistance = dist;
                }
            }
        }
        return nearestT;
    }
    
    public Vector3 GetPoint(float t) {
        t = NormalizeT(t);
        
        // With 4 points, t=0.6 gives 2.4, so index 2 and localT 0.4. t=1 is capped to index 3 with
        // localT 1, the end of the last segment.
        int index = Mathf.Min(controlPoints.Count - 1, (int)(t * controlPoints.Count));
        int index2 = closed ? (index + 1) % controlPoints.Count : Mathf.Clamp(index + 1, 0, controlPoints.Count - 1);
        
        
        Transform control1 = controlPoints[index];
        Transform control2 = controlPoints[index2];
        
        Vector3 p1 = control1.position;
        Vector3 v1 = control1.forward * control1.localScale.z;
        
        Vector3 p2 = control2.position;
        Vector3 v2 = control2.forward * control2.localScale.z;

        float localT = t * controlPoints.Count - index;
        
        return Curves.Hermite(p1, v1, p2, v2, localT);
    }
    
    public float NormalizeT(float t) {
        if (!closed) {
            return Mathf.Clamp01(t);
        }
        
        // A closed spline wraps by whole units: 1.25 becomes 0.25 and -0.25 becomes 0.75. Exactly
        // 1 is left as 1.
        for(; t > 1; t--);
        for(; t < 0; t++);
        return t;
    }
    
    public Vector3 GetTangent(float t) {
        // Uses the same segment lookup as GetPoint. The result is the unnormalised Hermite
        // derivative, so its length varies along the spline.
        t = NormalizeT(t);
        
        int index = Mathf.Min(controlPoints.Count - 1, (int)(t * controlPoints.Count));
        int index2 = closed ? (index + 1) % controlPoints.Count : Mathf.Clamp(index + 1, 0, controlPoints.Count - 1);
        
        Transform control1 = controlPoints[index];
        Transform control2 = controlPoints[index2];
        
        Vector3 p1 = control1.position;
        Vector3 v1 = control1.forward * control1.localScale.z;
        
        Vector3 p2 = control2.position;
        Vector3 v2 = control2.forward * control2.localScale.z;

        float localT = t * controlPoints.Count - index;
        
        return Curves.HermiteTangent(p1, v1, p2, v2, localT);
    }
    
    public Vector3 GetPointWithOffset(float t, float offsetDist) {
        // The offset runs along the tangent, i.e. forward or back along the track. For example,
        // offsetDist 2 gives a point 2 units ahead of t.
        return GetPoint(t) + GetTangent(t).normalized * offsetDist;
    }
}
