/*
 * Drives the main menu. On a first run it seeds saved progress and goes straight to division 0;
 * otherwise it shows the best survival time, cycles background sprites every two seconds and
 * handles button taps. Level buttons store the chosen division in PlayerPrefs and load the level
 * scene, where GameLoop reads it. Buttons 2 to 8 open only once their divisionN flag is nonzero, a
 * flag that a win in the previous division sets.
 */
using UnityEngine;

public class mainMenu : MonoBehaviour
{
	public Sprite[] sprite;
	public SpriteRenderer menuRenderer;
	public AudioSource audioSourceMain;

	public GameObject menuWindow;
	public GameObject menuAltWindow;
	public GameObject playWindow;
	public GameObject settingsWindow;
	public tk2dTextMesh survivorTime;

	float gameTime;
	int i;		
	byte soundState;
	// Use this for initialization
	void Start ()
	{
		// A missing f15 key marks a first run: only division1 starts unlocked and survival time is
		// zeroed, then the key is written so this block runs once.
		if(!PlayerPrefs.HasKey("f15"))
		{
			PlayerPrefs.SetInt("division",0);
			PlayerPrefs.SetInt("division1",1);
			PlayerPrefs.SetInt("division2",0);
			PlayerPrefs.SetInt("division3",0);
			PlayerPrefs.SetInt("division4",0);
			PlayerPrefs.SetInt("division5",0);
			PlayerPrefs.SetInt("division6",0);
			PlayerPrefs.SetInt("division7",0);
			PlayerPrefs.SetInt("division8",0);
			PlayerPrefs.SetFloat("survivorTime",0);

			PlayerPrefs.SetInt("f15",1);
			PlayerPrefs.SetInt("division",0);
			Application.LoadLevel("scene_01");
		}
		audioSourceMain.volume=1;
		// Shows the first four characters plus sn, so 12.3456 shows as 12.3sn, while a
		// three-character value such as 5.5 is not shown.
		if(PlayerPrefs.GetFloat("survivorTime").ToString().Length>3){
			survivorTime.text=PlayerPrefs.GetFloat("survivorTime").ToString().Substring(0,4)+"sn";
		}
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (Time.time - gameTime > 2.0f) {
			gameTime = Time.time;
			// Uses sprite indices 0 to 6 in turn, so the array needs at least seven entries.
			if (i >=7) {
				i = 0;
			}
			menuRenderer.sprite = sprite [i++];
		}
	}
	void OnFingerDown (FingerDownEvent e)
	{
		
		if (e.Selection) {
			switch (e.Selection.name) {
			case "play":
				menuWindow.SetActive(false);
				playWindow.SetActive (true);
				break;
			case "settings":
				menuAltWindow.SetActive (false);
				settingsWindow.SetActive (true);
				break;
			case "credits":
				break;
			case "musicCheckbox":
				// Same toggle as in GameLoop: soundState starts at 0, so the first tap mutes and
				// later taps alternate.
				audioSourceMain.volume = soundState;
				soundState = soundState == 0 ? (byte)1 : (byte)0;
				break;
			case "backMenu":
				menuAltWindow.SetActive (true);
				settingsWindow.SetActive (false);
				break;
			case "backMenuPlay":
				menuWindow.SetActive (true);
				menuAltWindow.SetActive (true);
				playWindow.SetActive (false);
				break;
			case "exit":
				Application.Quit ();
				break;
			case "survivor":
				PlayerPrefs.SetInt("division",8);
				Application.LoadLevel ("scene_01");
				break;
			case "1":
				PlayerPrefs.SetInt("division",1);
				Application.LoadLevel ("scene_01");
				break;
			case "2":
				// Reads the division2 to division8 flags by button name; button "8" loads the same
				// division as survivor once unlocked.
				if(PlayerPrefs.GetInt("division"+e.Selection.name)==0){
					return;
				}
				PlayerPrefs.SetInt("division",2);
				Application.LoadLevel ("scene_01");
				break;
			case "3":
				if(PlayerPrefs.GetInt("division"+e.Selection.name)==0){
					return;
				}
				PlayerPrefs.SetInt("division",3);
				Application.LoadLevel ("scene_01");
				break;
			case "4":
				if(PlayerPrefs.GetInt("division"+e.Selection.name)==0){
					return;
				}
				PlayerPrefs.SetInt("division",4);
				Application.LoadLevel ("scene_01");
				break;
			case "5":
				if(PlayerPrefs.GetInt("division"+e.Selection.name)==0){
					return;
				}
				PlayerPrefs.SetInt("division",5);
				Application.LoadLevel ("scene_01");
				break;
			case "6":
				if(PlayerPrefs.GetInt("division"+e.Selection.name)==0){
					return;
				}
				PlayerPrefs.SetInt("division",6);
				Application.LoadLevel ("scene_01");
				break;
			case "7":
				if(PlayerPrefs.GetInt("division"+e.Selection.name)==0){
					return;
				}
				PlayerPrefs.SetInt("division",7);
				Application.LoadLevel ("scene_01");
				break;
			case "8":
				if(PlayerPrefs.GetInt("division"+e.Selection.name)==0){
					return;
				}

				PlayerPrefs.SetInt("division",8);
				Application.LoadLevel ("scene_01");
				break;
			}
		}
	}
	
}//class
