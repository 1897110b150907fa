/*
 * Bar that animates its x scale to each value it receives through SetValue, clamped to 0–1, over
 * half a second. A repeated value does not restart the tween after the first call.
 */
using UnityEngine;

public class HubScaleBar : MonoBehaviour {

    float lastVal;
    bool hasBeenSet;

    float time = 0.5f;
    iTween.EasingType function = iTween.EasingType.easeInOutQuad;

    public void SetValue(float val)
    {
        if (Mathf.Abs(lastVal - val) > float.Epsilon || !hasBeenSet)
        {
            Vector3 newScale = transform.localScale;
            // Values outside 0–1 are clamped, so 1.3 shows a full bar and a negative value shows
            // an empty one.
            newScale.x = Mathf.Clamp01(val);

            // Stops any running scale tween so the new target replaces it instead of competing
            // with it.
            iTween.stopType(gameObject, iTween.FunctionType.scale);
            iTween.scaleTo(gameObject, time, 0, newScale, function);

            hasBeenSet = true;
        }

        lastVal = val;
    }
}
