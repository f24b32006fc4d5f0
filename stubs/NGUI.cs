// Stand-in for the NGUI UI kit: only the members that src/ and example/ call.
// What a player would see is printed, one line each.
using UnityEngine;

public class UILabel : MonoBehaviour {
	private string _text;
	public string text {
		get { return _text; }
		set { _text = value; Debug.Log(gameObject.name + " text: " + value); }
	}
}

public class UISprite : MonoBehaviour { }

public class UITexture : MonoBehaviour {
	private Texture _mainTexture;
	public Texture mainTexture {
		get { return _mainTexture; }
		set { _mainTexture = value; Debug.Log(gameObject.name + " texture set: " + value.bytes.Length + " bytes"); }
	}
}

public class UIGrid : MonoBehaviour {
	// Lays the children out; this stand-in has no positions, so there is nothing to move.
	public void Reposition() { }
}

public class UIScrollBar : MonoBehaviour {
	public float value;
}

public class UIEventListener : MonoBehaviour {
	public delegate void VoidDelegate(GameObject go);
	public VoidDelegate onClick;

	// A touch: the UI camera sends OnClick to the touched object.
	void OnClick() {
		if (onClick != null) onClick(gameObject);
	}

	public static UIEventListener Get(GameObject go) {
		return go.GetComponent<UIEventListener>() ?? go.AddComponent<UIEventListener>();
	}
}

public static class NGUITools {
	// A copy of the prefab, its components and children, under the parent.
	public static GameObject AddChild(GameObject parent, GameObject prefab) { return prefab.CopyUnder(parent); }

	public static void Destroy(GameObject go) { go.Destroy(); }
}

public static class Localization {
	// Kept in PlayerPrefs, so the language chosen at the first start is in use at the next ones.
	public static string language {
		get { return PlayerPrefs.GetString("Language"); }
		set { PlayerPrefs.SetString("Language", value); }
	}
}
