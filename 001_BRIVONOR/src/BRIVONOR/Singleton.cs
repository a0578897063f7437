/*
 * Creates one shared T per closed generic type on the first call to Instance or MakeInstance,
 * using the parameterless constructor required by new(), and keeps it once set.
 */
namespace BRIVONOR
{
    public class Singleton<T> where T : class, new()
    {
        private static T _Instance;

        public static T Instance
        {
            get
            {
                MakeInstance();

                return _Instance;
            }
        }

        static Singleton() { }

        public static void MakeInstance()
        {
            if (_Instance == null)
            {
                _Instance = new T();
            }
        }
    }
}
