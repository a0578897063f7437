/*
 * Base for per-language string tables that are kept as singletons, plus a parser from a language
 * name to LocalizeType.
 */
using System;
using System.Collections.Generic;

namespace BRIVONOR
{
    /// <summary>
    /// MultiLanguage 가능한 string table을 구축하고 싶은 경우 Singleton Pattern으로 StringManager로 부터 상속받아 구축하세요.
    /// </summary>
    public abstract class StringManager<ManagerType>
        : Singleton<ManagerType> where ManagerType : class, new()
    {
        /// <summary>
        /// Stays null until a subclass fills it.
        /// </summary>
        protected Dictionary<string, string> strings = null;

        protected StringManager()
        {
        }

        static public LocalizeType GetLocalizeType(string str)
        {
            LocalizeType type = LocalizeType.English;
            // Any name that Enum.Parse rejects, including null, empty or wrong case, leaves
            // English. A numeric string such as "7" parses to that value even if no member has it.
            try
            {
                type = (LocalizeType)Enum.Parse(typeof(LocalizeType), str);
            }
            catch (Exception)
            {
            }

            return type;
        }
    }

} // namespace BRIVONOR
