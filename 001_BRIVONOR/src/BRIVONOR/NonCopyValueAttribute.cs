/*
 * Marks a field to be left out of copying, either for every target type or only for named ones.
 * Several marks may sit on one field, and isCopyable<T> is false if any of them matches.
 */
using System;
using System.Reflection;

namespace BRIVONOR
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class NonCopyValueAttribute : Attribute
    {
        private string identifier;

        public NonCopyValueAttribute()
        {
            identifier = "-ALL-";
        }

        public NonCopyValueAttribute(Type type)
        {
            identifier = type.ToString();
        }

        public NonCopyValueAttribute(string identifier)
        {
            this.identifier = identifier;
        }

        public static bool isCopyable<T>(FieldInfo info)
        {
            foreach (Object obj in info.GetCustomAttributes(typeof(NonCopyValueAttribute), false))
            {
                if (obj is NonCopyValueAttribute)
                {
                    // For example, [NonCopyValue(typeof(Foo))] makes isCopyable<Foo> false while
                    // other types still get true. A string identifier has the same effect only if
                    // it equals typeof(T).ToString().
                    if ((obj as NonCopyValueAttribute).identifier == "-ALL-" ||
                        (obj as NonCopyValueAttribute).identifier == typeof(T).ToString())
                        return false;
                }
            }

            return true;
        }
    }
}
