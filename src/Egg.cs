using UnityEngine;
using System.Collections;

/// <summary>
/// The egg the fighter defends: touching cells take its health, and when it runs out the level
/// starts again.
/// </summary>
public class Egg : MonoBehaviour
{
	public int healt;
	public EnergyBar healtBar;
	// Use this for initialization
	void Start ()
	{
		healtBar.valueMax = healt;
		healtBar.valueCurrent = healt;
	}
	
	public IEnumerator healtChange (int h)
	{
		healt += h;
		healtBar.valueCurrent += h;
		if (healt <= 0) {
			Application.LoadLevel ("scene_01");
		}
		yield break;
	}
}//class
