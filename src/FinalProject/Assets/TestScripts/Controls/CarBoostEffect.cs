/*
 * Starting a boost plays the attached audio, starts the loop and turns on particle emission;
 * stopping ends the loop and emission but leaves that audio alone.
 */
using UnityEngine;

public class CarBoostEffect : MonoBehaviour
{	
	public SoundLoop boostSound;
	public ParticleEmitter[] pfxEmitters;
	
	public void OnBoostStart()
	{
		if(audio)
		{
			audio.Play();
		}
		if(boostSound)
		{
			boostSound.StartLoop();
		}
		foreach(var emitter in pfxEmitters)
		{
			// Empty slots in the emitter array are skipped.
			if(emitter)
			{
				emitter.emit = true;
			}
		}
	}
	
	public void OnBoostStop()
	{
		if(boostSound)
		{
			boostSound.StopLoop();
		}
		foreach(var emitter in pfxEmitters)
		{
			if(emitter)
			{
				emitter.emit = false;
			}
		}
	}
}
