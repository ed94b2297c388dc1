using UnityEngine;

public class Help : MonoBehaviour
{

	// Use this for initialization
	void Awake ()
	{
		// Hides this help overlay once the tutorial flag is set, before it is first drawn.
		if (GlobalInfo.MainGameInfo.tutorialFlag) {
			gameObject.SetActive (false);
		}
	}
}
