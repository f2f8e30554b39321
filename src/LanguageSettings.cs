/*
 * Fills a dropdown with the names returned by Language.GetLanguages; after a selection it switches
 * language and sends updateText to every object in textList.
 */
using UnityEngine;
using System.Collections.Generic;

public class LanguageSettings : MonoBehaviour {
	public tk2dUIDropDownMenu dropDown;
	public List<GameObject> textList=new List<GameObject>();
	// Use this for initialization
	void Start () {
		List<string> list = Language.GetLanguages();
		
		foreach (string t in list) {
			dropDown.ItemList.Add(t);
		}
		dropDown.UpdateList();
	}
	bool onceEntry;
	
	// Update is called once per frame
	void Update () {
	
	}
	
	private void onSelectedItem (tk2dUIDropDownMenu dropDownUIItem) {
		// The first selection callback is ignored and only sets onceEntry.
		if(!onceEntry){
			onceEntry=true;
			return;
		}
		
		Language.SwitchLanguage(dropDownUIItem.selectedTextMesh.text);
		foreach (GameObject item in textList) {
			item.SendMessage("updateText",SendMessageOptions.DontRequireReceiver);
		}
	}
}
