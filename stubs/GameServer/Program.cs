// A stand-in of the game's server (the real one is not available); see GameServer.cs.
using System;
using System.IO;
using System.Threading;

/// <summary>
/// Usage: GameServer [port] [dataFile]. Missing arguments come from GAME_SERVER_PORT (default 8642)
/// and GAME_SERVER_DATA (default gameserver.json in the current directory). Runs until killed.
/// </summary>
static class GameServerProgram
{
	static int Main(string[] args)
	{
		string portText = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
		string dataFile = args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable("GAME_SERVER_DATA");
		int port = 8642;
		if (!string.IsNullOrEmpty(portText) && !int.TryParse(portText, out port))
		{
			Console.Error.WriteLine("Bad port: " + portText);
			return 2;
		}
		if (string.IsNullOrEmpty(dataFile)) dataFile = "gameserver.json";
		dataFile = Path.GetFullPath(dataFile);

		GameServer server = new GameServer(port, dataFile);
		server.Start();
		Console.WriteLine("Game server listening on http://127.0.0.1:" + port + "/ (data file " + dataFile + ")");
		Thread.Sleep(Timeout.Infinite);
		return 0;
	}
}
