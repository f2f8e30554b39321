using UnityEngine;

/// <summary>
/// Sits on a label beside its tk2dTextMesh and shows the text of key in the current language, when
/// its scene loads, when it is shown again and when LanguageSettings sends updateText.
/// </summary>
public class LanguageText : MonoBehaviour
{
	public string key;
	// Use this for initialization
	void Start ()
	{
		updateText ();
	}
	void OnEnable ()
	{
		updateText ();
	}
	void updateText ()
	{
		GetComponent<tk2dTextMesh> ().text = Language.Get (key);
	}
}//class
