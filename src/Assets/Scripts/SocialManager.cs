/*
 * Persistent singleton that links the game to the hosting web page's login and profile calls.
 * Requests go out through Application.ExternalCall. Status strings given to SetLoginStatus,
 * LoginComplete or RegisterComplete are all handled by DoLoginSystem. On success it records the
 * user, starts a keep-alive loop and updates the hub UI, and login state is read back from
 * EconomyManager. A SavedState local view collects level records and is pushed to the page after
 * each update or login.
 */
using System;
using System.Collections;
using UnityEngine;

public class SocialManager:MonoBehaviour
{
	
	const float m_resendTimeOutMultiplier = 1.5f;
	const float m_waitDataTime = 40.0f;
	public bool m_loggedIn = false;
	
	private bool m_haveServerView = false;
	private SavedState m_localView = new SavedState();
	
	public string username = String.Empty;
	public string password = String.Empty;


#region Singleton
	static SocialManager instance = null;
	public static SocialManager Instance { get { return instance; } }

	void Awake()
	{
		// The most recently awakened instance replaces any earlier one.
		instance = this;
	}

	void Start()
	{
		// Survives scene loads so the local view and the keep-alive coroutine persist.
		DontDestroyOnLoad(this);
	}
#endregion

	public bool UpdateLevelRecord(LevelRecord record)
	{
		m_localView.UpdateLevelRecord(record);
		m_localView.UpdateUserDataThroughBrowser();		
		return true;
	}

	public void OnLevelWasLoaded(int level)
	{
		string curLevel = Application.loadedLevelName;
		// On reaching the hub scene it asks the page for the current login status.
		if(curLevel == "proto_hub")
		{
			GetLoginStatus();
			Debug.Log("The Social manager loaded a new level " + Application.loadedLevelName);
		}
	}



	public void SetLoginStatus(string status)
	{
		Debug.Log("SetLoginStatus was called with " + status);
		DoLoginSystem(status);
	}

	public void LoginComplete(string status)
	{
		Debug.Log("LoginComplete was called with " + status);
		DoLoginSystem(status);
	}

	public void RegisterComplete(string status)
	{
		Debug.Log("RegisterComplete was called with " + status);
		DoLoginSystem(status);
	}

	public void DoLoginSystem(string status)
	{
			 
		// "success: pilot" splits into "success" and "pilot"; a success status needs the part
		// after ": " as the username.
		string[] statusSplit = status.Split(new string[] {": "}, StringSplitOptions.None);
		m_loggedIn = statusSplit[0] == "success";
		EconomyManager.SetCurrentLoginStatus(statusSplit[0]);
		
		
		if (statusSplit[0] == "success")
		{
			// The username is stored only on the first successful login.
			if (!EconomyManager.HasSOLMERENUserLoggedIn())
			{
				EconomyManager.SetSOLMERENUsername(statusSplit[1]);
				EconomyManager.SetSOLMERENUserLoggedIn();
			}
			
			// Stops any earlier keep-alive loop so only one runs.
			StopAllCoroutines();
			StartCoroutine(KeepProfileAlive());
			
			SetLevelInfoforLogin();
			
		}
		
		if (statusSplit[0] == "error")
		{
			SetLoginErrorWarning(status);
		}
	}


	private IEnumerator KeepProfileAlive()
	{
		// Sends a keep-alive call every 60 seconds while EconomyManager's status reads "success".
		while(IsLoggedIn())
		{
			yield return new WaitForSeconds(60.0f);
			Application.ExternalCall("SOLMEREN.ProfileKeepAlive");
		}
	}

	public void GetLoginStatus()
	{
		Application.ExternalCall("SOLMEREN.GetLoginStatus");
	}

	public void RegisterUser()
	{
		Application.ExternalCall("SOLMEREN.ProfileRegister");
	}
	public void LoginUser(string user, string pass)
	{
		Application.ExternalCall("SOLMEREN.ProfileLogin", user, pass);
	}
		
	public void SetCallSign( string name1, string name2 )
	{
			
		EconomyManager.SetCallSign(name1, name2);
		// ("Red", "Fox") stores "Red Fox" in the local view.
		m_localView.SetCallsign(name1 + " " + name2);
			
	}
	public string GetCallSign()
	{		
		return m_localView.GetCallsign();
	}		
		
		
	public void SetLoginErrorWarning(string status)
	{
			
		if (Application.loadedLevelName == "1_SOLMEREN_login")
		{
			GameObject SOLMEREN_Login_Object = GameObject.Find("SOLMEREN_Login_Object");
			// On the login scene the status text goes to that object's SetErrorScreen method.
			SOLMEREN_Login_Object.SendMessage("SetErrorScreen", status);
			
		}
		
		if (Application.loadedLevelName == "proto_hub")
		{
			GameObject RootBtn4_Login = GameObject.Find("RootBtn4_Login");
			if(RootBtn4_Login != null)
			{			
				// On the hub, an error shows the login button again.
				RootBtn4_Login.SetActiveRecursively(true);

			}
			else
			{
				Debug.Log("button is null");
			}	
		}				
	}
		
		
	public void SetLevelInfoforLogin()
	{
		Debug.Log("loaded level = " + Application.loadedLevelName);
		if (Application.loadedLevelName == "proto_hub")
		{
			GameObject RootBtn4_Login = GameObject.Find("RootBtn4_Login");
			if(RootBtn4_Login != null)
			{			
				// After login the hub hides the login button and pushes the profile.
				RootBtn4_Login.SetActiveRecursively(false);
				m_localView.UpdateUserDataThroughBrowser();



			} 
			else
			{
				Debug.Log("button is null");
			}		
		}
		
		if (Application.loadedLevelName == "1_SOLMEREN_login")
		{			
				// Loading the hub triggers OnLevelWasLoaded, which asks for the login status
				// again.
				Application.LoadLevel("proto_hub");			
		}
				
	}
		
		
	public void RecordScoreComplete(string status)
	{
		// Only the exact string "success" counts as success.
		if(status == "success")
		{
			Debug.Log ("RecordScore was successful");			
		}
		else
		{
			Debug.Log("RecordScore reported an error " + status);
		}
	}

	public void LaunchLoginLevel()
	{
		Application.LoadLevel("1_SOLMEREN_login");
	}
		

	public bool IsLoggedIn()
	{
		return EconomyManager.GetCurrentLoginStatus() == "success";
	}
	}
