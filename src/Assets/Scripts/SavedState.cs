/*
 * Keeps the player profile: a call sign, a money total and ten LevelRecords for races 1 to 10. The
 * constructor registers every string setter in one Hashtable, so Parse can apply "key=value" pairs
 * from a server reply to the right record. SyncServerToLocal compares this local view with a
 * server view and builds a WWWForm holding only the parts that are better locally.
 * UpdateUserDataThroughBrowser sends the full profile to the hosting page.
 */
using System;
using System.Collections;
using Velvarix;
using UnityEngine;

public class SavedState
{
	const int levelCount = 10;
	private string m_callsign;
	private int m_totalMoney;
	/// <summary>
	/// Maps field key to StringSetter; 2 profile keys plus 4 per level give 42 entries.
	/// </summary>
	private Hashtable m_methods = new Hashtable();
	private LevelRecord[] m_levels = new LevelRecord[levelCount];

	public SavedState()
	{
		AddDelegates(ref m_methods);
		for (int i = 0; i < m_levels.Length; i++)
		{
			// Race numbers are 1-based, so slot i holds race i + 1.
			m_levels[i] = new LevelRecord(i + 1);
			m_levels[i].AddDelegates(ref m_methods);
		}
	}
	public void Parse(string[] variables)
	{
		foreach (string variable in variables)
		{
			// Only halves[1] is used, so "callsign=a=b" sets "a"; unknown keys are logged and
			// skipped.
			string[] halves = variable.Split('=');
			if (m_methods.ContainsKey(halves[0]))
			{
				StringSetter setter = m_methods[halves[0]] as StringSetter;
				if (setter != null)
				{
					setter(halves[1]);
				}
			}
			else
			{
				Debug.Log("No registered handler for " + halves[0]);
			}
		}
	}

	public bool UpdateLevelRecord(LevelRecord newRecord)
	{
		// Race 1 maps to slot 0; race numbers outside 1 to 10 throw IndexOutOfRangeException.
		m_levels[newRecord.RaceNumber - 1].Sync(newRecord);
		return true;
	}


	public string GetFieldList()
	{
		return GetCallsignIdentifier() + ',' +
			GetTotalMoneyIdentifier();
	}

	public void AddToForm(ref WWWForm form)
	{
		form.AddField(GetCallsignIdentifier(), GetCallsign());
		form.AddField(GetTotalMoneyIdentifier(), m_totalMoney.ToString());
	}

	public void AddDelegates(ref Hashtable methods)
	{
		methods.Add(GetCallsignIdentifier(), new StringSetter(SetCallsign));
		methods.Add(GetTotalMoneyIdentifier(), new StringSetter(SetTotalMoney));
	}

	public override string ToString()
	{
		string ret = "Callsign : " + GetCallsign() + " Total money : " + m_totalMoney + '\n';
		foreach (LevelRecord record in m_levels)
		{
			ret += record.ToString();
		}
		return ret;
	}


	public string GetCallsignIdentifier()
	{
		return "callsign";
	}
	public void SetCallsign(string val)
	{
		m_callsign = val;
	}
	public string GetCallsign()
	{
		// Reads EconomyManager, falling back to a fixed default name when no call sign exists.
		if (EconomyManager.HasCallSign())
		{
			return EconomyManager.GetCallSignComplete();
		}
		else
		{
			return "Alternator";
		}
	}

	public string GetTotalMoneyIdentifier()
	{
		return "totalmoney";
	}
	public void SetTotalMoney(string val)
	{
		m_totalMoney = int.Parse(val);
	}
	public int GetTotalMoney()
	{
		return m_totalMoney;
	}

	private bool BetterThan(SavedState server)
	{
		return m_totalMoney > server.m_totalMoney;
	}

	public void Sync(SavedState rhs)
	{
		// Money keeps the larger of the two totals, while each level takes rhs's values outright.
		m_totalMoney = Mathf.Max(m_totalMoney, rhs.m_totalMoney);
		for (int i = 0; i < levelCount; i++)
		{
			m_levels[i].Sync(rhs.m_levels[i]);
		}
	}

	public bool SyncServerToLocal(out WWWForm form, SavedState server)
	{
		string fieldList = string.Empty;
		bool everythingIsUpToDate = true;
		if (BetterThan(server))
		{
			fieldList += GetFieldList();
			everythingIsUpToDate = false;
		}

		for (int i = 0; i < levelCount; i++)
		{
			if (m_levels[i].BetterThan(server.m_levels[i]))
			{
				// The separator goes in only after earlier names, so there is no leading comma
				// when money is not better.
				if (fieldList.Length > 0)
				{
					fieldList += ',';
				}
				fieldList += m_levels[i].GetFieldList();
				everythingIsUpToDate = false;
			}
		}

		if (!everythingIsUpToDate)
		{
			form = new WWWForm();
			form.AddField("ProfileType", "Alternator");
			form.AddField("FieldList", fieldList);

			// Repeats the first pass's comparisons so the posted values match the names in
			// FieldList; if only level 2 is better, the form carries the four race_2 fields.
			if (BetterThan(server))
			{
				AddToForm(ref form);
			}

			for (int i = 0; i < levelCount; i++)
			{
				if (m_levels[i].BetterThan(server.m_levels[i]))
				{
					m_levels[i].AddToForm(ref form);
				}
			}
		}
		else
		{
			// A null form with a false result means nothing needs sending.
			form = null;
		}

		return !everythingIsUpToDate;
	}

	public void UpdateUserDataThroughBrowser()
    {
        if(Application.isWebPlayer)
        {
            string splitter = ",";
            string valueSplit = "=";

            // Builds "callsign=X,currentcarconfig=F:M:R,currentstate=," then every level's pairs,
            // then "race_score_overall=," and the money from EconomyManager.Cash.
            string message = GetCallsignIdentifier() + valueSplit + GetCallsign() + splitter;

            message += "currentcarconfig" + valueSplit + PlayerPrefs.GetString("PlayerCar_FrontMod") + ":" + PlayerPrefs.GetString("PlayerCar_MiddleMod") + ":" + PlayerPrefs.GetString("PlayerCar_RearMod") + splitter;

            message += "currentstate" + valueSplit + splitter;
        	for (int i = 0; i < m_levels.Length; i++)
		    {
                message += m_levels[i].GetConcatList() + splitter;
		    }

            message += ("race_score_overall" + valueSplit + splitter);
            
            message += GetTotalMoneyIdentifier() + valueSplit + EconomyManager.Cash;

		    // ExternalCall runs the named JavaScript function in the hosting page with the message
		    // as its argument.
		    Application.ExternalCall("SOLMEREN.ProfileRecordScore", message);

        }
		else
		{
			Debug.Log("Called SOLMEREN.ProfileRecordScore but not in webplayer");
		}
        
    }
}
