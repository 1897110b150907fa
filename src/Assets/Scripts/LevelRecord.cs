/*
 * Holds one race's best results (time, place, pods and supporters) and moves them between stored
 * settings, server form posts and string-keyed setters. Each field has a key built from the race
 * number, a string setter for parsed server replies, a typed setter and a getter. Both setters
 * update the in-memory field and pass the value to EconomyManager. The getters read PlayerPrefs
 * under the prefixed key, not the field. Form posts and comparisons use the fields, while the
 * value and concat lists use the getters.
 */
using System;
using System.Collections;
using System.Globalization;
using Velvarix;
using UnityEngine;

public class LevelRecord
{
	private int m_raceNumber;
	private float m_time;
	private int m_place;
	private int m_pods;
	private int m_supporters;

	public LevelRecord(int raceNumber)
	{
		m_raceNumber = raceNumber;
	}

	public LevelRecord(int raceNumber, float time, int place, int pods, int supporters)
	{
		m_raceNumber = raceNumber;
		SetTime(time);
		SetPlace(place);
		SetPods(pods);
		SetSupporters(supporters);
	}

	public int RaceNumber
	{
		get { return m_raceNumber; }
		set { m_raceNumber = value; }
	}

	private string GetPreFix()
	{
		// Race 3 gives "race_3", so its time key is "race_3_time"; the race number alone keeps
		// records apart.
		return "race_" + m_raceNumber;
	}

	public string GetTimeIdentifier()
	{
		return GetPreFix() + "_time";
 	}
	public void SetTime(string val)
	{
		// Invariant culture makes "12.5" parse the same in every locale; malformed text throws
		// FormatException.
		m_time = float.Parse(val, CultureInfo.InvariantCulture);
		EconomyManager.SetTime("SOLMEREN_" + GetTimeIdentifier(), m_time);

	}
	public void SetTime(float val)
	{
		m_time = val;
		EconomyManager.SetTime("SOLMEREN_" + GetTimeIdentifier(), m_time);
	}
	public float GetTime()
	{
		// With nothing stored yet, float.MaxValue is seeded so an unraced level reads as the
		// slowest possible time.
		if (!PlayerPrefs.HasKey("SOLMEREN_" + GetTimeIdentifier()))
		{
			EconomyManager.SetTime("SOLMEREN_" + GetTimeIdentifier(), System.Single.MaxValue);
		}
		return PlayerPrefs.GetFloat("SOLMEREN_" + GetTimeIdentifier());
	}

	public string GetPlaceIdentifier()
	{
		return GetPreFix() + "_place";
	}
	public void SetPlace(string val)
	{
		m_place = int.Parse(val);
		EconomyManager.SetPlace("SOLMEREN_" + GetPlaceIdentifier(), m_place);
	}
	public void SetPlace(int val)
	{
		m_place = val;
		EconomyManager.SetPlace("SOLMEREN_" + GetPlaceIdentifier(), m_place);
	}
	public int GetPlace()
	{
		if (!PlayerPrefs.HasKey("SOLMEREN_" + GetPlaceIdentifier()))
		{
			// Unraced places default to int.MaxValue, the worst place under the lower-is-better
			// rule that BetterThan uses.
			EconomyManager.SetPlace("SOLMEREN_" + GetPlaceIdentifier(), System.Int32.MaxValue);
		}
		return PlayerPrefs.GetInt("SOLMEREN_" + GetPlaceIdentifier());
	}


	public string GetPodsIdentifier()
	{
		return GetPreFix() + "_pods";
	}
	public void SetPods(string val)
	{
		m_pods = int.Parse(val);
		EconomyManager.SetPods("SOLMEREN_" + GetPodsIdentifier(), m_pods);
	}
	public void SetPods(int val)
	{
		m_pods = val;
		EconomyManager.SetPods("SOLMEREN_" + GetPodsIdentifier(), m_pods);
	}
	public int GetPods()
	{
		if (!PlayerPrefs.HasKey("SOLMEREN_" + GetPodsIdentifier()))
		{
			// Pods and supporters default to int.MinValue, the worst value because higher counts
			// are better.
			EconomyManager.SetPods("SOLMEREN_" + GetPodsIdentifier(), System.Int32.MinValue);
		}
		return PlayerPrefs.GetInt("SOLMEREN_" + GetPodsIdentifier());
	}

	public string GetSupportersIdentifier()
	{
		return GetPreFix() + "_supporters";
	}
	public void SetSupporters(string val)
	{
		m_supporters = int.Parse(val);
		EconomyManager.SetSupporters("SOLMEREN_" + GetSupportersIdentifier(), m_supporters);
	}
	public void SetSupporters(int val)
	{
		m_supporters = val;
		EconomyManager.SetSupporters("SOLMEREN_" + GetSupportersIdentifier(), m_supporters);
	}
	public int GetSupporters()
	{
		if (!PlayerPrefs.HasKey("SOLMEREN_" + GetSupportersIdentifier()))
		{
			EconomyManager.SetSupporters("SOLMEREN_" + GetSupportersIdentifier(), System.Int32.MinValue);
		}
		return PlayerPrefs.GetInt("SOLMEREN_" + GetSupportersIdentifier());
	}
	public string GetFieldList()
	{
		// Race 2 gives "race_2_time,race_2_place,race_2_pods,race_2_supporters", which SavedState
		// posts as the list of sent fields.
		return GetTimeIdentifier() + ',' +
			GetPlaceIdentifier() + ',' +
			GetPodsIdentifier() + ',' +
			GetSupportersIdentifier();
	}
	public string GetValueList()
	{
		// Values come from PlayerPrefs through the getters, ordered place, pods, supporters, time.
		return GetPlace() + "," + GetPods() + "," + GetSupporters() + "," + GetTime().ToString(CultureInfo.InvariantCulture);
	}
	public string GetConcatList()
	{
		// Produces pairs such as "race_1_place=2,race_1_pods=5,...", which SavedState joins into
		// the browser message.
		return GetPlaceIdentifier() + '=' + GetPlace() + ',' +
			GetPodsIdentifier() + '=' + GetPods() + ',' +
			GetSupportersIdentifier() + "=" + GetSupporters() + "," +
			GetTimeIdentifier() + "=" + GetTime().ToString(CultureInfo.InvariantCulture);
	}
	public void AddToForm(ref WWWForm form)
	{
		// Posts the in-memory fields under the same keys that GetFieldList names.
		form.AddField(GetTimeIdentifier(), m_time.ToString(CultureInfo.InvariantCulture));
		form.AddField(GetPlaceIdentifier(), m_place.ToString());
		form.AddField(GetPodsIdentifier(), m_pods.ToString());
		form.AddField(GetSupportersIdentifier(), m_supporters.ToString());
	}
	public void AddDelegates(ref Hashtable methods)
	{
		// Keys match the names in server replies so SavedState.Parse can dispatch by name;
		// Hashtable.Add throws on a key already present, so a race number can register only once
		// per table.
		methods.Add(GetTimeIdentifier(), new StringSetter(SetTime));
		methods.Add(GetPlaceIdentifier(), new StringSetter(SetPlace));
		methods.Add(GetPodsIdentifier(), new StringSetter(SetPods));
		methods.Add(GetSupportersIdentifier(), new StringSetter(SetSupporters));
	}
	public override string ToString()
	{
		return "Race : " + m_raceNumber + " Time : " + m_time + " Place : " + m_place + " Pods : " + m_pods + " Supporters : " + m_supporters + '\n';
	}
	public bool BetterThan(LevelRecord server)
	{
		// True when any single field is better, so local time 50 against 60 with place 3 against 2
		// still returns true.
		return m_time < server.m_time ||
			m_place < server.m_place ||
			m_pods > server.m_pods ||
			m_supporters > server.m_supporters;
	}

	public void Sync(LevelRecord rhs)
	{
		// Copies every field through the typed setters, so each value also goes to EconomyManager,
		// whichever side was better.
		SetTime(rhs.m_time);
		SetPlace(rhs.m_place);
		SetPods(rhs.m_pods);
		SetSupporters(rhs.m_supporters);
	}
}
