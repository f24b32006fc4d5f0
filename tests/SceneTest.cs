using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The scene is global: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game on a new data folder, as the example does, and reads what it prints.
public abstract class SceneTest : IDisposable {
	private readonly StringWriter output = new StringWriter();
	private readonly TextWriter console = Console.Out;

	protected SceneTest() {
		Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
		Application.streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
		Console.SetOut(output);
	}

	// Runs typed lines as the example does and returns what they printed.
	protected string Type(params string[] lines) {
		int start = output.ToString().Length;
		foreach (string line in lines)
			Program.Command(line);
		return output.ToString().Substring(start);
	}

	protected static int Count(string text, string pattern) {
		return Regex.Matches(text, Regex.Escape(pattern)).Count;
	}

	protected static string DataFile(string name) {
		return Path.Combine(Application.persistentDataPath, name);
	}

	public virtual void Dispose() {
		Console.SetOut(console);
		Directory.Delete(Application.persistentDataPath, true);
	}
}
