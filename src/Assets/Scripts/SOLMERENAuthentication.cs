/*
 * Runs the start-up menu where the player picks a two-part driver name from a text list, then logs
 * in, registers or skips leaderboard upload. Start loads the names, restores any stored callsign
 * as the two selections and picks the first screen, and OnGUI draws whichever screen menuOption
 * selects on each GUI pass. Button handlers pass work to a shared SocialManager, found or created
 * in Start. SetErrorScreen lets other code switch to an error screen using a status string, and
 * Skip leaves the menu by loading the "proto_hub" scene.
 */
using UnityEngine;

public class SOLMERENAuthentication : MonoBehaviour {
	
	
	/// <summary>
	/// Bound to the text fields, these also hold the placeholders "Enter username" and "Enter
	/// password" while a field is empty and unfocused.
	/// </summary>
	public string username;
	public string password;
	
	public string message;
	
	public TextAsset nameList;
	
	public SocialManager socialManager;
	public GameObject socialManagerPrefab;
	
	/// <summary>
	/// Holds one name per line of nameList; number is its length, and both selection grids index
	/// into it.
	/// </summary>
	private string[] lines;
	private int number;
	
	public Vector2 scrollPositionA = Vector2.zero;
	public Vector2 scrollPositionB = Vector2.zero;
	/// <summary>
	/// Visible height in pixels of each name list; Start uses half of it to centre the chosen row.
	/// </summary>
	private int selectBoxHeight = 150;
	/// <summary>
	/// Full scroll content height, at 24 pixels per name.
	/// </summary>
	private int totalHeight;
	
	/// <summary>
	/// Indices into lines for the first and second callsign parts.
	/// </summary>
	public int selGridIntA = 0;
	public int selGridIntB = 0;
	
	/// <summary>
	/// Selects the screen OnGUI draws: 0 is name choice, 1 login, 2 incorrect login, 3 locked
	/// account and 4 login under a different user.
	/// </summary>
	public int menuOption = 0;
	
	public GUISkin customSkin;
	public GUISkin customAltSkin;
	public GUISkin customSkinBold;
	
	/// <summary>
	/// Label of the leave button: "Cancel" when a callsign was already stored, "Skip" otherwise.
	/// </summary>
	private string skipCancelText;
	
	// Use this for initialization
	void Start () {
		// Reuses the existing SocialManager singleton, or instantiates the prefab and takes its
		// SocialManager component.
		if(SocialManager.Instance == null) {
			socialManager = ((GameObject)Instantiate(socialManagerPrefab)).GetComponent<SocialManager>();
		} else {
			socialManager = SocialManager.Instance;
		}
		
		// Splits on the newline character only.
		lines = nameList.text.Split("\n"[0]);	
		number = lines.Length;
		int rowHeight = 24;
		totalHeight = number * rowHeight;
		
		
		if(EconomyManager.HasCallSign())
		{
			
			string call1 = EconomyManager.GetCallSign1();
			string call2 = EconomyManager.GetCallSign2();
			
			bool call1Found = false;
			bool call2Found = false;
			
			// Finds the row of each stored callsign part and stops once both have been matched.
			for(int i=0; i<number; i++)
			{
				if(lines[i] == call1)
				{
					selGridIntA = i;
					call1Found = true;
				}
				if(lines[i] == call2)
				{
					selGridIntB = i;
					call2Found = true;
				}
				
				if(call1Found && call2Found)
				{
					break;
				}
			}
			
			// A stored part missing from the list falls back to a random row. Random.Range with
			// ints excludes the upper bound, so the row is 0 to number - 1.
			if(!call1Found)
			{
				selGridIntA = Random.Range(0, number);
			}
			if(!call2Found)
			{
				selGridIntB = Random.Range(0, number);
			}
			
		}
		else
		{
			selGridIntA = Random.Range(0, number);
			selGridIntB = Random.Range(0, number);
		}
		
		// Scrolls so the selected row sits near the middle of the 150-pixel box, using the integer
		// halves 75 and 12. Row 10 gives 240 - 75 + 12 = 177, while row 0 gives -63, which is
		// clamped to 0.
		scrollPositionA.y = Mathf.Max ((selGridIntA * rowHeight) - selectBoxHeight / 2 + rowHeight / 2, 0);
		scrollPositionB.y = Mathf.Max ((selGridIntB * rowHeight) - selectBoxHeight / 2 + rowHeight / 2, 0);
		
		// A player with a stored callsign skips the name screen and starts on the login screen.
		if(PlayerPrefs.HasKey("CallSign1"))
		{
			menuOption = 1;
			skipCancelText = "Cancel";
		}
		else
		{
			skipCancelText = "Skip";
		}
	}
	
	
	
	public void OnGUI()
	{
		// Several cases switch skins, so starting each pass on customSkin keeps the previous
		// pass's last skin from carrying over.
		GUI.skin = customSkin;
		
		switch(menuOption)
		{
			// start
			case 0:
				GUI.skin = customSkin;
			
				GUI.Box(new Rect(110,70,Screen.width-220,340),string.Empty);
			
				// The scroll content is totalHeight tall so every name fits, and the one-column
				// grid puts each name on its own row.
				scrollPositionA = GUI.BeginScrollView (new Rect (Screen.width/2-200, 160, 180, selectBoxHeight), scrollPositionA, new Rect (0, 0, 120, totalHeight), false, true);
				selGridIntA = GUI.SelectionGrid (new Rect (0, 0, 160, totalHeight), selGridIntA, lines, 1);
				GUI.EndScrollView ();
			
		
				scrollPositionB = GUI.BeginScrollView (new Rect (Screen.width/2, 160, 180, selectBoxHeight), scrollPositionB, new Rect (0, 0, 120, totalHeight), false, true);
				selGridIntB = GUI.SelectionGrid (new Rect (0, 0, 160, totalHeight), selGridIntB, lines, 1);
				GUI.EndScrollView ();
			
				// Continue only moves to the login screen, because SetCallSign below already
				// passes the name on.
				if(GUI.Button(new Rect(Screen.width-200-140, Screen.height/2+selectBoxHeight-35, 120, 30), "Continue"))
				{
					audio.Play();
					menuOption = 1;
				}
			
				DodgyLabel(Screen.width/2-200, 100, Screen.width-80-120, 100, "Congratulations you qualified for the Wild Roads Rally!\nChoose your driver name...");
				GUI.skin = customSkinBold;
				// Shows a preview of the combined name in the bold skin, then switches back to the
				// normal skin.
				GUI.Label(new Rect(Screen.width/2-200, Screen.height/2+selectBoxHeight/2+30, Screen.width-80-80, 50), lines[selGridIntA] + " " + lines[selGridIntB]);
				GUI.skin = customSkin;
			
			
				
				// This runs on every GUI pass of this screen, so the SocialManager keeps receiving
				// the current pair of selections, not only when Continue is pressed.
				SetCallSign();
				
				break;
			
			// asking to login	
			case 1:
				GUI.Box(new Rect(80,90,Screen.width-80-80,220),string.Empty);
				
				GUI.skin = customSkinBold;
				GUI.Label(new Rect(100,90,Screen.width-80-80,50), "Save Your Scores");
				GUI.skin = customSkin;
				DodgyLabel(100,140,Screen.width-200, 100, "To save your scores to the Leaderboards, use your SOLMEREN Communities or Zaldaro login\nPress " + skipCancelText + " to play without uploading your scores to the leaderboards");
				
				GUI.skin = customSkin;
				// Naming the controls lets the placeholder checks below tell which field has
				// focus.
				GUI.SetNextControlName("username");
				username = GUI.TextField(new Rect(100,200,Screen.width-200,25), username);
				GUI.SetNextControlName("password");
				password = GUI.PasswordField(new Rect(100,230,Screen.width-200,25), password, "*"[0]);
				
				
				bool hasSOLMERENUser = EconomyManager.HasSOLMERENUserLoggedIn();
				
				// When no login is recorded, a Register button takes the Login button's usual
				// slot, so Login moves 110 pixels left.
				Rect loginButtonPos = hasSOLMERENUser ? new Rect(Screen.width-110-200,270,100,30) : new Rect(Screen.width-110-310,270,100,30);
				
				if(GUI.Button(loginButtonPos, "Login"))
				{
					Debug.Log(username);
					socialManager = SocialManager.Instance;
					audio.Play();
					LoginUser();
				}
				if(!hasSOLMERENUser) {
					if(GUI.Button(new Rect(Screen.width-110-200,270,100,30), "Register"))
					{
						socialManager = SocialManager.Instance;
						audio.Play();
						RegisterUser();
					}
				}
				if(GUI.Button(new Rect(Screen.width-100-100,270,100,30), skipCancelText))
				{
					socialManager = SocialManager.Instance;
					audio.Play();
					Skip();
				}
				
				// A focused field still holding its placeholder is cleared, and an unfocused empty
				// field gets its placeholder back. These changes happen after the fields are
				// drawn, so the new text appears on the next pass.
				if(GUI.GetNameOfFocusedControl() == "username"
					&& username == "Enter username") {
					username = string.Empty;
				}
				if(GUI.GetNameOfFocusedControl() == "password"
					&& password == "Enter password") {
					password = string.Empty;
				}
				if(GUI.GetNameOfFocusedControl() != "username"
					&& username == string.Empty) {
					username = "Enter username";
				}
				if(GUI.GetNameOfFocusedControl() != "password"
					&& password == string.Empty) {
					password = "Enter password";
				}
				
				break;
				
		
			// incorrect login
			case 2:
				GUI.Box(new Rect(80,90,Screen.width-80-80,220),string.Empty);
				
				GUI.skin = customSkinBold;
				GUI.Label(new Rect(100,90,Screen.width-80-80,50), "Incorrect username or password");
				GUI.skin = customSkin;
				DodgyLabel(100,140,Screen.width-200, 100, "Please check and try again\n\nIn the meantime, click " + skipCancelText + " to continue playing without logging in.");
				
				
				if(GUI.Button(new Rect(Screen.width-100-100,270,100,30), skipCancelText))
				{
					socialManager = SocialManager.Instance;
					audio.Play();
					Skip();
				}
				break;
				
				
			// locked account
			case 3:
				GUI.Box(new Rect(80,90,Screen.width-80-80,220),string.Empty);
				
				GUI.skin = customSkinBold;
				GUI.Label(new Rect(100,90,Screen.width-80-80,50), "Too many failed attempts to log in");
				GUI.skin = customSkin;
				DodgyLabel(100,140,Screen.width-200, 100, "Please wait 20 minutes before trying again. This is a security precaution to protect all members accounts.\n\nIn the meantime, click " + skipCancelText + " to continue playing without logging in.");
				
				
				if(GUI.Button(new Rect(Screen.width-100-100,270,100,30), skipCancelText))
				{
					socialManager = SocialManager.Instance;
					audio.Play();
					Skip();
				}
				break;
				
				
			// logged in but different credentials from the ones used for this game
			case 4:
				// Shows the same controls as the login screen, but with a header naming the stored
				// callsign so the player uses the account tied to it.
				GUI.Box(new Rect(80,90,Screen.width-80-80,220),string.Empty);
				
				GUI.skin = customSkinBold;
				GUI.Label(new Rect(100,90,Screen.width-80-80,50), "Incorrect log in for " + EconomyManager.GetCallSignComplete());
				GUI.skin = customSkin;
				DodgyLabel(100,140,Screen.width-200, 100, "To post scores for this game you must log in to the account that you have previously used for this game.\nTo continue playing without posting scores, click " + skipCancelText + ".");
				
				
				
				GUI.SetNextControlName("username");
				username = GUI.TextField(new Rect(100,200,Screen.width-200,25), username);
				GUI.SetNextControlName("password");
				password = GUI.PasswordField(new Rect(100,230,Screen.width-200,25), password, "*"[0]);
				
				// These variables were declared in case 1, and a switch body is a single scope, so
				// this case reassigns them instead of declaring new ones.
				hasSOLMERENUser = EconomyManager.HasSOLMERENUserLoggedIn();
				loginButtonPos = hasSOLMERENUser ? new Rect(Screen.width-110-200,270,100,30) : new Rect(Screen.width-110-310,270,100,30);
				
				if(GUI.Button(loginButtonPos, "Login"))
				{
					Debug.Log(username);
					socialManager = SocialManager.Instance;
					audio.Play();
					LoginUser();
				}
				if(!hasSOLMERENUser) {
					if(GUI.Button(new Rect(Screen.width-110-200,270,100,30), "Register"))
					{
						socialManager = SocialManager.Instance;
						audio.Play();
						RegisterUser();
					}
				}
				if(GUI.Button(new Rect(Screen.width-100-100,270,100,30), skipCancelText))
				{
					socialManager = SocialManager.Instance;
					audio.Play();
					Skip();
				}
				
				if(GUI.GetNameOfFocusedControl() == "username"
					&& username == "Enter username") {
					username = string.Empty;
				}
				if(GUI.GetNameOfFocusedControl() == "password"
					&& password == "Enter password") {
					password = string.Empty;
				}
				if(GUI.GetNameOfFocusedControl() != "username"
					&& username == string.Empty) {
					username = "Enter username";
				}
				if(GUI.GetNameOfFocusedControl() != "password"
					&& password == string.Empty) {
					password = "Enter password";
				}
				
				break;
			
		}	
	
	}
	
	/// <summary>
	/// Draws the text twice for a 1-pixel drop shadow: first shifted down-right with customAltSkin,
	/// then in place with customSkin, which leaves GUI.skin set to customSkin.
	/// </summary>
	private void DodgyLabel(float x, float y, float w, float h, string s)
	{
		int dropShadowPixels = 1;
		GUI.skin = customAltSkin;
		GUI.Label(new Rect(x+dropShadowPixels,y+dropShadowPixels,w+dropShadowPixels,h+dropShadowPixels), s);
		GUI.skin = customSkin;
		GUI.Label(new Rect(x,y,w,h), s);
	}
	
	private void DodgyBoldLabel(float x, float y, float w, float h, string s)
	{
		int dropShadowPixels = 1;
		GUI.skin = customAltSkin;
		GUI.Label(new Rect(x+dropShadowPixels,y+dropShadowPixels,w+dropShadowPixels,h+dropShadowPixels), s);
		GUI.skin = customSkin;
		GUI.Label(new Rect(x,y,w,h), s);
	}
	
	
	/// <summary>
	/// Rejects empty fields and untouched placeholders before contacting the SocialManager.
	/// </summary>
	void LoginUser() {
		if(username == "Enter username"
			|| username == string.Empty
			|| password == "Enter password"
			|| password == string.Empty) {
			Debug.Log("username and password is rubbish");
			return; // bad input
		}
		// check logged in credentials
		if(EconomyManager.HasSOLMERENUserLoggedIn()
			&& EconomyManager.GetSOLMERENUserName() != username) {
			Debug.Log("The username doesn't match the existing game");
			// A login name that differs from the stored user name goes to screen 4 without calling
			// the SocialManager.
			menuOption = 4;
			return;
		}
		// Falls back to the singleton when the field is null.
		if(socialManager == null) {
			socialManager = SocialManager.Instance;
		}
		// The call returns nothing here; a failure status is turned into an error screen through
		// SetErrorScreen.
		socialManager.LoginUser(username, password);
	}
	
	void RegisterUser() {
		if(socialManager == null) {
			socialManager = SocialManager.Instance;
		}
		socialManager.RegisterUser();
	}
	
	void SetCallSign() {
		if(socialManager == null) {
			socialManager = SocialManager.Instance;
		}
		// Passes the two selected names as the two callsign parts.
		socialManager.SetCallSign(lines[selGridIntA], lines[selGridIntB]);
	}
	
	
	void Skip() {
		Application.LoadLevel("proto_hub");
	}
	
	/// <summary>
	/// "error: locked" shows screen 3 and "error: incorrect" shows screen 4; any other status
	/// leaves the current screen unchanged.
	/// </summary>
	public void SetErrorScreen(string status) {
		// wait 20 minutes
		if(status == "error: locked") {
			menuOption = 3;
		} else if(status == "error: incorrect") {
			menuOption = 4;
		}
	}
}
