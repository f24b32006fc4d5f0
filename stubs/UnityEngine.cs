// Stand-in for the Unity engine: only the members that src/ and example/ call.
// What a player would see or hear is printed, one line each.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace UnityEngine {

	public class Object {
		public string name { get; set; }
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		internal Component CopyTo(GameObject owner) {
			Component copy = (Component)MemberwiseClone();
			copy.gameObject = owner;
			return copy;
		}
	}

	public class Transform : Component {
		internal readonly List<Transform> children = new List<Transform>();
		private Transform _parent;
		public Transform parent {
			get { return _parent; }
			set {
				if (_parent != null) _parent.children.Remove(this);
				_parent = value;
				if (value != null) value.children.Add(this);
			}
		}
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
	}

	public class Behaviour : Component {
		private bool _enabled = true;
		public bool enabled {
			get { return _enabled; }
			set { _enabled = value; Debug.Log(gameObject.name + (value ? " on" : " off")); }
		}
	}

	public class MonoBehaviour : Behaviour {
		// Runs the coroutine through at once, nested ones included: a WWW is done when it is made.
		public void StartCoroutine(IEnumerator routine) {
			// The whole coroutine runs before this returns, yielded values other than nested
			// routines being skipped, whereas Unity resumes a coroutine over later frames.
			while (routine.MoveNext())
				if (routine.Current is IEnumerator nested) StartCoroutine(nested);
		}
	}

	// Kept for the scripts' sake: the host adds every component itself.
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute {
		public RequireComponent(Type requiredComponent) { }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class GameObject : Object {
		// The loaded scene: every object made, until the host empties it or one is destroyed.
		public static readonly List<GameObject> scene = new List<GameObject>();
		private readonly List<Component> components = new List<Component>();
		private bool awoken;
		public readonly Transform transform;
		public bool activeSelf { get; private set; }

		public GameObject(string name) {
			this.name = name;
			activeSelf = true;
			transform = new Transform { gameObject = this };
			scene.Add(this);
		}

		public void SetActive(bool value) {
			if (value == activeSelf) return;
			activeSelf = value;
			Debug.Log(name + (value ? " shown" : " hidden"));
			if (value && !awoken) SendMessage("Awake", null, SendMessageOptions.DontRequireReceiver);
			SendMessage(value ? "OnEnable" : "OnDisable", null, SendMessageOptions.DontRequireReceiver);
		}

		public T AddComponent<T>() where T : Component, new() {
			T component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		/// <summary>
		/// Only added components are searched, so GetComponent&lt;Transform&gt;() gives null here,
		/// whereas Unity returns the object's Transform.
		/// </summary>
		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

		// Itself, then its descendants depth first.
		public T[] GetComponentsInChildren<T>() {
			// Inactive children are searched as well, unlike Unity's default, which skips them.
			return components.OfType<T>().Concat(transform.children.SelectMany(child => child.gameObject.GetComponentsInChildren<T>())).ToArray();
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			awoken |= methodName == "Awake";
			bool received = false;
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray()) {
				MethodInfo method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (method == null) continue;
				received = true;
				method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { value });
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				throw new MissingMethodException("SendMessage " + methodName + " has no receiver on " + name);
		}

		// By name, or by hierarchy path when the name holds '/'.
		public static GameObject Find(string name) {
			// Inactive objects are found too, whereas Unity's GameObject.Find returns only active
			// ones; the tests read activeSelf of hidden screens through it.
			if (!name.Contains('/')) return scene.FirstOrDefault(go => go.name == name);
			GameObject found = null;
			foreach (string part in name.Split('/', StringSplitOptions.RemoveEmptyEntries)) {
				IEnumerable<GameObject> level = found == null ? scene.Where(go => go.transform.parent == null) : found.transform.children.Select(child => child.gameObject);
				found = level.FirstOrDefault(go => go.name == part);
				if (found == null) return null;
			}
			return found;
		}

		internal GameObject CopyUnder(GameObject parent) {
			GameObject copy = new GameObject(name);
			copy.transform.parent = parent.transform;
			copy.components.AddRange(components.Select(component => component.CopyTo(copy)));
			foreach (Transform child in transform.children) child.gameObject.CopyUnder(copy);
			return copy;
		}

		/// <summary>
		/// Removal is immediate and sends no OnDisable or OnDestroy, whereas Unity destroys at the
		/// end of the frame.
		/// </summary>
		internal void Destroy() {
			transform.parent = null;
			scene.Remove(this);
			foreach (Transform child in transform.children.ToArray()) child.gameObject.Destroy();
		}
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class Time {
		private static readonly Stopwatch clock = Stopwatch.StartNew();
		public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public enum SystemLanguage { English, Spanish, Portuguese, Korean, German, French, Italian, Japanese, Chinese, Russian, Unknown }

	public static class Application {
		public static string persistentDataPath;
		public static string streamingAssetsPath;

		// From the process's UI culture: LANG=es_ES.UTF-8 gives Spanish.
		public static SystemLanguage systemLanguage {
			get {
				SystemLanguage language;
				return Enum.TryParse(CultureInfo.CurrentUICulture.EnglishName.Split(" (")[0], out language) ? language : SystemLanguage.Unknown;
			}
		}

		// From the machine's network interfaces, unless a test has set it.
		private static NetworkReachability? reachability;
		public static NetworkReachability internetReachability {
			get {
				return reachability ?? (NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
					? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable);
			}
			set { reachability = value; }
		}

		public static void OpenURL(string url) { Debug.Log("Open URL: " + url); }
	}

	// Kept in a file in persistentDataPath, so they last from one start to the next.
	public static class PlayerPrefs {
		private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		private static Dictionary<string, string> Load() {
			// Every read loads the file and every write saves it at once, whereas Unity keeps
			// prefs in memory until they are saved.
			return File.Exists(FilePath) ? File.ReadAllLines(FilePath).Select(line => line.Split('=', 2)).ToDictionary(pair => pair[0], pair => pair[1]) : new Dictionary<string, string>();
		}

		public static string GetString(string key, string defaultValue = "") {
			string value;
			return Load().TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetString(string key, string value) {
			Dictionary<string, string> prefs = Load();
			prefs[key] = value;
			File.WriteAllLines(FilePath, prefs.Select(pair => pair.Key + "=" + pair.Value));
		}

		public static int GetInt(string key, int defaultValue = 0) { return int.Parse(GetString(key, defaultValue.ToString())); }

		public static void SetInt(string key, int value) { SetString(key, value.ToString()); }
	}

	// Done when the constructor returns: a path or file:/// URL is read from disk,
	// an http URL is fetched (POST with a form) through HTTP_PROXY as it is at the request.
	public class WWW {
		public byte[] bytes = new byte[0];
		public string error;
		public bool isDone = true;

		public WWW(string url, WWWForm form = null) {
			try {
				if (!url.StartsWith("http")) {
					bytes = File.ReadAllBytes(Regex.Replace(url, "^file:///+", "/"));
					return;
				}
				string proxy = Environment.GetEnvironmentVariable("HTTP_PROXY");
				using HttpClient client = new HttpClient(new HttpClientHandler { Proxy = string.IsNullOrEmpty(proxy) ? null : new WebProxy(proxy), UseProxy = !string.IsNullOrEmpty(proxy) });
				HttpResponseMessage response = (form == null ? client.GetAsync(url) : client.PostAsync(url, new FormUrlEncodedContent(form.fields))).Result;
				bytes = response.Content.ReadAsByteArrayAsync().Result;
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e) {
				error = e.GetBaseException().Message;
			}
		}

		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public Texture2D texture { get { return new Texture2D { bytes = bytes }; } }
	}

	public class WWWForm {
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
	}

	// An image's bytes.
	public class Texture : Object {
		public byte[] bytes;
	}

	public class Texture2D : Texture { }

	public class AudioClip : Object { }

	public class AudioSource : Behaviour {
		public void PlayOneShot(AudioClip clip) { Debug.Log("Sound played: " + clip.name); }
	}
}
