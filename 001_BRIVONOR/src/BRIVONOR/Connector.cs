/*
 * Client end of a session. The constructor reads its node of the client config (xml text or a
 * file), e.g.
 *   <ClientConfig>
 *     <LoginConnector>
 *       <Host>127.0.0.1</Host>            host used by ConnectTo(hostname) in place of hostname
 *       <Port>27101</Port>                port used by ConnectTo(hostname)
 *       <ConnectTimeout>5000</ConnectTimeout>    ms before a connect counts as timed out
 *       <SessionLogType>None</SessionLogType>
 *       <CheckEmptyHandler>Log</CheckEmptyHandler>
 *     </LoginConnector>
 *   </ClientConfig>
 * ConnectTo starts the connect and returns; Update() finishes it: on success the verify object
 * goes out first and OnConnectedCallback(true) runs, on failure OnConnectedCallback(false) runs
 * with CheckPingTimeout telling a timeout (no answer) from a refusal. All callbacks and handlers
 * run inside Update, on the caller's thread.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Xml;

namespace BRIVONOR
{
    public delegate void OnConnectedCallback(bool bConnected);

    public class Connector : Session
    {
        protected PacketVerify verify;

        private Type m_SendPacketIdType;
        private string m_ConfigHost = null;
        private int m_ConfigPort = 0;
        private int m_ConnectTimeout = 5000;
        private CheckEmptyHandlerType m_CheckEmptyHandler = CheckEmptyHandlerType.Log;

        private bool bConnecting = false;
        private bool bCheckPingTimeout = false;
        private Task m_ConnectTask = null;
        private DateTime m_ConnectStartTime;

        public OnConnectedCallback OnConnectedCallback = null;

        public Connector(string xmlFilename, bool bFile, string nodePath, string verifyString, IPacketHandlerManager packetHandlerManager, Type sendPacketIdType)
            : base(nodePath, packetHandlerManager)
        {
            m_SendPacketIdType = sendPacketIdType;

            LoadConfig(xmlFilename, bFile, nodePath);

            verify = CreateVerify();
            verify.verify_string = verifyString;
            verify.protocol_version = PacketVersionAttribute.GetVersion(sendPacketIdType);

            m_PacketHandlerManager.CheckEmptyHandler(CheckEmptyHandler);
        }

        private void LoadConfig(string xml, bool bFile, string nodePath)
        {
            XmlDocument doc = new XmlDocument();
            if (bFile)
                doc.Load(xml);
            else
                doc.LoadXml(xml);

            XmlNode node = doc.SelectSingleNode("//" + nodePath);
            if (node == null)
                throw new Exception(string.Format("config node doesn't exist : {0}", nodePath));

            XmlNode child = node.SelectSingleNode("Host");
            if (child != null && child.InnerText.Trim().Length > 0)
                m_ConfigHost = child.InnerText.Trim();

            child = node.SelectSingleNode("Port");
            if (child != null)
                m_ConfigPort = int.Parse(child.InnerText.Trim());

            child = node.SelectSingleNode("ConnectTimeout");
            if (child != null)
                m_ConnectTimeout = int.Parse(child.InnerText.Trim());

            child = node.SelectSingleNode("SessionLogType");
            if (child != null)
                SessionLogType = (SessionLogType)Enum.Parse(typeof(SessionLogType), child.InnerText.Trim());

            child = node.SelectSingleNode("CheckEmptyHandler");
            if (child != null)
                m_CheckEmptyHandler = (CheckEmptyHandlerType)Enum.Parse(typeof(CheckEmptyHandlerType), child.InnerText.Trim());
        }

        protected virtual PacketVerify CreateVerify()
        {
            return new PacketVerify();
        }

        public CheckEmptyHandlerType CheckEmptyHandler { get { return m_CheckEmptyHandler; } }

        public bool Connecting { get { return bConnecting; } }

        /// <summary>
        /// True when the last connect failed because no answer came in time (or the network could
        /// not be reached); false when the host answered with a refusal.
        /// </summary>
        public bool CheckPingTimeout { get { return bCheckPingTimeout; } }

        /// <summary>
        /// Connects to the configured port; the configured host, when set, takes the place of
        /// hostname (the setting that points the client at a server).
        /// </summary>
        public void ConnectTo(string hostname)
        {
            ConnectTo(string.IsNullOrEmpty(m_ConfigHost) ? hostname : m_ConfigHost, m_ConfigPort);
        }

        public virtual void ConnectTo(string hostname, int port)
        {
            if (m_Socket != null)
                Closed((int)DisconnectErrorCode.Normal, "reconnect");

            // A name that cannot be resolved throws SocketException here.
            IPAddress address;
            if (!IPAddress.TryParse(hostname, out address))
                address = Dns.GetHostAddresses(hostname)[0];
            IPEndPoint endPoint = new IPEndPoint(address, port);

            bCheckPingTimeout = false;
            bConnecting = true;
            m_ConnectStartTime = DateTime.UtcNow;

            m_Socket = new Socket(address.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
            m_Socket.NoDelay = true;
            m_ConnectTask = m_Socket.ConnectAsync(endPoint);

            Log.Write("[{0}] Connecting to {1}:{2}", NodeName, address, port);
        }

        public override bool Connected
        {
            get { return !bConnecting && base.Connected; }
        }

        public override void Disconnect(int error_code, string error_string)
        {
            if (bConnecting)
            {
                bConnecting = false;
                m_ConnectTask = null;
            }
            base.Disconnect(error_code, error_string);
        }

        public void SendPacket(object packet)
        {
            if (packet == null)
                throw new Exception("packet is null");

            if (m_Socket == null || !m_Socket.Connected || !bConnected)
                return;

            PacketAttribute attr = PacketAttribute.GetAttribute(packet.GetType());

            short packetId = attr.GetPacketId(m_SendPacketIdType);
            if (GetSessionPacketType(packetId) == null && !Enum.IsDefined(m_SendPacketIdType, Enum.ToObject(m_SendPacketIdType, packetId)))
                throw new Exception(string.Format("packet id:{0} is wrong, sendIndex : {1}", packetId, SendHandleCount));

            SendPacketObject(packet, attr);
        }

        public override void Update()
        {
            if (bConnecting)
            {
                UpdateConnecting();
                return;
            }

            base.Update();
        }

        private void UpdateConnecting()
        {
            if (!m_ConnectTask.IsCompleted)
            {
                if ((DateTime.UtcNow - m_ConnectStartTime).TotalMilliseconds < m_ConnectTimeout)
                    return;

                ConnectFailed(true, "connect timeout");
                return;
            }

            if (m_ConnectTask.IsFaulted || m_ConnectTask.IsCanceled)
            {
                SocketException e = (m_ConnectTask.Exception != null) ? m_ConnectTask.Exception.InnerException as SocketException : null;
                // Refused (or reset) means the host is there and turned us away; anything else
                // means it could not be reached.
                bool bTimeout = (e == null) || (e.SocketErrorCode != SocketError.ConnectionRefused && e.SocketErrorCode != SocketError.ConnectionReset);
                ConnectFailed(bTimeout, (e != null) ? e.Message : "connect failed");
                return;
            }

            bConnecting = false;
            m_ConnectTask = null;
            Attach(m_Socket);

            Log.Write("[{0}] Connected to {1}", NodeName, m_Socket.RemoteEndPoint);

            SendPacketObject(verify, PacketAttribute.GetAttribute(verify.GetType()));
            if (!bConnected)
                return;

            if (OnConnectedCallback != null)
                OnConnectedCallback(true);
        }

        private void ConnectFailed(bool bTimeout, string message)
        {
            Log.Write("[{0}] Connect failed : {1}", NodeName, message);

            bCheckPingTimeout = bTimeout;
            bConnecting = false;
            m_ConnectTask = null;

            Socket socket = m_Socket;
            m_Socket = null;
            try
            {
                socket.Close();
            }
            catch (Exception)
            {
            }

            if (OnConnectedCallback != null)
                OnConnectedCallback(false);
        }
    }
}
