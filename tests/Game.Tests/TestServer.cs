using System.Net;
using System.Net.Sockets;
using Server;

namespace Game.Tests
{
	/// <summary>The game server stand-in on a free port of this machine, answering from the data folder.</summary>
	static class TestServer
	{
		public static GameServer Start(string dataFolder)
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			GameServer server = new GameServer(port, dataFolder);
			server.Start();
			return server;
		}
	}
}
