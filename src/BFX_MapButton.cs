/*
 * Releasing a mouse click over this object's collider loads the level whose name matches this
 * object's name.
 */
using UnityEngine;

public class BFX_MapButton : MonoBehaviour {

	void OnButtonPressed(){
		Application.LoadLevel (name);
	}

	void OnMouseUpAsButton(){
		OnButtonPressed ();
	}
}
