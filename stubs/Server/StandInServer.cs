// Stand-in for the game's login and game servers: one process on this machine that accepts the
// client's connections on the login and game ports, checks the verify packet the client sends
// first, answers C2L_ requests (login, find ID, find password) and, on the game port, C2G_
// requests (GameRequests.cs). It uses the project's BRIVONOR sessions and packet classes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using BRIVONOR;

namespace ServerStandIn
{
    /// <summary>
    /// A client's connection, on the login or the game port.
    /// </summary>
    public class ClientSession : Session
    {
        public StandInServer server;
        public bool bGame;
        public bool bVerified = false;
        public Player player = null;
        public long heartbeatKey = 0;
        public DateTime lastHeartbeat = DateTime.UtcNow;

        public ClientSession(StandInServer server, Socket socket, bool bGame, IPacketHandlerManager manager)
            : base(bGame ? "GameSession" : "LoginSession", manager)
        {
            this.server = server;
            this.bGame = bGame;
            Attach(socket);
        }

        public void Send(object packet)
        {
            PacketAttribute attr = PacketAttribute.GetAttribute(packet.GetType());
            attr.GetPacketId(bGame ? typeof(PID_G2C) : typeof(PID_L2C));
            SendPacketObject(packet, attr);
        }

        public void SendHeartbeat(long key)
        {
            heartbeatKey = key;
            PacketHeartbeat packet = new PacketHeartbeat();
            packet.heartbeat_key = key;
            SendPacketObject(packet, PacketAttribute.GetAttribute(typeof(PacketHeartbeat)));
        }

        protected override void handle_packet(object packet)
        {
            // Nothing but the verify packet is taken before the verify packet.
            MemoryStream stream = packet as MemoryStream;
            if (!bVerified && stream != null && GetSessionPacketType(BitConverter.ToInt16(stream.GetBuffer(), 2)) == null)
            {
                Disconnect((int)DisconnectErrorCode.VerifyError, "not verified");
                return;
            }
            base.handle_packet(packet);
        }

        protected override void handle_session_packet(object packet)
        {
            if (packet is PacketVerify)
                server.OnVerify(this, packet as PacketVerify);
            else if (packet is PacketHeartbeatAck)
            {
                if ((packet as PacketHeartbeatAck).heartbeat_key != heartbeatKey)
                    Disconnect((int)DisconnectErrorCode.HeartbeatError, "wrong heartbeat key");
            }
            else
                base.handle_session_packet(packet);
        }

        /// <summary>
        /// Closes after the client has read what was sent: send side first, then whatever the
        /// client still sends is read off until it closes (or a second passes), so the refusal is
        /// not lost to a reset.
        /// </summary>
        protected override void CloseSocket(Socket socket)
        {
            Task.Run(delegate()
            {
                try
                {
                    socket.Shutdown(SocketShutdown.Send);
                    socket.ReceiveTimeout = 1000;
                    byte[] buffer = new byte[1024];
                    while (socket.Receive(buffer) > 0)
                    {
                    }
                }
                catch (Exception)
                {
                }
                socket.Close();
            });
        }
    }

    public class StandInServer
    {
        public Catalogue catalogue;
        public List<Player> players = new List<Player>();

        private TcpListener m_LoginListener;
        private TcpListener m_GameListener;
        private List<ClientSession> m_Sessions = new List<ClientSession>();
        private Dictionary<long, Player> m_ConnectionKeys = new Dictionary<long, Player>();
        private PacketHandlerManager<ClientSession> m_LoginManager = new PacketHandlerManager<ClientSession>(typeof(PID_C2L));
        private PacketHandlerManager<ClientSession> m_GameManager = new PacketHandlerManager<ClientSession>(typeof(PID_C2G));
        private System.Random m_Random = new System.Random();
        private Thread m_Thread = null;
        private volatile bool m_bRunning = false;
        private int m_HeartbeatSeconds = 10;

        public StandInServer(Catalogue catalogue, int loginPort, int gamePort)
        {
            this.catalogue = catalogue;
            m_LoginListener = new TcpListener(IPAddress.Loopback, loginPort);
            m_GameListener = new TcpListener(IPAddress.Loopback, gamePort);

            m_LoginManager.AddHandler<C2L_Login>(OnLogin);
            m_LoginManager.AddHandler<C2L_FindAccount>(OnFindAccount);
            m_LoginManager.AddHandler<C2L_FindPassword>(OnFindPassword);
            m_LoginManager.CheckEmptyHandler(CheckEmptyHandlerType.Exception);
            m_LoginManager.CheckEmptyHandler();

            new GameRequests(this).AddHandlers(m_GameManager);
            // Logged, not thrown: the mission requests come in with GameRequests.Missions.cs.
            m_GameManager.CheckEmptyHandler(CheckEmptyHandlerType.Exception);
            m_GameManager.CheckEmptyHandler();
        }

        public int LoginPort { get { return ((IPEndPoint)m_LoginListener.LocalEndpoint).Port; } }
        public int GamePort { get { return ((IPEndPoint)m_GameListener.LocalEndpoint).Port; } }

        public void Start()
        {
            m_LoginListener.Start();
            m_GameListener.Start();
            Log.Write("[Server] login port {0}, game port {1}", LoginPort, GamePort);
        }

        /// <summary>
        /// Starts and runs Update on a thread of its own until Stop.
        /// </summary>
        public void StartThread()
        {
            Start();
            m_bRunning = true;
            m_Thread = new Thread(delegate()
            {
                while (m_bRunning)
                {
                    lock (this)
                        Update();
                    Thread.Sleep(2);
                }
            });
            m_Thread.IsBackground = true;
            m_Thread.Start();
        }

        public void Stop()
        {
            m_bRunning = false;
            if (m_Thread != null)
                m_Thread.Join();
            foreach (ClientSession session in m_Sessions.ToArray())
                session.Disconnect((int)DisconnectErrorCode.Normal, "server stop");
            m_LoginListener.Stop();
            m_GameListener.Stop();
        }

        public void Update()
        {
            while (m_LoginListener.Pending())
                Accept(m_LoginListener.AcceptSocket(), false);
            while (m_GameListener.Pending())
                Accept(m_GameListener.AcceptSocket(), true);

            foreach (ClientSession session in m_Sessions.ToArray())
            {
                session.Update();
                if (session.Connected && session.bGame && session.bVerified && (DateTime.UtcNow - session.lastHeartbeat).TotalSeconds >= m_HeartbeatSeconds)
                {
                    session.lastHeartbeat = DateTime.UtcNow;
                    session.SendHeartbeat(NewKey());
                }
            }
        }

        private void Accept(Socket socket, bool bGame)
        {
            ClientSession session = new ClientSession(this, socket, bGame, bGame ? m_GameManager : m_LoginManager);
            session.OnDisconnectedCallback = delegate(Session s, int code, string message) { m_Sessions.Remove((ClientSession)s); };
            m_Sessions.Add(session);
        }

        private long NewKey()
        {
            return ((long)m_Random.Next(1, int.MaxValue) << 32) | (uint)m_Random.Next();
        }

        public void OnVerify(ClientSession session, PacketVerify verify)
        {
            if (verify.verify_string != catalogue.VerifyString)
            {
                session.Disconnect((int)DisconnectErrorCode.VerifyError, "wrong verify string");
                return;
            }

            if (!session.bGame)
            {
                VersionedPacketVerify versioned = verify as VersionedPacketVerify;
                if (versioned == null)
                {
                    session.Disconnect((int)DisconnectErrorCode.VerifyError, "verify expected");
                }
                else if (versioned.version != catalogue.GameVersion)
                {
                    session.Disconnect((int)DisconnectErrorCode.VersionCheckError, string.Format("version {0} is not {1}", versioned.version, catalogue.GameVersion));
                }
                else
                {
                    session.bVerified = true;
                }
                return;
            }

            // The game port takes only the key the login port handed out, once.
            PassedPacketVerify passed = verify as PassedPacketVerify;
            Player player;
            if (passed == null || !m_ConnectionKeys.TryGetValue(passed.connection_key, out player))
            {
                session.Disconnect((int)DisconnectErrorCode.VerifyError, "wrong connection key");
                return;
            }
            m_ConnectionKeys.Remove(passed.connection_key);

            // A second connection of the same player ends the first.
            foreach (ClientSession other in m_Sessions.ToArray())
            {
                if (other != session && other.bGame && other.player == player)
                    other.Disconnect((int)DisconnectErrorCode.DuplicateLogin, "logged in elsewhere");
            }

            session.player = player;
            session.bVerified = true;
        }

        #region login port

        private Player NewPlayer()
        {
            Player player = new Player();
            player.userIndex = 1000 + players.Count + 1;
            player.cash = catalogue.newCash;
            player.gem = catalogue.newGem;
            player.coin = catalogue.newCoin;
            player.level = catalogue.newLevel;
            player.exp = catalogue.LevelStartExp(player.level);
            player.ticketExpiredAt = DateTime.Now;
            player.freeTicketAt = DateTime.Now;
            player.coinRechargeAt = DateTime.Now;
            player.nickname = "Player" + player.userIndex;
            players.Add(player);
            return player;
        }

        private void OnLogin(ClientSession session, C2L_Login packet)
        {
            bool bCreateNew = false;
            Player player;

            if (packet.isFormal)
            {
                player = players.Find(p => p.loginId != null && p.loginId == packet.login_id);
                if (player == null)
                {
                    // With an e-mail the formal login is a sign-up.
                    if (string.IsNullOrEmpty(packet.email) || string.IsNullOrEmpty(packet.login_id))
                    {
                        session.Disconnect((int)DisconnectErrorCode.NoExistAccount, "no such account");
                        return;
                    }
                    if (players.Exists(p => p.email == packet.email))
                    {
                        session.Disconnect((int)DisconnectErrorCode.AlreadyExistsEmail, "e-mail in use");
                        return;
                    }
                    player = NewPlayer();
                    player.loginId = packet.login_id;
                    player.password = packet.password;
                    player.email = packet.email;
                    player.device = packet.device_serial;
                    bCreateNew = true;
                }
                else if (player.password != packet.password)
                {
                    session.Disconnect((int)DisconnectErrorCode.InvalidPassword, "wrong password");
                    return;
                }
                player.accountFlag = 3;
            }
            else
            {
                // A guest is known by its device.
                string device = string.IsNullOrEmpty(packet.device_serial) ? packet.usn : packet.device_serial;
                player = players.Find(p => p.loginId == null && p.device == device);
                if (player == null)
                {
                    player = NewPlayer();
                    player.device = device;
                    player.accountFlag = 9;
                    bCreateNew = true;
                }
            }

            long key = NewKey();
            m_ConnectionKeys[key] = player;

            L2C_LoginAck ack = new L2C_LoginAck();
            ack.userIndex = player.userIndex;
            ack.connectionKey = key;
            ack.hostIp = IPAddress.Parse(catalogue.GameHost);
            ack.port = (short)GamePort;
            ack.nickname = player.nickname;
            ack.bCreateNew = bCreateNew;
            ack.cash = player.cash;
            ack.gem = player.gem;
            ack.coin = player.coin;
            ack.total_play_count = player.playCount;
            ack.max_coin = catalogue.maxCoin;
            ack.recharge_time = catalogue.rechargeTime;
            ack.expoint = player.exp;
            ack.ticket_expired_at = player.ticketExpiredAt;
            ack.free_ticket_at = player.freeTicketAt;
            ack.server_time = DateTime.Now;
            ack.coin_recharge_at = player.coinRechargeAt;
            ack.shop_cash_items = catalogue.shopCashItems;
            ack.shop_game_moeny_item = catalogue.shopGameMoney;
            ack.album_cost = catalogue.albumCost;
            ack.account_flag = player.accountFlag;
            ack.user_email = player.email ?? string.Empty;	// a guest has none: sent empty, as the screens show it
            ack.notifycation = catalogue.notices;
            ack.player_level = player.level;
            ack.player_exp = player.exp;
            ack.next_level_exp = catalogue.NextLevelExp(player.level);
            ack.current_level_exp = catalogue.LevelStartExp(player.level);
            // The levels reached since the last login, once: home shows their class-up popups.
            ack.beLadderLevelUp = player.levelUpRewards.Count > 0;
            ack.levelUpRewardInfo = player.levelUpRewards;
            player.levelUpRewards = new List<LevelUpReward>();
            session.Send(ack);
        }

        private void OnFindAccount(ClientSession session, C2L_FindAccount packet)
        {
            Player player = players.Find(p => p.loginId != null && p.email == packet.user_email);
            if (player == null)
            {
                session.Disconnect((int)DisconnectErrorCode.NoUsingEmailAddress, "no account with this e-mail");
                return;
            }

            L2C_FindAccountAck ack = new L2C_FindAccountAck();
            ack.user_id = player.loginId;
            ack.return_code = 0;
            session.Send(ack);
        }

        private void OnFindPassword(ClientSession session, C2L_FindPassword packet)
        {
            Player player = players.Find(p => p.loginId != null && p.loginId == packet.user_id);
            if (player == null)
            {
                // The title maps NoExistAccount for an ID that does not exist (PasswordNoExistID it does not map).
                session.Disconnect((int)DisconnectErrorCode.NoExistAccount, "no such ID");
                return;
            }
            if (player.email != packet.user_email)
            {
                session.Disconnect((int)DisconnectErrorCode.PasswordNoExistEmail, "e-mail doesn't match");
                return;
            }

            player.password = packet.password;

            L2C_FindPasswordAck ack = new L2C_FindPasswordAck();
            ack.return_code = 0;
            session.Send(ack);
            session.Disconnect((int)DisconnectErrorCode.NormalPasswordConfirm, "password changed");
        }

        #endregion
    }
}
