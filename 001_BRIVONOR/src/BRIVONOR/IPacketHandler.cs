/*
 * Base for per-type handlers: deserialize_packet reads one PacketType value and requires it to
 * consume the stream exactly, while subclasses supply the type and handle_packet.
 */
using System;
using System.IO;

namespace BRIVONOR
{
    public abstract class IPacketHandler
    {
        public abstract Type PacketType { get; }
        public object deserialize_packet(Session session, BinaryReader reader, long recvIndex, bool bClose)
        {
            try
            {
                object packet = PacketReadFormatter.Instance.Serialize(PacketType, reader);

                // Leftover bytes are an error: a 20-byte stream read only to position 18 throws
                // with Stream Left : 2.
                if (reader.BaseStream.Position < reader.BaseStream.Length)
                    throw new Exception(string.Format("[{0}] Stream Left : {1}, recvIndex : {2}", PacketType.ToString(), reader.BaseStream.Length - reader.BaseStream.Position, recvIndex));

                return packet;
            }
            catch (System.IO.EndOfStreamException e)
            {
                // A truncated stream is rethrown with the packet type, stream length and recvIndex
                // added.
                throw new Exception(string.Format("[{0}] {1}, length : {2}, recvIndex : {3}", PacketType.ToString(), e.Message, reader.BaseStream.Length, recvIndex));
            }
            finally
            {
                // Runs on success and failure alike, so with bClose true the reader is closed even
                // when deserialization throws.
                if (bClose)
                    reader.Close();
            }
        }

        public abstract void handle_packet(Session session, object packet);
        protected IPacketHandler() { }
    }
}
