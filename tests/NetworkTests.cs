// The client's networking through Network and NetworkHandler against the server stand-in on
// loopback (ports of Resources/_NetworkConfig/ClientConfig.xml).
using System;
using System.IO;
using System.Threading;
using BRIVONOR;
using ServerStandIn;
using UnityEngine;
using Xunit;

public class NetworkTests
{
    /// <summary>
    /// Created on the first Setup and shared by every test in the class.
    /// </summary>
    static StandInServer s_Server;

    /// <summary>
    /// Walks up from the test binary's directory to the first ancestor where the relative path
    /// exists as a file or folder, so the repo's Resources is found from any build output folder;
    /// throws FileNotFoundException when no ancestor has it.
    /// </summary>
    static string RepoPath(string relative)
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
    /// The server stand-in, the start scene's application object and a Network with no connection.
    /// </summary>
    static StandInServer Setup()
    {
        if (s_Server == null)
        {
            UnityEngine.Resources.Root = RepoPath("Resources");
            s_Server = TestServer.Get();

            new GameObject("Application").AddComponent<_O2JamU_Application>();
        }

        // Each test starts with neither server connected.
        Network.Instance.DisconnectTo(ServerType.GameServer);
        Network.Instance.DisconnectTo(ServerType.LoginServer);
        lock (s_Server)
            s_Server.catalogue.GameVersion = Network.GAME_VERSION;
        // Clears the handlers a previous test left on the shared NetworkHandler.
        NetworkHandler.Instance.OnServerConnectedHandler = null;
        NetworkHandler.Instance.OnServerDisconnectedHandler = null;
        return s_Server;
    }

    /// <summary>
    /// Pumps the client's network every 5 ms until done holds or 10 seconds of wall clock pass,
    /// then fails if it still doesn't hold.
    /// </summary>
    static void Pump(Func<bool> done)
    {
        DateTime end = DateTime.Now.AddSeconds(10);
        while (!done() && DateTime.Now < end)
        {
            Network.Instance.UpdateNetwork();
            Thread.Sleep(5);
        }
        Assert.True(done(), "no answer in time");
    }

    /// <summary>
    /// Logs in (GUI_Title's way: Login once the login server is connected) and returns the code
    /// the login ends with.
    /// </summary>
    static int LoginRefusal()
    {
        int code = 0;
        NetworkHandler.Instance.OnServerConnectedHandler = server => Network.Instance.Login();
        // Only a login-server disconnect records its error code; the pump stops once that code is
        // non-zero.
        NetworkHandler.Instance.OnServerDisconnectedHandler = (server, error, message) => { if (server == ServerType.LoginServer) code = error; };
        NetworkHandler.Instance.ConnectToServer(ServerType.LoginServer);
        Pump(() => code != 0);
        return code;
    }

    [Fact]
    public void LoginLeadsToGameServerAndReplyReachesSubscriber()
    {
        Setup();
        GlobalData.Instance.TryFormal = false;
        GlobalData.Instance.CurrentLoginType = GlobalEnum.LoginType.GuestLogin;

        L2C_LoginAck loginAck = null;
        G2C_GetRefreshedMyInfoAck myInfo = null;
        // Held in locals so the very same delegates can be removed in the finally block.
        NetworkHandler.delegateOnReceivedPacket<L2C_LoginAck> onLogin = packet => loginAck = packet;
        NetworkHandler.delegateOnReceivedPacket<G2C_GetRefreshedMyInfoAck> onMyInfo = packet => myInfo = packet;
        NetworkHandler.Instance.Add_L2C_Handler(onLogin);
        NetworkHandler.Instance.Add_G2C_Handler(onMyInfo);
        // Login once the login server connects; once the game server connects, asking for the
        // refreshed info proves the handover worked.
        NetworkHandler.Instance.OnServerConnectedHandler = server =>
        {
            if (server == ServerType.LoginServer)
                Network.Instance.Login();
            else
                Network.Instance.SendPacket(new C2G_GetRefreshedMyInfo());
        };
        try
        {
            NetworkHandler.Instance.ConnectToServer(ServerType.LoginServer);
            Pump(() => myInfo != null);
        }
        finally
        {
            // Removed even on failure, so replies in later tests don't reach these handlers.
            NetworkHandler.Instance.Remove_L2C_Handler(onLogin);
            NetworkHandler.Instance.Remove_G2C_Handler(onMyInfo);
        }

        // The login reply filled NetworkData and handed over to the game server with its key.
        Assert.Equal(loginAck.userIndex, NetworkData.Instance.UserIndex);
        // After the handover the game server stays connected and the login server connection is
        // closed.
        Assert.True(Network.Instance.get_GameServer.Connected);
        Assert.False(Network.Instance.get_LoginServer.Connected);
        // The game server's reply shows the same coins and nickname the login reply gave.
        Assert.Equal(loginAck.coin, myInfo.coin);
        Assert.Equal(loginAck.nickname, myInfo.player_nickname);
    }

    [Fact]
    public void WrongVersionIsRefusedWithVersionCheckError()
    {
        StandInServer server = Setup();
        // Setup restores the real version for the next test.
        lock (server)
            server.catalogue.GameVersion = "0.0.0.00";
        GlobalData.Instance.TryFormal = false;

        Assert.Equal((int)DisconnectErrorCode.VersionCheckError, LoginRefusal());
    }

    [Fact]
    public void WrongPasswordIsRefusedWithInvalidPassword()
    {
        StandInServer server = Setup();
        lock (server)
        {
            if (!server.players.Exists(p => p.loginId == "tester"))
                server.players.Add(new Player { userIndex = 9001, loginId = "tester", password = "right", email = "tester@localhost", nickname = "tester" });
        }
        GlobalData.Instance.TryFormal = true;
        GlobalData.Instance.UserName = "tester";
        GlobalData.Instance.Password = "wrong";

        // GUI_Title shows its MismatchInfo alert for this code.
        Assert.Equal((int)DisconnectErrorCode.InvalidPassword, LoginRefusal());
    }
}
