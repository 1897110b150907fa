/*
 * Drives a HUD boost bar from the PlayerStats singleton every frame, and does nothing until that
 * instance exists. While the player boosts, it creates one particle emitter and one sound loop as
 * children on first use and switches them on. When boosting ends it switches them off but keeps
 * them for reuse. The fill level is shown by freezing valueClip at a point proportional to
 * boostEnergy, with pulseClip layered on top while boost refills. The color setters tween every
 * child renderer toward a half-transparent color through iTween.
 */
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class PlayerHUDBoostBar : MonoBehaviour
{
	public AnimationClip valueClip;
	public AnimationClip pulseClip;
	public ParticleEmitter boostEffectPrefab;
	public SoundLoop boostSoundLoopPrefab;
	
	private ParticleEmitter boostEffectInstance;
	private SoundLoop boostSoundLoopInstance;
	
	public float currentValue = 1.0f;
	
	public void Update()
	{
		if (PlayerStats.Instance == null)
		{
			return;
		}

		// If boosting spawn and activate boosting effect + sound.
		if (PlayerStats.Instance.IsBoosting)
		{
			// Spawn effect.
			if (boostEffectInstance == null)
			{
				// The effect is created only when no instance is held, so later boost periods
				// reuse the same emitter.
				boostEffectInstance = (ParticleEmitter)Instantiate(boostEffectPrefab);
				SetupSubObject("Boost Bar Particle", boostEffectInstance.gameObject);
			}

			// Activate effect.
			boostEffectInstance.emit = true;

			// Spawn sound.
			if (boostSoundLoopInstance == null)
			{
				// The sound loop has its own null check, so it is created independently of the
				// effect.
				boostSoundLoopInstance = (SoundLoop)Instantiate(boostSoundLoopPrefab);
				SetupSubObject("boost sound", boostSoundLoopInstance.gameObject);
			}
			
			// Activate sound.
			boostSoundLoopInstance.StartLoop();
		}
		// Otherwise deactivate them.
		else if (!PlayerStats.Instance.IsBoosting && boostEffectInstance != null)
		{
			// Deactivate boosting effect.
			boostEffectInstance.emit = false;

			// Deactivate boosting sound.
			boostSoundLoopInstance.StopLoop();
		}

		// Set boost progress bar.
		if (animation[valueClip.name] != null)
		{
			// boostEnergy is treated as a fraction of the clip length. For example, 0.25 on a 2 s
			// clip sets the time to 0.5 s.
			float boostEnergy = PlayerStats.Instance.boostEnergy;
			animation[valueClip.name].layer = 0;
			animation.Play(valueClip.name);
			// Zero speed keeps the clip from advancing, so the time set next acts as a static fill
			// position.
			animation[valueClip.name].speed = 0.0f;
			animation[valueClip.name].time = boostEnergy*animation[valueClip.name].length;

			// Also handle pulse while filling up.
			if (animation[pulseClip.name] != null && PlayerStats.Instance.IsBoostFilling)
			{
				// The pulse sits on layer 1, so Play on it does not stop the value clip on layer 0
				// and both show together.
				animation[pulseClip.name].layer = 1;
				// Play is called only when the pulse is not running, so a pulse finishes instead
				// of restarting every frame.
				if (!animation.IsPlaying(pulseClip.name))
				{
					animation.Play(pulseClip.name);
				}
			}
		}
	}
	
	
	/// <summary>
	/// Parents the spawned object under the bar at zero local offset and unit scale. It then copies
	/// the bar's layer onto every renderer beneath the bar, including the new one.
	/// </summary>
	private void SetupSubObject(string objectName, GameObject newObject)
	{
		newObject.name = objectName;
		newObject.transform.parent = transform;
		newObject.transform.localPosition = Vector3.zero;
		newObject.transform.localScale = Vector3.one;
		
		// Set layer
		foreach (Renderer child in GetComponentsInChildren<Renderer>())
		{
			child.gameObject.layer = gameObject.layer;
		}
	}
	
	public void SetBoostBarCyan()
	{
		Color tempColor = Color.cyan;
		// Keeps the cyan hue but sets alpha to 0.5. The green and red setters below do the same.
		Color targetColor = new Color(tempColor.r, tempColor.g, tempColor.b, 0.5f);
		SetBoostBarColor(targetColor);
	}
	
	public void SetBoostBarGreen()
	{
		Color tempColor = Color.green;
		Color targetColor = new Color(tempColor.r, tempColor.g, tempColor.b, 0.5f);
		SetBoostBarColor(targetColor);
	}
	
	public void SetBoostBarRed()
	{
		Color tempColor = Color.red;
		Color targetColor = new Color(tempColor.r, tempColor.g, tempColor.b, 0.5f);
		SetBoostBarColor(targetColor);
	}
	
	public void SetBoostBarColor(Color color)
	{
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		foreach (Renderer renderer in renderers)
		{
			// Any color tween already running on the renderer is stopped first, so the new one
			// does not compete with it.
			iTween.stopType(renderer.gameObject, iTween.FunctionType.color);
			iTween.colorTo(renderer.gameObject, 0.0f, 0.5f, color);
		}
	}
}
