using UnityEngine;
using System.Collections.Generic;

public class MyScreensLoader : MonoBehaviour {

	public GameObject FirstScreen;
	private Stack<GameObject> screens = new Stack<GameObject>();

	public void StartInterface() {
		screens.Clear();
		screens.Push(FirstScreen);
		FirstScreen.SetActive(true);
	}

	//Shows the screen over the current one
	public void ShowScreen(GameObject screen) {
		screens.Push(screen);
		screen.SetActive(true);
	}

	//Hides the top screen; the first one always stays
	public void GoBack() {
		if (screens.Count > 1)
			screens.Pop().SetActive(false);
	}
}
