using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// 암호화, 복호화
/// </summary>
public class O2Util
{
	/// <summary>
	/// 문자열 암호화
	/// </summary>
	/// <param name="strKey">암호키(8글자)</param>
	/// <param name="p_data">암호화 문자열</param>
    public static string Encrypt(string strKey , string p_data)
    {
        byte[] rgbKey = ASCIIEncoding.ASCII.GetBytes(strKey);
        byte[] rgbIV = rgbKey;

        // 환경설정
        DESCryptoServiceProvider DES = new DESCryptoServiceProvider();
        DES.Key = rgbKey;
        DES.IV = rgbIV;

        MemoryStream ms = new MemoryStream();
        CryptoStream cs = new CryptoStream(ms, DES.CreateEncryptor(), CryptoStreamMode.Write);

        // 원하는 문자열을 유니코드(UTF8) 형식 바이트 배열로 반환
        string A = p_data;
        byte[] bData = Encoding.UTF8.GetBytes(A.ToCharArray());

        // 지정한 크기로 씀
        cs.Write(bData, 0, bData.Length);

        // 버퍼에 있는 모든 데이타를 지우고 버퍼에 캐시된 데이타를 간부 장치로 복사명령
        cs.FlushFinalBlock();

        // 바이트배열을 base64의 포맷 문자열 형식으로 전환
        return Convert.ToBase64String(ms.ToArray());
    }

    /// <summary>
    /// 암호화된 문자열 풀기
    /// </summary>
    /// <param name="strKey">암호키(8바이트)</param>
    /// <param name="p_data">원본 데이터</param>
    public static string Decrypt(string strKey, string p_data)
    {
        byte[] rgbKey = ASCIIEncoding.ASCII.GetBytes(strKey);
        byte[] rgbIV = rgbKey;

        // 환경설정
        DESCryptoServiceProvider DES = new DESCryptoServiceProvider();
        DES.Key = rgbKey;
        DES.IV = rgbIV;

        MemoryStream ms = new MemoryStream();
        CryptoStream cs = new CryptoStream(ms, DES.CreateDecryptor(), CryptoStreamMode.Write);

        // 원하는 문자열을 base64로 포맷된 바이트 배열로 반환
        byte[] bData = Convert.FromBase64String(p_data);

        // 지정한 크기로 씀
        cs.Write(bData, 0, bData.Length);

        // 버퍼에 있는 모든 데이타를 지우고 버퍼에 캐시된 데이타를 간부 장치로 복사명령
        cs.FlushFinalBlock();

        // 바이트배열을 문자열 형식으로 바꿔서 리턴
        return System.Text.Encoding.UTF8.GetString(ms.ToArray());
    }

    public static string EUCKRToUtf8(byte[] buffer)
    {
        string strResult = System.Text.Encoding.GetEncoding(51949).GetString(buffer);
        int nTerminalFind = strResult.IndexOf('\0');
        if (nTerminalFind < 0)
            return strResult;
        return strResult.Substring(0, nTerminalFind);
    }

    /// <summary>
    /// Buffer에 있는 내용을 T 형식으로 변환
    /// </summary>
    static public T ByteToStruct<T>(byte[] buffer, ref int nOffset)
    {
        IntPtr i = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(T)));
        Marshal.Copy(buffer, nOffset, i, Marshal.SizeOf(typeof(T)));
        T st = (T)Marshal.PtrToStructure(i, typeof(T));
        nOffset += Marshal.SizeOf(typeof(T));
        Marshal.FreeHGlobal(i);
        return st;
    }

    /// <summary>
    /// T 형식의 내용을 Buffer에 변환
    /// </summary>
    static public byte[] StructToByte<T>(T st)
    {
        byte[] buffer = new byte[Marshal.SizeOf(typeof(T))];
        IntPtr i = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(T)));
        Marshal.StructureToPtr(st, i, false);
        Marshal.Copy(i, buffer, 0, Marshal.SizeOf(typeof(T)));
        Marshal.FreeHGlobal(i);
        return buffer;
    }

    public static byte[] RijndaelEncrypt(byte[] data, string strPassword)
    {
        byte[] pwdBytes = Encoding.ASCII.GetBytes(strPassword);
        byte[] IV = new byte[16];
        Array.Copy(pwdBytes, IV, 16);

        RijndaelManaged aes = new RijndaelManaged();
        aes.Mode = CipherMode.CBC;
        aes.Padding = PaddingMode.Zeros;
        aes.IV = IV;
        aes.Key = pwdBytes;

        ICryptoTransform transform = aes.CreateEncryptor(aes.Key, aes.IV);

        MemoryStream stream = new MemoryStream();
        CryptoStream crypt = new CryptoStream(stream, transform, CryptoStreamMode.Write);
        crypt.Write(data, 0, data.Length);
        crypt.FlushFinalBlock();

        return stream.ToArray();
    }

    public static byte[] RijndaelDecrypt(byte[] data, string strPassword)
    {
        byte[] pwdBytes = Encoding.ASCII.GetBytes(strPassword);
        byte[] IV = new byte[16];
        Array.Copy(pwdBytes, IV, 16);

        RijndaelManaged aes = new RijndaelManaged();
        aes.Mode = CipherMode.CBC;
        aes.Padding = PaddingMode.Zeros;
        aes.IV = IV;
        aes.Key = pwdBytes;

        ICryptoTransform transform = aes.CreateDecryptor(aes.Key, aes.IV);

        MemoryStream stream = new MemoryStream();
        CryptoStream crypt = new CryptoStream(stream, transform, CryptoStreamMode.Write);
        crypt.Write(data, 0, data.Length);
        crypt.FlushFinalBlock();

        return stream.ToArray();
    }
}
