/*
 * Tags a packet-id enum with a protocol version and an optional version limit, and reads both back
 * by reflection. Only enum types may be queried, and an enum without the attribute yields 0 for
 * both values.
 */
using System;
using System.Reflection;

namespace BRIVONOR
{
    /// <summary>
    /// enum 삭제가 발생할 때는 이전 값을 0으로 셋팅하에 지원 버젼이 만기되었음을 명확히해야 한다.
    /// 이 경우 PacketId는 0을 사용할 수 없으므로 다른 Packet이 있거나 Disconnect 에 제약이 생길 경우가 있다.
    /// </summary>
    [AttributeUsage(AttributeTargets.Enum)]
    public class PacketVersionAttribute : Attribute
    {
        private readonly short _version;
        private readonly short _versionLimit;

        /// <summary>
        /// With only a version given, VersionLimit is 0.
        /// </summary>
        public PacketVersionAttribute(short version)
        {
            this._version = version;
            this._versionLimit = 0;
        }

        public PacketVersionAttribute(short version, short versionLimit)
        {
            this._version = version;
            this._versionLimit = versionLimit;
        }

        public short Version
        {
            get { return _version; }
        }

        public short VersionLimit
        {
            get { return _versionLimit; }
        }

        static public short GetVersion(Type type)
        {
            // A type that is not an enum throws, so callers must pass the id enum itself, not a
            // packet class.
            if (type.IsEnum == false)
                throw new Exception("type should be enum");

            // Because inherit is false, the attribute must be on the enum itself, and since
            // AttributeUsage allows only one per enum, the first match is the only one.
            object[] attrs = type.GetCustomAttributes(typeof(PacketVersionAttribute), false);
            foreach (Object attr in attrs)
            {
                if (attr is PacketVersionAttribute)
                {
                    return (attr as PacketVersionAttribute).Version;
                }
            }

            // Returning 0 here makes a missing attribute look the same as an explicit version 0.
            return 0;
        }

        static public short GetVersionLimit(Type type)
        {
            if (type.IsEnum == false)
                throw new Exception("type should be enum");

            object[] attrs = type.GetCustomAttributes(typeof(PacketVersionAttribute), false);
            foreach (Object attr in attrs)
            {
                if (attr is PacketVersionAttribute)
                {
                    return (attr as PacketVersionAttribute).VersionLimit;
                }
            }

            return 0;
        }
    }
}
