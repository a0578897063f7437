/*
 * Deletes files in a data folder whose version does not match a key's version, once for each key
 * during the life of the singleton. A version is read by splitting on '-' and taking the part at
 * an index given by the caller. Active stores that index so GetKeyVersion and ClearFileInFolder
 * can share it. A file's version part is cut at its first '.', so the extension does not count.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

public class DataFolderArrange
{
    private static DataFolderArrange _instance = null;

    private static readonly string[] SEPARATORS = new string[] { "-" };
    private static readonly string[] PATH = new string[] { "/" };
    private static readonly string[] VERSION = new string[] { "." };

    /// <summary>
    /// Set by each Active call before any splitting, and the helper methods depend on it being
    /// current.
    /// </summary>
    int VERSION_INDEX;

    /// <summary>
    /// Keys that have already been processed. Only true is ever stored, so a repeated key returns
    /// early and its folder is not scanned again.
    /// </summary>
    private Dictionary<string, bool> m_dctInfo = new Dictionary<string, bool>();

    public static DataFolderArrange Instance
    {
        get
        {
            if(_instance == null)
                _instance = new DataFolderArrange();

            return _instance;
        }
    }

    /// <summary>
    /// Example with index 1: key 'pack-7' gives version '7'. In the folder, 'song-7.dat' is kept,
    /// 'song-6.dat' is deleted, and 'song.dat', which has no part 1, is deleted too. A missing
    /// folder, or a key with too few parts, returns without recording the key, so a later call
    /// tries again.
    /// </summary>
    public void Active(string _strFilePath, string _strKey, int _nIdxVersion)
    {
        bool bRet = false;

        if (!Directory.Exists(_strFilePath))
        {
			bRet = true;
            return;
        }

        VERSION_INDEX = _nIdxVersion;

        string strVersion;
        if (!GetKeyVersion(_strKey, out strVersion))
        {
            return;
        }        

        if (m_dctInfo.TryGetValue(_strKey, out bRet))   //키가 있으면
        {
            if(bRet)    //이미 체크 한경우면.
                return;


            ClearFileInFolder(_strFilePath, strVersion);
            m_dctInfo[_strKey] = true;

            return;
        }
        else     //검색이 실패했을경우.
        {
            ClearFileInFolder(_strFilePath, strVersion);
            bRet = true;
            m_dctInfo.Add(_strKey, bRet);
        }
    }

    private bool GetKeyVersion(string _strKey, out string _strVersion)
    {
        string[] strSepStr = _strKey.Split(SEPARATORS, StringSplitOptions.None);

        // The index must fall within the split parts: with index 1, the key needs at least two
        // parts.
        if (strSepStr.Length < VERSION_INDEX + 1)
        {
            Debug.LogError(" invalid splite key count: " + strSepStr.Length);
            _strVersion = null;
            return false;
        }

        _strVersion = strSepStr[VERSION_INDEX];

        return true;
    }

    private void ClearFileInFolder(string _strFilePath, string _strVersion)
    {
        string[] strFilenames;
        if (!GetFilenames(_strFilePath, out strFilenames))
        {
            return;
        }        

        int nLen = strFilenames.Length;

        for (int i = 0; i < nLen; i++)
        {
            string[] strFilepath = strFilenames[i].Split(SEPARATORS, StringSplitOptions.None);
            if (strFilepath.Length < VERSION_INDEX + 1)
            {
                Debug.Log("delete - : " + strFilenames[i]);
                Debug.Log(string.Format("{0}/{1}", _strFilePath, strFilenames[i]));
                File.Delete(string.Format("{0}/{1}", _strFilePath, strFilenames[i]));
                continue;
            }

            string strOriginFilename = ConvertFilenameToVersion(strFilepath[VERSION_INDEX]);

            if (strOriginFilename != _strVersion)
            {
                Debug.Log("Origin File - : " + strOriginFilename + " Download File - : " + _strVersion);             

                Debug.Log("delete - : " + strFilenames[i]);
                Debug.Log(string.Format("{0}/{1}", _strFilePath, strFilenames[i]));
                File.Delete(string.Format("{0}/{1}", _strFilePath, strFilenames[i]));
                continue;
            }
        }
    }

    /// <summary>
    /// Returns false and null when the folder cannot be listed. Otherwise it keeps only the text
    /// after the last '/' of each path, so later splits see bare file names.
    /// </summary>
    private bool GetFilenames(string _strFilePath, out string[] _strFilenames)
    {
        try
        {
            _strFilenames = Directory.GetFiles(_strFilePath);
        }
        catch (System.Exception)
        {
            Debug.Log("not exist files in - : " + _strFilePath);
            _strFilenames = null;
            return false;
        }

        for (int i = 0, nCount = _strFilenames.Length; i < nCount; i++)
        {
            string[] strFilenames = _strFilenames[i].Split(PATH, StringSplitOptions.None);
            _strFilenames[i] = strFilenames[strFilenames.Length - 1];
        }

        return true;
    }

    private string ConvertFilenameToVersion(string _strFilename)
    {
        // Returns the text before the first '.'; a name without a dot is returned whole.
        string[] strVersion = _strFilename.Split(VERSION, StringSplitOptions.None);
        return strVersion[0];
    }

}//End of classss
