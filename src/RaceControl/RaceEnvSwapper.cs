using UnityEngine;

/// <summary>
/// This swaps out all environment elements at runtime (if necessary) based upon contained data.
/// 
/// The gameplay element should have an immediate impact on the scene for the player.
/// </summary>
public class RaceEnvSwapper : MonoBehaviour  {

    public RaceEnvironmentSettingPrefab[] envStates;

    // Get the current state setting from the progress we should have
    private RaceEnvironmentSettingPrefab GetCurrentState()
    {
        float progress = RaceSupportCounter.MapProgress;
        float minProg = float.MinValue;
        RaceEnvironmentSettingPrefab prefabSettings = null;

        foreach (RaceEnvironmentSettingPrefab setting in envStates)
        {
            if (minProg <= setting.minProgress && setting.minProgress <= progress)
            {
                minProg = setting.minProgress;
                prefabSettings = setting;
            }
        }

        return prefabSettings;
    }

    // Unity start function
    public void Start()
    {
        RaceEnvironmentSettingPrefab currState = GetCurrentState();
        if (currState != null)
        {
            currState.ApplySetting();
        }
    }
}

/// <summary>
/// Resource Prefab - Contains a single state setting for our environment
/// </summary>
public class RaceEnvironmentSettingPrefab : MonoBehaviour
{
    public float minProgress;

    // Render settings!

    // Fog
    public bool fog;
    public Color fogColor;
    public float fogDensity;
    public Color ambientLight;

    // Skybox
    public Material skybox;
    public void ApplySetting()
    {
        RenderSettings.ambientLight = ambientLight;
        RenderSettings.fog = fog;
        RenderSettings.fogColor = fogColor;
        RenderSettings.fogDensity = fogDensity;
        RenderSettings.skybox = skybox;
    }
}
