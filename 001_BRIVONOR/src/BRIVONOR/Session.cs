/*
 * One end of a connection over a TCP socket. Frames are [int16 length of the whole frame][int16
 * packet id][body], little-endian. Update() receives what has arrived, cuts it into frames and
 * hands each to handle_packet on the caller's thread; session packets (disconnect, heartbeat,
 * verify) are read here, every other frame goes to the packet handler manager. Disconnect closes
 * the socket at once and reports the code through OnDisconnectedCallback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;

namespace BRIVONOR
{
    public delegate void OnDisconnectedCallback(Session session, int error_code, string error_string);

    public abstract class Session
    {
        private const int HeaderSize = 4;

        private static Dictionary<short, Type> s_SessionPacketTypes = null;

        private string nodeName;
        private SessionLogType sessionLogType = SessionLogType.None;
        private long recvHandleCount = 0;
        private long sendHandleCount = 0;

        private byte[] m_RecvBuffer = new byte[short.MaxValue * 2];
        private int m_RecvLength = 0;

        protected Socket m_Socket = null;
        protected bool bConnected = false;
        protected IPacketHandlerManager m_PacketHandlerManager;

        public OnDisconnectedCallback OnDisconnectedCallback = null;

        protected Session(string nodeName, IPacketHandlerManager packetHandlerManager)
        {
            this.nodeName = nodeName;
            m_PacketHandlerManager = packetHandlerManager;
        }

        public string NodeName { get { return nodeName; } }

        public SessionLogType SessionLogType
        {
            get { return sessionLogType; }
            set { sessionLogType = value; }
        }

        /// <summary>
        /// Frames received so far; the frame being handled has this index.
        /// </summary>
        public long RecvHandleCount { get { return recvHandleCount; } }

        /// <summary>
        /// Frames sent so far; the frame being sent gets this index.
        /// </summary>
        public long SendHandleCount { get { return sendHandleCount; } }

        public IPacketHandlerManager PacketHandlerManager { get { return m_PacketHandlerManager; } }

        public virtual bool Connected
        {
            get { return bConnected && m_Socket != null; }
        }

        /// <summary>
        /// Takes over a socket that is already connected (a server's accepted socket).
        /// </summary>
        protected void Attach(Socket socket)
        {
            m_Socket = socket;
            m_Socket.NoDelay = true;
            m_RecvLength = 0;
            bConnected = true;
        }

        /// <summary>
        /// Sends the whole frame held in stream (its buffer from 0 to Length).
        /// </summary>
        protected void SendStream(MemoryStream stream)
        {
            if (m_Socket == null || !bConnected)
                return;

            try
            {
                int offset = 0;
                int length = (int)stream.Length;
                byte[] buffer = stream.GetBuffer();
                while (offset < length)
                    offset += m_Socket.Send(buffer, offset, length - offset, SocketFlags.None);
                ++sendHandleCount;
            }
            catch (SocketException e)
            {
                Log.WriteError("[{0}] send failed : {1}", NodeName, e.Message);
                Disconnect((int)DisconnectErrorCode.NetworkError, e.Message);
            }
            catch (ObjectDisposedException e)
            {
                Disconnect((int)DisconnectErrorCode.NetworkError, e.Message);
            }
            finally
            {
                stream.Close();
            }
        }

        /// <summary>
        /// Sends a packet by the id written on its PacketAttribute, logged by its PacketLogType.
        /// </summary>
        protected void SendPacketObject(object packet, PacketAttribute attr)
        {
            MemoryStream packetStream = PacketWriteFormatter.Instance.Serialize(packet);

            if (SessionLogType != SessionLogType.None && attr.LogType != PacketLogType.None || attr.LogType == PacketLogType.Always)
            {
                if (attr.LogType != PacketLogType.Always && (attr.LogType == PacketLogType.NameOnly || SessionLogType == SessionLogType.NameOnly))
                    Log.Write("[{0}] Send : {1}, sendIndex : {2}", NodeName, packet.ToString(), SendHandleCount);
                else
                    Log.Write("[{0}] Send : {1}, sendIndex : {2}", NodeName, PacketLogFormatter.Instance.Serialize(packet), SendHandleCount);
            }

            SendStream(packetStream);
        }

        public void Disconnect(int error_code)
        {
            Disconnect(error_code, null);
        }

        /// <summary>
        /// Tells the other end why (PacketDisconnect), closes the socket, and reports error_code
        /// through OnDisconnectedCallback. Safe inside a handler: the frames left unhandled are
        /// dropped.
        /// </summary>
        public virtual void Disconnect(int error_code, string error_string)
        {
            if (m_Socket == null)
                return;

            if (bConnected)
            {
                PacketDisconnect packet = new PacketDisconnect();
                packet.error_code = error_code;
                packet.error_string = error_string;
                try
                {
                    SendPacketObject(packet, PacketAttribute.GetAttribute(typeof(PacketDisconnect)));
                }
                catch (Exception)
                {
                }
            }

            Closed(error_code, error_string);
        }

        /// <summary>
        /// Drops the connection without a word to the other end and reports error_code.
        /// </summary>
        protected void Closed(int error_code, string error_string)
        {
            if (m_Socket == null)
                return;

            bool bWasConnected = bConnected;
            Socket socket = m_Socket;
            m_Socket = null;
            bConnected = false;
            m_RecvLength = 0;

            CloseSocket(socket);

            Log.Write("[{0}] Disconnected : {1}({2}) {3}", NodeName, PacketDisconnect.GetErrorCodeString(error_code), error_code, error_string);

            if (bWasConnected && OnDisconnectedCallback != null)
                OnDisconnectedCallback(this, error_code, error_string);
        }

        protected virtual void CloseSocket(Socket socket)
        {
            try
            {
                if (socket.Connected)
                    socket.Shutdown(SocketShutdown.Both);
            }
            catch (Exception)
            {
            }
            socket.Close();
        }

        /// <summary>
        /// Receives what has arrived and handles every whole frame in it.
        /// </summary>
        public virtual void Update()
        {
            if (m_Socket == null || !bConnected)
                return;

            bool bClosed = false;
            try
            {
                while (m_Socket.Available > 0)
                {
                    int received = m_Socket.Receive(m_RecvBuffer, m_RecvLength, m_RecvBuffer.Length - m_RecvLength, SocketFlags.None);
                    if (received <= 0)
                    {
                        bClosed = true;
                        break;
                    }
                    m_RecvLength += received;
                    if (!HandleFrames())
                        return;
                }

                // Readable with nothing to read means the other end has closed.
                if (!bClosed && m_Socket.Poll(0, SelectMode.SelectRead) && m_Socket.Available == 0)
                    bClosed = true;
            }
            catch (SocketException e)
            {
                if (m_Socket != null)
                    Closed((int)DisconnectErrorCode.NetworkError, e.Message);
                return;
            }

            if (bClosed && m_Socket != null)
                Closed((int)DisconnectErrorCode.NetworkError, "connection closed");
        }

        /// <summary>
        /// Returns false when the session was disconnected while handling.
        /// </summary>
        private bool HandleFrames()
        {
            int offset = 0;
            while (m_RecvLength - offset >= HeaderSize)
            {
                short length = BitConverter.ToInt16(m_RecvBuffer, offset);
                if (length < HeaderSize)
                {
                    Disconnect((int)DisconnectErrorCode.PacketInputError, "wrong frame length : " + length);
                    return false;
                }
                if (m_RecvLength - offset < length)
                    break;

                byte[] frame = new byte[length];
                Buffer.BlockCopy(m_RecvBuffer, offset, frame, 0, length);
                offset += length;

                ++recvHandleCount;
                try
                {
                    handle_packet(new MemoryStream(frame, 0, length, false, true));
                }
                catch (Exception e)
                {
                    Log.WriteError("[{0}] {1}", NodeName, e.ToString());
                    Disconnect((int)DisconnectErrorCode.PacketHandleError, e.Message);
                }

                if (m_Socket == null || !bConnected)
                    return false;
            }

            if (offset > 0)
            {
                Buffer.BlockCopy(m_RecvBuffer, offset, m_RecvBuffer, 0, m_RecvLength - offset);
                m_RecvLength -= offset;
            }
            return true;
        }

        /// <summary>
        /// packet is a whole received frame (MemoryStream) or a packet object already read.
        /// </summary>
        protected virtual void handle_packet(object packet)
        {
            if (packet is MemoryStream)
            {
                MemoryStream packetStream = packet as MemoryStream;
                short packetId = BitConverter.ToInt16(packetStream.GetBuffer(), 2);

                Type sessionPacketType = GetSessionPacketType(packetId);
                if (sessionPacketType != null)
                {
                    packetStream.Seek(HeaderSize, SeekOrigin.Begin);
                    BinaryReader reader = new BinaryReader(packetStream);
                    object sessionPacket = PacketReadFormatter.Instance.Serialize(sessionPacketType, reader);
                    reader.Close();

                    PacketLogType logType = PacketAttribute.GetLogType(sessionPacketType);
                    if (logType == PacketLogType.Always || SessionLogType != SessionLogType.None && logType != PacketLogType.None)
                        Log.Write("[{0}] Receive : {1}, recvIndex : {2}", NodeName, PacketLogFormatter.Instance.Serialize(sessionPacket), RecvHandleCount);

                    handle_session_packet(sessionPacket);
                    return;
                }

                packetStream.Seek(2, SeekOrigin.Begin);
                packet = m_PacketHandlerManager.deserialize_packet(this, packetStream, RecvHandleCount, true);
            }

            m_PacketHandlerManager.handle_packet(this, packet);
        }

        /// <summary>
        /// A PacketDisconnect ends the session with its code; a heartbeat is answered with its key.
        /// </summary>
        protected virtual void handle_session_packet(object packet)
        {
            if (packet is PacketDisconnect)
            {
                PacketDisconnect disconnect = packet as PacketDisconnect;
                Closed(disconnect.error_code, disconnect.error_string);
            }
            else if (packet is PacketHeartbeat)
            {
                PacketHeartbeatAck ack = new PacketHeartbeatAck();
                ack.heartbeat_key = (packet as PacketHeartbeat).heartbeat_key;
                SendPacketObject(ack, PacketAttribute.GetAttribute(typeof(PacketHeartbeatAck)));
            }
        }

        /// <summary>
        /// The session packet type of an id, or null when the id is a channel packet.
        /// </summary>
        protected static Type GetSessionPacketType(short packetId)
        {
            lock (typeof(Session))
            {
                if (s_SessionPacketTypes == null)
                {
                    s_SessionPacketTypes = new Dictionary<short, Type>();
                    Type[] types = {
                        typeof(PacketVerify), typeof(PassedPacketVerify), typeof(RelayPacketVerify),
                        typeof(MasterPacketVerify), typeof(SSConnectorPacketVerify), typeof(VersionedPacketVerify),
                        typeof(PacketDisconnect), typeof(SSPacketDisconnect),
                        typeof(PacketHeartbeat), typeof(PacketHeartbeatAck),
                    };
                    foreach (Type type in types)
                        s_SessionPacketTypes.Add(PacketAttribute.GetAttribute(type).PacketId, type);
                }
            }

            Type result;
            s_SessionPacketTypes.TryGetValue(packetId, out result);
            return result;
        }
    }
}
