/*
 * Hashes bytes or text with MD5 and returns the 16-byte digest as 32 uppercase hex characters.
 */
using System.Text;
using System.Security.Cryptography;

namespace BRIVONOR
{
    public class MD5String
    {
        static private MD5 md5Hasher = new MD5CryptoServiceProvider(); 

        static public string GetHashString(byte[] data)
        {
            byte[] hash; 
            // Every ComputeHash on the one shared hasher runs under a lock on it, since a hash
            // object holds state while it computes.
            lock(md5Hasher)
                hash = md5Hasher.ComputeHash(data);

            StringBuilder sBuilder = new StringBuilder(); 

            foreach(byte b in hash)
            {
                sBuilder.Append(b.ToString("X2"));                
            }

            return sBuilder.ToString();
        }

        static public string GetHashString(string str)
        {
            // Text becomes bytes through Encoding.Default, so the hash depends on the host's
            // default encoding as well as on the characters.
            return GetHashString(Encoding.Default.GetBytes(str)); 
        }
    }
}
