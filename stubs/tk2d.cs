// Stand-in for 2D Toolkit: a text mesh and a drop-down menu.
using System.Collections.Generic;
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
}

public class tk2dUIDropDownMenu : MonoBehaviour
{
	public List<string> ItemList = new List<string> ();
	public tk2dTextMesh selectedTextMesh;
	/// <summary>
	/// Receives the selection message, with the menu itself as its value.
	/// </summary>
	public GameObject SendMessageTarget;
	public string SendMessageOnSelectedItemChangeMethodName;
	int index;
	/// <summary>
	/// Choosing an item shows it and sends the selection message.
	/// </summary>
	public int Index {
		get { return index; }
		set {
			index = value;
			UpdateList ();
		}
	}
	/// <summary>
	/// Shows the current item and sends the selection message.
	/// </summary>
	public void UpdateList ()
	{
		selectedTextMesh.text = ItemList[index];
		SendMessageTarget.SendMessage (SendMessageOnSelectedItemChangeMethodName, this, SendMessageOptions.DontRequireReceiver);
	}
}
