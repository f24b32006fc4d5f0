// The engine's part: builds the game's scene in code, runs the scripts' lifecycle
// and passes typed touches, messages and ad SDK callbacks to them.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program {

	/// <summary>
	/// Main sets both data paths before LoadScene, because the PlayerPrefs file and the scripts'
	/// start work live under persistentDataPath; it then runs one command per input line until end
	/// of input, and a failing command only prints a message, so later lines still run.
	/// </summary>
	public static void Main(string[] args) {
		// With no argument the data folder is "persistent", resolved against the current
		// directory, so the game state lasts between runs started from the same place.
		Application.persistentDataPath = Path.GetFullPath(args.Length > 0 ? args[0] : "persistent");
		// Created up front because PlayerPrefs writes its file straight into this folder; an
		// existing folder is left as it is.
		Directory.CreateDirectory(Application.persistentDataPath);
		Application.streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		LoadScene();
		string line;
		while ((line = Console.ReadLine()) != null) {
			try {
				Command(line);
			}
			catch (Exception e) {
				// GetBaseException unwraps the TargetInvocationException that reflection puts
				// around a script method's error, so the printed message is the script's own.
				Console.WriteLine("Cannot do '" + line + "': " + e.GetBaseException().Message);
			}
		}
	}

	// click NAME | send NAME METHOD [VALUE] | raise CALLBACK SPACE
	public static void Command(string line) {
		// The split limit keeps the rest of the line as the last word: "send HintDialogBox
		// set_TitleText Show a letter" gives words[3] = "Show a letter", and raise gets its SPACE
		// whole; a missing word throws IndexOutOfRangeException, which Main reports.
		string[] words = line.Split(' ', line.StartsWith("send ") ? 4 : 3);
		switch (words[0]) {
		case "click":
			// SendMessage requires a receiver here, so clicking an object with no OnClick method
			// throws.
			Find(words[1]).SendMessage("OnClick");
			break;
		case "send":
			GameObject target = Find(words[1]);
			// Only scripts on the target itself count, since GetComponentsInChildren also returns
			// the children's scripts; the first script with a method of that name gives the
			// parameter type, and an overloaded name makes GetMethod throw.
			MethodInfo method = target.GetComponentsInChildren<MonoBehaviour>().Where(behaviour => behaviour.gameObject == target)
				.Select(behaviour => behaviour.GetType().GetMethod(words[2], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)).FirstOrDefault(found => found != null);
			// No value or no such method leaves type null; a method taking other than one
			// parameter makes Single throw when a value is given.
			Type type = method == null || words.Length < 4 ? null : method.GetParameters().Single().ParameterType;
			// A GameObject parameter is looked up by name, an enum is parsed by member name
			// (HINT_SHOW_LETTER), and anything else goes through Convert.ChangeType ("200" into an
			// int); property setters such as set_HintType are reached this way too.
			target.SendMessage(words[2], type == null ? null : type == typeof(GameObject) ? Find(words[3]) : type.IsEnum ? Enum.Parse(type, words[3]) : Convert.ChangeType(words[3], type));
			break;
		case "raise":
			// The callback is the SDK class's public static delegate field of that name; with no
			// subscriber the delegate is null and nothing runs.
			FieldInfo callback = typeof(FlurryAndroidManager).GetField(words[1]) ?? throw new ArgumentException("the SDK has no callback " + words[1]);
			((Action<string>)callback.GetValue(null))?.Invoke(words[2]);
			break;
		default:
			throw new ArgumentException("commands are click NAME, send NAME METHOD [VALUE] and raise CALLBACK SPACE");
		}
	}

	private static GameObject Find(string name) {
		// GameObject.Find gives null for an unknown name; the exception carries a message Main can
		// print.
		return GameObject.Find(name) ?? throw new ArgumentException("the scene has no " + name);
	}

	// Unloads the scene before it, builds the game's scene and starts it as the engine does on load.
	public static void LoadScene() {
		// Active objects get OnDisable before the scene is dropped; loading a scene twice and
		// still getting one answer per Flurry callback (FlurryTests) depends on this step, and
		// ToArray keeps the loop from seeing objects its handlers make or destroy.
		foreach (GameObject go in GameObject.scene.Where(go => go.activeSelf).ToArray())
			go.SendMessage("OnDisable", null, SendMessageOptions.DontRequireReceiver);
		GameObject.scene.Clear();

		// Objects are nested UI Root/Camera/screen, the path the in-app ad tests use to reach the
		// Grid.
		GameObject camera = Make("Camera", Make("UI Root"));
		GameObject mainMenu = Make("MainMenu", camera);

		GameObject gameManager = Make("GameManager");
		gameManager.AddComponent<MyGameManager>();
		// FirstScreen is set before the lifecycle messages at the end, so it is already in place
		// when the scripts' Start runs.
		gameManager.AddComponent<MyScreensLoader>().FirstScreen = mainMenu;

		GameObject soundManager = Make("SoundManager");
		soundManager.AddComponent<AudioSource>();
		// The AudioSource is added by hand because RequireComponent adds nothing here; the clip's
		// name is what "Sound played: click" prints.
		soundManager.AddComponent<MySoundManager>().SoundClick = new AudioClip { name = "click" };

		MyFlurryManager flurryManager = Make("FlurryManager").AddComponent<MyFlurryManager>();
		flurryManager.AdNetworkSelectManager = Make("AdNetworkSelectManager");
		flurryManager.AdNetworkSelectManager.AddComponent<MyAdNetworkSelectManager>();
		flurryManager.VideoAdManager = Make("VideoAdManager").AddComponent<MyVideoAdManager>();

		// The button template stays active in the scene; its labels are made in the order Order,
		// Name, Description, which is the order GetComponentsInChildren returns them.
		GameObject appButton = Make("InAppAdButton");
		appButton.AddComponent<MyInAppAdButtonManager>();
		Label("Order", appButton);
		Label("Name", appButton);
		Label("Description", appButton);
		Make("Icon", appButton).AddComponent<UITexture>();

		// Hidden screens get no Awake or Start below; their first SetActive(true) sends Awake,
		// then OnEnable.
		GameObject inAppAdScreen = Make("InAppAdScreen", camera, true);
		MyInAppAdManager inAppAdManager = inAppAdScreen.AddComponent<MyInAppAdManager>();
		GameObject scrollview = Make("Scrollview", inAppAdScreen);
		scrollview.AddComponent<UIScrollBar>();
		Make("Grid", scrollview).AddComponent<UIGrid>();
		inAppAdManager.LblAdOrder_Prefab = appButton;
		inAppAdManager.lbl_verifyInternet = Label("VerifyInternet", inAppAdScreen, true).gameObject;
		inAppAdManager.lbl_loading = Label("Loading", inAppAdScreen, true).gameObject;
		inAppAdManager.BackButton = Make("BackButton", inAppAdScreen);

		GameObject hintDialogBox = Make("HintDialogBox", camera, true);
		MyHintDialogBoxManager hintDialogBoxManager = hintDialogBox.AddComponent<MyHintDialogBoxManager>();
		hintDialogBoxManager.SolveHintIcon = Make("SolveHintIcon", hintDialogBox).AddComponent<UISprite>();
		hintDialogBoxManager.ShowLetterHintIcon = Make("ShowLetterHintIcon", hintDialogBox).AddComponent<UISprite>();
		hintDialogBoxManager.RemoveLetterHintIcon = Make("RemoveLetterHintIcon", hintDialogBox).AddComponent<UISprite>();
		hintDialogBoxManager.UILabelTitle = Label("Title", hintDialogBox);
		hintDialogBoxManager.UILabelMessage = Label("Message", hintDialogBox);
		hintDialogBoxManager.OkButton = Make("OkButton", hintDialogBox);
		hintDialogBoxManager.CancelButton = Make("CancelButton", hintDialogBox);
		// A default answer handler that only logs; tests put their own in its place.
		hintDialogBoxManager.dialogBoxDelegate = response => Debug.Log("HintDialogBox answer: " + response);

		// The list of active objects is taken once, after everything is built; every active object
		// gets Awake and OnEnable before any gets Start, so Start can rely on the other objects
		// having woken.
		GameObject[] active = GameObject.scene.Where(go => go.activeSelf).ToArray();
		foreach (GameObject go in active) {
			go.SendMessage("Awake", null, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnEnable", null, SendMessageOptions.DontRequireReceiver);
		}
		foreach (GameObject go in active)
			go.SendMessage("Start", null, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// The parent is set before the object is hidden, and hiding an object that has no scripts yet
	/// only prints its "hidden" line.
	/// </summary>
	private static GameObject Make(string name, GameObject parent = null, bool hidden = false) {
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		if (hidden) go.SetActive(false);
		return go;
	}

	private static UILabel Label(string name, GameObject parent, bool hidden = false) {
		return Make(name, parent, hidden).AddComponent<UILabel>();
	}
}
