/*
 * Tests the in-app ad screen against a local Python server started once for the whole class
 * through IClassFixture. Each test points HTTP_PROXY at that server before loading the scene, so
 * the game's http requests reach it whatever host they name. The tests check the list built in the
 * Grid, the language filter, icons kept on disk, refused icon names and the screen shown when
 * there is no network or no answer.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

// The game's web server stand-in, started on 127.0.0.1 for the tests; the game reaches it through HTTP_PROXY.
public sealed class InAppAdServer : IDisposable {
	public readonly int Port;
	private readonly Process server;

	public InAppAdServer() {
		// Port 0 lets the system pick a free port; the listener is stopped at once so the Python
		// server can bind it.
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		Port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		// Four levels up from the test binaries folder, then into stubs.
		string script = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../stubs/in_app_ad_server.py"));
		// Standard error is redirected and read asynchronously so the server's log output is
		// drained while the tests run.
		server = Process.Start(new ProcessStartInfo("python3", script + " " + Port) { RedirectStandardError = true });
		server.BeginErrorReadLine();
		// Waits until a connection succeeds, trying up to 100 times 50 ms apart, about five
		// seconds; if the server never answers the constructor still returns and the tests fail
		// later.
		for (int tries = 0; tries < 100; tries++, Thread.Sleep(50)) {
			try { new TcpClient("127.0.0.1", Port).Dispose(); return; }
			catch (SocketException) { }
		}
	}

	public void Dispose() {
		// Runs once, after the last test of the class.
		server.Kill();
	}
}

public class InAppAdTests : SceneTest, IClassFixture<InAppAdServer> {
	private readonly GameObject grid;

	public InAppAdTests(InAppAdServer server) {
		// Set per test before LoadScene; WWW reads HTTP_PROXY at each request, so a test may
		// change it later, as the no-answer case does.
		Environment.SetEnvironmentVariable("HTTP_PROXY", "http://127.0.0.1:" + server.Port);
		Program.LoadScene();
		grid = GameObject.Find("/UI Root/Camera/InAppAdScreen/Scrollview/Grid");
	}

	private void ShowScreen() {
		Type("send GameManager ShowScreen InAppAdScreen");
	}

	[Fact]
	public void ListsTheAppsOpensOneAndGoesBack() {
		// A value other than 0 beforehand, so the 0 checked below shows that opening the screen
		// resets the scroll bar.
		GameObject.Find("Scrollview").GetComponent<UIScrollBar>().value = 0.5f;
		ShowScreen();

		Assert.Equal(2, grid.transform.childCount);
		MyInAppAdButtonManager first = GameObject.Find("7000").GetComponent<MyInAppAdButtonManager>();
		UILabel[] labels = first.gameObject.GetComponentsInChildren<UILabel>();
		// The labels come back in creation order: order number, name, description.
		Assert.Equal(new[] { "1", "Flag Quiz", "Guess the country\nfrom its flag" }, new[] { labels[0].text, labels[1].text, labels[2].text });
		// The icon fetched from the server must be saved in the data folder with the same bytes.
		Assert.Equal(File.ReadAllBytes(DataFile("flagquiz.png")), first.gameObject.GetComponentInChildren<UITexture>().mainTexture.bytes);
		Assert.Equal("Capital Quiz", GameObject.Find("7001").GetComponent<MyInAppAdButtonManager>().appName);
		Assert.Equal(0, GameObject.Find("Scrollview").GetComponent<UIScrollBar>().value);
		Assert.False(GameObject.Find("Loading").activeSelf);
		Assert.False(GameObject.Find("VerifyInternet").activeSelf);

		Assert.Contains("Open URL: http://dratavan.example/apps/flagquiz", Type("click 7000"));
		Type("click BackButton");
		Assert.False(GameObject.Find("InAppAdScreen").activeSelf);
	}

	[Fact]
	public void AppsOfTheCurrentLanguageAndNoneOfTheLastVisit() {
		ShowScreen();
		Type("click BackButton");
		// Changed between two visits: the second list holds only the Spanish app, with no button
		// left over from the first visit.
		Localization.language = "Spanish";
		ShowScreen();

		Assert.Equal(1, grid.transform.childCount);
		Assert.Equal("Quiz de Banderas", GameObject.Find("7000").GetComponent<MyInAppAdButtonManager>().appName);
	}

	[Fact]
	public void SavedIconIsTakenFromDisk() {
		// An icon already on disk must be used as it is, not fetched again.
		File.WriteAllBytes(DataFile("flagquiz.png"), new byte[] { 1, 2, 3 });
		ShowScreen();

		Assert.Equal(new byte[] { 1, 2, 3 }, GameObject.Find("7000").GetComponentInChildren<UITexture>().mainTexture.bytes);
	}

	[Fact]
	public void IconNameLeadingOutOfTheFolderIsRefused() {
		MyInAppAdButtonManager button = GameObject.Find("InAppAdButton").GetComponent<MyInAppAdButtonManager>();
		// Setting appIcon starts the icon load; a name leading out of the data folder must set no
		// texture and write no file.
		button.appIcon = "../flagquiz.png";

		Assert.Null(button.gameObject.GetComponentInChildren<UITexture>().mainTexture);
		Assert.False(File.Exists(DataFile("../flagquiz.png")));
	}

	[Fact]
	public void IconTheServerDoesNotHaveIsNotSaved() {
		GameObject.Find("InAppAdButton").GetComponent<MyInAppAdButtonManager>().appIcon = "missing.png";

		Assert.False(File.Exists(DataFile("missing.png")));
	}

	[Theory]
	[InlineData(NetworkReachability.NotReachable, null)]
	[InlineData(NetworkReachability.ReachableViaLocalAreaNetwork, "http://127.0.0.1:9")]
	public void NoNetworkOrNoAnswerShowsVerifyInternet(NetworkReachability reachability, string closedProxy) {
		Application.internetReachability = reachability;
		if (closedProxy != null)
			Environment.SetEnvironmentVariable("HTTP_PROXY", closedProxy);
		// With no network the request is never made, so Loading is never shown; with a proxy that
		// does not answer Loading is shown first, and in both cases the screen ends on
		// VerifyInternet with an empty Grid.
		Assert.Equal(closedProxy != null, Type("send GameManager ShowScreen InAppAdScreen").Contains("Loading shown"));

		Assert.True(GameObject.Find("VerifyInternet").activeSelf);
		Assert.False(GameObject.Find("Loading").activeSelf);
		Assert.Equal(0, grid.transform.childCount);
	}
}
