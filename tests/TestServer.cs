// The server stand-in the tests share: one in-process instance on the ports of
// Resources/_NetworkConfig/ClientConfig.xml (two would not get the same ports).
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using ServerStandIn;

public static class TestServer
{
    static StandInServer s_Server;

    public static string RepoPath(string relative)
    {
        for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
        {
            string path = Path.Combine(dir.FullName, relative);
            if (File.Exists(path) || Directory.Exists(path))
                return path;
        }
        throw new FileNotFoundException(relative);
    }

    /// <summary>
    /// Started on first use; the game version is set back to the client's (a test may change it).
    /// </summary>
    public static StandInServer Get()
    {
        if (s_Server == null)
        {
            string config = RepoPath("Resources/_NetworkConfig/ClientConfig.xml");
            // Another program on this machine may hold the ports for a while (another test run).
            DateTime end = DateTime.Now.AddSeconds(60);
            while (s_Server == null)
            {
                StandInServer server = new StandInServer(Catalogue.Load(RepoPath("stubs/Server/Catalogue.xml")),
                    Program.ConfigPort(config, "LoginConnector"), Program.ConfigPort(config, "GameConnector"));
                try
                {
                    server.StartThread();
                    s_Server = server;
                }
                catch (SocketException)
                {
                    server.Stop();
                    if (DateTime.Now > end)
                        throw;
                    Thread.Sleep(200);
                }
            }
        }
        lock (s_Server)
            s_Server.catalogue.GameVersion = Network.GAME_VERSION;
        return s_Server;
    }
}
