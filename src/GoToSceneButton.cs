/*
 * Makes the Button on this object load the scene named like the GameObject, and labels its child
 * Text "To <name>".
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GoToSceneButton : MonoBehaviour {
	// Use this for initialization
	void Start () {
		Button bt = GetComponent<Button>();

		if(bt!= null)
		{	
			bt.onClick.AddListener( ()=> {

				SceneManager.LoadScene( gameObject.name );
			});

			Text txt = GetComponentInChildren<Text>();
			if(txt != null)
			{
				txt.text = "To " + gameObject.name;
			}
		}
		
	}
}
