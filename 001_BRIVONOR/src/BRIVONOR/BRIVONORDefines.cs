/*
 * Shared networking definitions: generic handler signatures for session packets and relayed peer
 * packets, disconnect causes and their codes, a per-type serializer factory, language codes,
 * reserved packet IDs, server roles and logging levels. Handlers are typed by session and packet
 * type so one delegate shape serves every packet. Relay handlers receive the sender's user index
 * and a broadcast flag in place of a session.
 */
using System;
using System.Reflection;

namespace BRIVONOR
{
    public delegate void _PacketHandler<ST, PT>(ST session, PT packet);
    public delegate void _RelayPacketHandler<PT>(int sendUserIndex, bool bBroadcast, PT packet);

    public enum CheckEmptyHandlerType
    {
        Log = 0,
        Exception = 1,
        Manual = 2,
    }

    /// <summary>
    /// Both signs occur, and values are neither contiguous nor in declaration order
    /// (PasswordNoExistEmail is 311 but sits between 306 and 307), so compare against the named
    /// members rather than numeric ranges.
    /// </summary>
    public enum DisconnectErrorCode
    {
        Normal = 0,
        SystemError = -1,
        DatabaseError = -2,
        PacketInputError = -3,
        PacketHandleError = -4,
        VerifyError = -5,
        HeartbeatFirstError = -6,
        HeartbeatError = -7,
        ProtocolVersionTooLow = -8,
        DecryptError = -9,
        PingCheckError = -10,
        VersionCheckError = 11,
        UnknownNoteData = 12,
        ClientException = -100,
        ConnectFail = -101,
        NetworkInvalid = -102,
        NoneNetwork = -103,
        NetworkError = 100,
        DuplicateLogin = 101,
        NoWorldServer = 102,
        NoGameServer = 103,
        InvalidAccount = 104,
        AlreadyExistAccount = 106,
        AlreadyExistsEmail = 107,
        AlreadyExistsNickname = 108,
        MailServerError = 109,
        SentTemporaryPassword = 110,
        VersionInvalid = 111,
        UserLimit = 112,
        ServerMaintenance = 113,
        ExistFormalID = 200,
        ExistYourUSN = 201,
        DuplicateID = 202,
        LengthError = 203,
        CharacterError = 204,
        NotCertifyEmail = 205,
        NotCertifyEmailDiff = 206,
        NoExistAccount = 207,
        ExistCertifyPhoneNeedFormalID = 300,
        NotCertifyIDANDDiffConnect = 301,
        NotCertifyYouNeedGuestID = 302,
        ExistUsingFormalID = 303,
        ExistUsingFormalEmail = 304,
        PasswordNoExistID = 305,
        PasswordNotCertifyID = 306,
        PasswordNoExistEmail = 311,
        AlreadyExistDevice = 307,
        InvalidPassword = 308,
        GuideFormalLogin = 309,
        NormalPasswordConfirm = 310,
        NotSupportDevice = 400,
        DeletedAccount = 401,
        NoUsingEmailAddress = 402,
        NotYetConfirmedAccount = 403,
        NormalFindAccountConfirm = 404,
        // Codes the screens name that have no member under another name. The client's own
        // connection losses are negative like ConnectFail.
        ConnectionLost = -104,
        ConnectTimeoutMedia = -105,
        ConnectTimeoutLogin = -106,
        DuplicateLogout = 105,
        LoginDuplication = 114,
        AccountIncorrectCoin = 500,
        AccountIncorrectTicket = 501,
        AccountIncorrectPurchaseToken = 502,
        AccountNotSufficiencyMusic = 503,
        AccountNotSufficiencyTicket = 504,
        AccountNotSufficiencyCoin = 505,
        AccountOutOfRangeExp = 506,
        AccountOutOfRangeSCashOut = 507,
        AccountOutOfRangeNCashOut = 508,
        AccountNicknameDuplicated = 509,
        AccountInvalidNickname = 510,
        AccountOutOfCapacityPlayList = 511,
        // GUI_Main passes these on to the screens with their code (403 as its comment says); the
        // title screen's 402, 403 and 404 reach it through them.
        RuleExpiredCoupon = 402,
        RuleNotPurchasableCoupon = 403,
        RuleExpiredEvent = 404,
        NetworkDecodeFail = 600,
        NetworkUnknownType = 601,
    }

    public enum DisconnectType
    {
        Disconnect = 0,
        Disconnected = 1,
    }

    /// <summary>
    /// IsSerializable filters fields found by reflection, and the Get methods return untyped
    /// Delegate values that a caller must cast to the expected signature before invoking.
    /// </summary>
    public interface IValueFormatter
    {
        bool IsSerializable(FieldInfo info);
        void OnValueInfo(ValueInfo valueInfo);
        Delegate GetValueSerializerBoolean(bool bMemberValue);
        Delegate GetValueSerializerByte(bool bMemberValue);
        Delegate GetValueSerializerChar(bool bMemberValue);
        Delegate GetValueSerializerDecimal(bool bMemberValue);
        Delegate GetValueSerializerDouble(bool bMemberValue);
        Delegate GetValueSerializerInt16(bool bMemberValue);
        Delegate GetValueSerializerInt32(bool bMemberValue);
        Delegate GetValueSerializerInt64(bool bMemberValue);
        Delegate GetValueSerializerSByte(bool bMemberValue);
        Delegate GetValueSerializerSingle(bool bMemberValue);
        Delegate GetValueSerializerString(bool bMemberValue);
        Delegate GetValueSerializerUInt16(bool bMemberValue);
        Delegate GetValueSerializerUInt32(bool bMemberValue);
        Delegate GetValueSerializerUInt64(bool bMemberValue);
        Delegate GetValueSerializerDatetime(bool bMemberValue);
        Delegate GetValueSerializerIp(bool bMemberValue);
        Delegate GetIListSerializer();
        Delegate GetIDictionarySerializer();
        Delegate GetMemberSerializer();
    }

    /// <summary>
    /// Backed by byte, so values range 0 to 255; casting a byte that matches no member yields an
    /// unnamed value rather than an error.
    /// </summary>
    public enum LocalizeType : byte
    {
        English = 10,
        Japanese = 22,
        Korean = 23,
        Simplified_Chinese = 24,
        Traditional_Chinese = 25,
        Thai = 26,
        Unknown = 40,
    }

    /// <summary>
    /// Reserved control packet IDs, all negative shorts; as const fields they are copied into
    /// callers at compile time, so changing one needs every user rebuilt.
    /// </summary>
    public struct PacketID
    {
        public const short VerifyPacketId = -302;
        public const short PassedVerifyPacketId = -303;
        public const short RelayVerifyPacketId = -304;
        public const short VersionedVerifyPacketId = -309;
        public const short MasterVerifyPacketId = -306;
        public const short SSConnectorVerifyPacketId = -310;
        public const short DisconnectPacketId = -307;
        public const short SSDisconnectPacketId = -308;
        public const short HeartbeatId = -376;
        public const short HeartbeatAckId = -392;
        public const short PeerRelay = -762;
        public const short PeerRelayBroadcast = -763;
    }

    public enum PacketLogType
    {
        None = 0,
        NameOnly = 1,
        Detail = 2,
        Always = 3,
    }

    public enum ServerType
    {
        MasterServer = 0,
        DatabaseServer = 1,
        CacheServer = 2,
        LoginServer = 3,
        WorldServer = 4,
        GameServer = 5,
        Daemon = 6,
    }

    /// <summary>
    /// Same names and values as PacketLogType, but a separate type, so one cannot be passed where
    /// the other is expected without a cast.
    /// </summary>
    public enum SessionLogType
    {
        None = 0,
        NameOnly = 1,
        Detail = 2,
        Always = 3,
    }
}
