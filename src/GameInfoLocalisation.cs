using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class GameInfoLocalisation : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Text txt=GetComponent<Text>();
		txt.text=Localization.getInstance().Strings["GameInfo"];
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
