using UnityEngine;

/// <summary>
/// Has no behaviour; its fields are only assigned in the editor.
/// </summary>
public class gameMenu : MonoBehaviour
{
	public GameObject menuWindow;
	public GameLoop gameLoopScript;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	void OnFingerDown (FingerDownEvent e)
	{
		
	}
	
}
