/*
 * Error types for the network layer, told apart by type. A packet error holds a message and an
 * integer code, a disconnect error also records the user index involved, and the relay-break
 * signal carries no data.
 */
using System;

namespace BRIVONOR
{
    public class PacketException : Exception
    {
        private int errorCode;

        public PacketException(int errorCode, string message)
            : base(message)
        {
            this.errorCode = errorCode;
        }

        public int ErrorCode { get { return errorCode; } }
    }

    public class UserDisconnectException : PacketException
    {
        private int userIndex;

        public UserDisconnectException(int userIndex, int errorCode, string message)
            : base(errorCode, message)
        {
            this.userIndex = userIndex;
        }

        public int UserIndex { get { return userIndex; } }
    }

    public class BreakRelayHandleException : Exception
    {
        public BreakRelayHandleException()
        {
        }
    }
}
