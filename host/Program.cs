// The start: does Unity's part and no more. Sets the folders and the server address, builds the first
// scene, runs the frame loop and reads typed lines on standard input (see HostCommands).
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string server = null;
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--server") server = args[i + 1];
			else if (args[i] == "--data") Player.DataPath = Path.GetFullPath(args[i + 1]);
			else if (args[i] == "--login") PFConfig.m_eLogin = (E_LOGIN)Enum.Parse(typeof(E_LOGIN), args[i + 1]);
		}
		Start(server);

		BlockingCollection<string> lines = new BlockingCollection<string>();
		new Thread(() => { string l; while ((l = Console.ReadLine()) != null) lines.Add(l); lines.CompleteAdding(); }) { IsBackground = true }.Start();
		while (!Player.HasQuit)
		{
			if (lines.TryTake(out string line))
			{
				if (!HostCommands.Run(line))
					break;
				continue;
			}
			if (lines.IsCompleted)
				break;
			Player.Frame();
			Thread.Sleep(16);
		}
		return 0;
	}

	/// <summary>Points the client at the server and loads the first scene.</summary>
	public static void Start(string server)
	{
		HostScenes.Register();
		if (null != server)
		{
			server = server.TrimEnd('/');
			PlayerPrefs.SetString("SERVER_COMM", server);
			PlayerPrefs.SetString("SERVER_MGR", server);
			PlayerPrefs.SetString("SERVER_PROFILE_DOWNLOAD", server + "/Profile/");
			PlayerPrefs.SetString("SERVER_PROFILE_UPLOAD", server + "/upload");
		}
		Player.LoadScene(HostScenes.First);
	}
}
