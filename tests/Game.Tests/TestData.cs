using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

static class TestData
{
	// A new empty folder for the game's saved data.
	public static string NewFolder()
	{
		string path = Path.Combine(Path.GetTempPath(), "game-tests", Path.GetRandomFileName());
		Directory.CreateDirectory(path);
		return path;
	}

	// Starts the game as the Host does and runs frames until it shows the menu; settings, when
	// given, change the shipped data (server addresses, the build's type) before the first frame.
	public static void Boot(string folder, Action settings = null)
	{
		GameHost.Start(folder);
		if (settings != null)
			settings();
		for (int i = 0; i < 600 && !(GameManager.instance != null && GameManager.instance.IsMenu()); i++)
			GameHost.RunFrames(1);
		Assert.True(GameManager.instance.IsMenu());
	}

	public static void Boot()
	{
		Boot(NewFolder());
	}

	// Boots a player who has played the tutorials (and bought the first board, which the deck shop
	// teaches): the menu opens on the landing screen.
	public static void BootPastTutorials()
	{
		BootPastTutorials(NewFolder());
	}

	public static void BootPastTutorials(string folder, Action settings = null)
	{
		Boot(folder, settings);
		foreach (int tutorialRule in new[] { 539672958, 856264343, 127277774, 473903341 })
			ProgressionManager.instance.CompleteRule(tutorialRule);
		SaveDataInterface.Save();
		Boot(folder, settings);
	}

	// Runs frames until done holds; with realTime each frame waits a moment, for a server's answer,
	// for up to 30 seconds on a busy machine.
	public static void RunUntil(Func<bool> done, bool realTime = false)
	{
		System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		for (int i = 0; (i < 2000 || realTime && clock.Elapsed.TotalSeconds < 30) && !done(); i++)
		{
			GameHost.RunFrames(1);
			if (realTime)
				Thread.Sleep(2);
		}
		Assert.True(done());
	}

	// A row of a list, once the list is filled that far.
	public static Transform ListEntry(MUIList list, int index)
	{
		RunUntil(() => list.GetDynamicLength() > index);
		return list.GetDynamicElement(index).transform;
	}

	// A tap with the mouse where it is.
	public static void Tap()
	{
		Input.SetMouseButton(0, true);
		GameHost.RunFrames(1);
		Input.SetMouseButton(0, false);
		GameHost.RunFrames(1);
	}

	// A button of the dialog on screen, once one shows.
	public static void ClickDialog(string button)
	{
		RunUntil(() => DialogManager.instance.IsDialogActive());
		Click(DialogManager.instance.activeDialog.transform.Find(button));
	}

	// A tap with the mouse at a point of the screen, or on a widget of the UI.
	public static void Click(Vector3 screenPoint)
	{
		Input.SetMousePosition(screenPoint);
		GameHost.RunFrames(2);
		Input.SetMouseButton(0, true);
		GameHost.RunFrames(2);
		Input.SetMouseButton(0, false);
		GameHost.RunFrames(2);
	}

	// A press of a key of the device (Escape is its back button).
	public static void Press(KeyCode key)
	{
		Input.SetKey(key, true);
		GameHost.RunFrames(1);
		Input.SetKey(key, false);
		GameHost.RunFrames(2);
	}

	public static void Click(Component widget)
	{
		Click(MUISystem.instance.camera.WorldToScreenPoint(widget.transform.position));
	}
}

// A web server on 127.0.0.1 that a test starts: it answers each request with the handler's status
// and body. With hold set, a body's second half waits until the test releases it.
sealed class LocalServer : IDisposable
{
	readonly HttpListener listener = new HttpListener();
	public readonly string url;
	public readonly ManualResetEventSlim released = new ManualResetEventSlim(true);

	public static int FreePort()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	public LocalServer(int port, Func<string, KeyValuePair<int, byte[]>> handler)
	{
		url = "http://127.0.0.1:" + port + "/";
		listener.Prefixes.Add(url);
		listener.Start();
		Task.Run(async () =>
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try { context = await listener.GetContextAsync(); }
				catch (Exception) { return; }
				KeyValuePair<int, byte[]> answer = handler(context.Request.Url.AbsolutePath.TrimStart('/'));
				context.Response.StatusCode = answer.Key;
				context.Response.ContentLength64 = answer.Value.Length;
				int half = answer.Value.Length / 2;
				context.Response.OutputStream.Write(answer.Value, 0, half);
				context.Response.OutputStream.Flush();
				released.Wait();
				context.Response.OutputStream.Write(answer.Value, half, answer.Value.Length - half);
				context.Response.Close();
			}
		});
	}

	public void Dispose()
	{
		released.Set();
		listener.Close();
	}
}
