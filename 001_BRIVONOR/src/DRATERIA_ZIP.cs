/*
 * Unpacks a zip archive, given as a file path or a byte array, with SharpZipLib, either as a
 * coroutine that yields after each chunk and each file entry or in one blocking call. The setters
 * are read during unpacking, so they are called first: output filters choose entries also written
 * under the output path, ignore filters choose entries reported without data, and the password is
 * applied to the archive. Entries go to the entry handler with their name, in-memory bytes and a
 * directory flag; a run ends with the completion handler, or on failure with the error handler
 * (async) or a false return (blocking).
 */
using UnityEngine;
using System.Collections;
using System;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib;
using System.IO;

public class DRATERIA_ZIP
{
    public delegate void delegateEntryComplete(int id, string entryPath, byte[] entryBytes,bool isDirectory);
    public delegate void delegateEntryProgress(int id, string entryPath, float progress, bool isRead);
    public delegate void delegateError(int id, string errorstring);
    public delegate void delegateGetEntryCount(int id, int count);
    public delegate void delegateZIPComplete(int id);


    /// <summary>
    /// 131072 bytes (1 MiB / 8) per read; the coroutine yields after each chunk, so a large entry
    /// is spread over several frames.
    /// </summary>
    public readonly int READ_BUFFER_SIZE = 1024 * 1024 / 8;

    /// <summary>
    /// Handlers are stored per call, so a later unpack replaces them; the blocking version reads
    /// only the entry and completion handlers.
    /// </summary>
    delegateEntryProgress mOnEntryProgressHandler;
    delegateEntryComplete mOnEntryCompleteHandler;
    delegateZIPComplete mOnZIPCompleteHandler = null;
    delegateError mOnErrorHandler = null;

    int mID;
    string mOutputPath = string.Empty;
    /// <summary>
    /// Patterns of the form "*.*", "*.ext", "name.*" or an exact file name, matched as described at
    /// IsIgnoreFile.
    /// </summary>
    string[] mOutputFilters = null;
    string[] mIgnoreFilters = null;
    string mPassword = string.Empty;
    string mInputFilePath = string.Empty;
    byte[] mInputBytes = null;

    /// <summary>
    /// Message of the latest failure; DecompressAsync passes it to the error handler, Decompress
    /// only stores it.
    /// </summary>
    string mErrorString = string.Empty;

    /// <summary>
    /// The path is only stored here; GetStream opens it when unpacking starts.
    /// </summary>
    public DRATERIA_ZIP(int id, string inputFilePath)
    {
        mID = id;
        mInputFilePath = inputFilePath;
    }

    public DRATERIA_ZIP(int id, byte[] inputBytes)
    {
        mID = id;
        mInputBytes = inputBytes;
    }

    public void SetOutputPath(string path)
    {
        // The default "*.*" filter writes every file entry under path.
        SetOutputPath(path, new string[] { "*.*" });
    }
    public void SetOutputPath(string path,string[] filters)
    {
        mOutputPath = path;
        mOutputFilters = filters;
    }
    public void SetIgnoreFilter(string[] filters)
    {
        mIgnoreFilters = filters;
    }
    public void SetPassword(string password)
    {
        mPassword = password;
    }

    /// <summary>
    /// Entries are matched by file name only, their directory part having been dropped: "*.*"
    /// matches every entry, "*.png" matches by extension ignoring case, "name.*" matches by the
    /// name without extension, and any other filter must equal the whole name ignoring case. A null
    /// or empty list ignores nothing.
    /// </summary>
    private bool IsIgnoreFile(string entryName)
    {
        if(mIgnoreFilters==null || mIgnoreFilters.Length<=0)
        {
            return false;
        }

        foreach (string filter in mIgnoreFilters)
        {
            string fileName = Path.GetFileNameWithoutExtension(filter).ToLower();
            string fileExt = Path.GetExtension(filter).ToLower();

            if (fileName == "*" && fileExt == ".*")
            {
                return true;
            }
            if (fileName == "*" && Path.GetExtension(entryName).ToLower() == fileExt)
            {
                return true;
            }
            if (fileExt == ".*" && Path.GetFileNameWithoutExtension(entryName) == fileName)
            {
                return true;
            }
            if (filter.ToLower() == entryName.ToLower())
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Same matching as IsIgnoreFile, but nothing is written unless an output path and at least one
    /// filter are set.
    /// </summary>
    private bool IsFileOutput(string entryName)
    {
        if (string.IsNullOrEmpty(mOutputPath) == true || mOutputFilters==null || mOutputFilters.Length <= 0)
        {
            return false;
        }

        foreach (string filter in mOutputFilters)
        {
            string fileName = Path.GetFileNameWithoutExtension(filter).ToLower();
            string fileExt = Path.GetExtension(filter).ToLower();

            if (fileName == "*" && fileExt == ".*")
            {
                return true;
            }
            if (fileName == "*" && Path.GetExtension(entryName).ToLower() == fileExt)
            {
                return true;
            }
            if (fileExt == ".*" && Path.GetFileNameWithoutExtension(entryName)==fileName)
            {
                return true;
            }
            if(filter.ToLower()==entryName.ToLower())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Both paths are made absolute and given exactly one trailing separator before the prefix
    /// test, so with output /data/out a directory /data/out2 fails while /data/out itself and
    /// /data/out/a pass; an entry whose directory climbs out with ".." resolves outside and fails.
    /// The comparison is ordinal and so case-sensitive.
    /// </summary>
    private bool IsInsideOutputPath(string path)
    {
        char[] separators = new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
        string basePath = Path.GetFullPath(mOutputPath).TrimEnd(separators) + Path.DirectorySeparatorChar;
        string fullPath = Path.GetFullPath(path).TrimEnd(separators) + Path.DirectorySeparatorChar;
        return fullPath.StartsWith(basePath, StringComparison.Ordinal);
    }

    /// <summary>
    /// The file path wins when set; otherwise the byte array is wrapped in a MemoryStream. Null is
    /// returned with mErrorString set when neither is usable or the file cannot be opened.
    /// </summary>
    private Stream GetStream()
    {
        if(string.IsNullOrEmpty(mInputFilePath)==true)
        {
            if (mInputBytes == null || mInputBytes.Length <= 0)
            {
                mErrorString = "DRATERIA_ZIP : Input file or Input bytes is null!";
                return null;
            }
            return new MemoryStream(mInputBytes);
        }
        else
        {
            try
            {
                return new FileStream(mInputFilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
            }
            catch (Exception ex)
            {
                mErrorString = ex.ToString();
                return null;
            }
        }
    }

    /// <summary>
    /// Run as a Unity coroutine, each yield of null pauses until the next frame. Failures caught
    /// here set isFail and mErrorString, stop the loop before the next entry and surface once,
    /// through the error handler at the end.
    /// </summary>
    public IEnumerator DecompressAsync(delegateGetEntryCount entryCountHandler, delegateEntryProgress entryProgressHandler, delegateEntryComplete entryHandler, delegateZIPComplete completeHandler, delegateError errorHandler)
    {
        mOnEntryProgressHandler = entryProgressHandler;
        mOnEntryCompleteHandler = entryHandler;
        mOnZIPCompleteHandler = completeHandler;
        mOnErrorHandler = errorHandler;

        bool isFail = false;

        /// 파일 스트림 생성
        /// 
        Stream inputStream = GetStream();
        if(inputStream==null)
        {
            isFail = true;
        }

        if (inputStream != null && isFail==false)
        {
            /// zip 파일 생성
            /// 
            ZipFile zipFile = null;
            try
            {
                zipFile = new ZipFile(inputStream);
                if(entryCountHandler!=null && zipFile!=null)
                {
                    // Count is a long and is cast to int for the handler.
                    entryCountHandler(mID, (int)zipFile.Count);
                }
            }
            catch (Exception ex)
            {
                mErrorString = ex.ToString();
                isFail = true;
            }

            if(isFail==false && zipFile==null)
            {
                mErrorString = "Zip File is null! ";
                isFail = true;
            }

            // The archive is closed here only when it was created but something else failed; the
            // normal close happens after the loop.
            if(isFail==true && zipFile !=null)
            {
                zipFile.Close();
            }

            if (isFail == false && zipFile != null)
            {
                // Set before any entry stream is opened, so encrypted entries can be read.
                zipFile.Password = mPassword;

                foreach (ZipEntry zEntry in zipFile)
                {
                    // A failure in the previous entry ends the loop here, before this entry is
                    // touched.
                    if(isFail==true)
                    {
                        break;
                    }

                    // Only the file name is reported until the entry is written to disk, at which
                    // point entryPath becomes the full output path.
                    string entryName = Path.GetFileName(zEntry.Name);
                    string entryPath = entryName;

                    /// 디렉토리 인 경우
                    /// 
                    if (zEntry.IsDirectory == true)
                    {
                        // Directory entries are reported with null data and isDirectory true, and
                        // nothing is created for them.
                        if (mOnEntryCompleteHandler != null)
                        {
                            mOnEntryCompleteHandler(mID, entryPath, null, true);
                        }
                    }
                    else
                    {
                        /// 파일 이름이 일치하는 경우 파일을 무시한다.
                        /// 
                        if (IsIgnoreFile(entryName)==true)
                        {
                            Debug.Log("============== Ignore reading ZIP:" + entryName);
                            if (mOnEntryCompleteHandler != null)
                            {
                                mOnEntryCompleteHandler(mID, entryPath, null, false);
                            }
                        }
                        else
                        {
                            /// entry 파일 출력
                            /// 
                            bool fileOut = IsFileOutput(entryName);

                            byte[] readBuffer = new byte[READ_BUFFER_SIZE];
                            byte[] entryBuffer = null;

                            /// 파일 읽기
                            /// 
                            DateTime startTick = DateTime.Now;
                            Debug.Log("============== reading ZIP:" + entryName);

                            Stream zipStream = null;
                            try
                            {
                                zipStream = zipFile.GetInputStream(zEntry);
                            }
                            catch (Exception ex)
                            {
                                mErrorString = ex.ToString();
                                isFail = true;
                            }

                            float progressSize = zEntry.Size;
                            // Progress is counted against the entry size, doubled when the entry
                            // is also written because its bytes are counted on both passes: a
                            // 1000-byte written entry reaches 0.5 after reading and 1.0 after
                            // writing. A zero-byte entry reads nothing and sends no progress.
                            float progress = fileOut ? progressSize * 2 : progressSize;
                            float totalProgress = 0;

                            if (isFail == false)
                            {
                                bool copying = true;

                                // The whole entry is collected in memory even when it is also
                                // written to disk, since the entry handler receives the bytes.
                                MemoryStream mem = new MemoryStream();

                                while (copying)
                                {
                                    int bytesRead = 0;
                                    try
                                    {
                                        bytesRead = zipStream.Read(readBuffer, 0, READ_BUFFER_SIZE);
                                    }
                                    catch (Exception ex)
                                    {
                                        mErrorString = ex.ToString();
                                        isFail = true;
                                        break;
                                    }

                                    if (bytesRead > 0)
                                    {
                                        try{
                                            mem.Write(readBuffer, 0, bytesRead);
                                            totalProgress += bytesRead;
                                        }
                                        catch (Exception ex)
                                        {
                                            mErrorString = ex.ToString();
                                            isFail = true;
                                            break;
                                        }

                                        if (mOnEntryProgressHandler != null && isFail == false)
                                        {
                                            mOnEntryProgressHandler(mID, entryPath, totalProgress / progress, true);
                                        }

                                        // One chunk per frame; the reported fraction grows by
                                        // bytesRead / progress each time.
                                        yield return null;
                                    }
                                    else
                                    {
                                        // Read returned 0, so the entry is complete and its bytes
                                        // are copied out of the memory stream.
                                        mem.Flush(); entryBuffer = mem.ToArray();
                                        copying = false;
                                    }
                                }

                                if (mem != null)
                                {
                                    mem.Close();
                                }
                            }


                            if (isFail == true || entryBuffer == null)
                            {
                                // Timing is measured from startTick, set just before the entry
                                // stream was opened.
                                Debug.Log(string.Format("Fail Reading({0}) =========== [{1}] ms", entryPath, (DateTime.Now - startTick).TotalMilliseconds));
                            }
                            else
                            {
                                Debug.Log(string.Format("End Reading({0} bytes) =========== [{1}] ms", entryBuffer.Length, (DateTime.Now - startTick).TotalMilliseconds));
                            }

                            /// 파일 출력 지정이 되어있다면 파일로 저장한다.
                            /// 
                            if (fileOut == true && isFail == false)
                            {
                                /// 파일 저장
                                /// 
                                startTick = System.DateTime.Now;
                                Debug.Log("============== writing ZIP entry");
                                
                                /// create the output path
                                /// 
                                string destDir = Path.Combine(mOutputPath, Path.GetDirectoryName(zEntry.Name));
                                if (IsInsideOutputPath(destDir) == false)
                                {
                                    mErrorString = "Invalid entry path:" + zEntry.Name;
                                    // A rejected entry is neither written nor reported as
                                    // complete, and the error handler receives this message at the
                                    // end.
                                    isFail = true;
                                }
                                else if (Directory.Exists(destDir) == false)
                                {
                                    Directory.CreateDirectory(destDir);
                                }

                                entryPath = Path.Combine(destDir, entryName);

                                /// 파일이 이미 존재하는지
                                /// 
                                bool fileexist = false;
                                try
                                {
                                    if (File.Exists(entryPath) == true)
                                    {
                                        fileexist = true;
                                    }
                                }
                                catch
                                {
                                }

                                /// 파일 생성
                                /// 
                                if (isFail == false && fileexist == false)
                                {
                                    FileStream writer = null;
                                    try
                                    {
                                        writer = new FileStream(entryPath, FileMode.Create, FileAccess.Write, FileShare.Write);
                                        if (zipStream != null)
                                        {
                                            // The first pass consumed the entry stream, so it is
                                            // opened again and the entry is decompressed a second
                                            // time to write it.
                                            zipStream.Close();
                                        }
                                        zipStream = zipFile.GetInputStream(zEntry);
                                    }
                                    catch (Exception ex)
                                    {
                                        mErrorString = ex.ToString();
                                        isFail = true;
                                    }

                                    if (isFail == false)
                                    {
                                        bool copying = true;
                                        while (copying)
                                        {
                                            int bytesRead = zipStream.Read(readBuffer, 0, READ_BUFFER_SIZE);

                                            if (bytesRead > 0)
                                            {
                                                try
                                                {
                                                    writer.Write(readBuffer, 0, bytesRead);
                                                    totalProgress += bytesRead;
                                                }
                                                catch (Exception ex)
                                                {
                                                    mErrorString = ex.ToString();
                                                    isFail = true;
                                                    break;
                                                }

                                                // Write progress is also reported with isRead true,
                                                // continuing from where the read pass stopped.
                                                if (mOnEntryProgressHandler != null)
                                                {
                                                    mOnEntryProgressHandler(mID, entryPath, totalProgress / progress, true);
                                                }

                                                yield return null;
                                            }
                                            else
                                            {
                                                writer.Flush();
                                                copying = false;
                                            }
                                        }
                                    }

                                    if (writer != null)
                                    {

                                        writer.Close();
                                    }
                                }
                                else if (isFail == false)
                                {
                                    // An existing file is left untouched: it gets one progress
                                    // report of 1 with isRead false, and the entry still completes
                                    // with its in-memory bytes.
                                    if (mOnEntryProgressHandler != null)
                                    {
                                        mOnEntryProgressHandler(mID, entryPath, 1, false);
                                    }
                                }

                                /// 작성 완료
                                /// 
                                if (isFail == true || entryBuffer == null)
                                {
                                    Debug.Log(string.Format("End writing failed!({0}) =========== [{1}] ms", Path.GetFileName(entryPath), (DateTime.Now - startTick).TotalMilliseconds));
                                }
                                else
                                {
                                    Debug.Log(string.Format("End writing({0}/{1}bytes) =========== [{2}] ms", Path.GetFileName(entryPath),entryBuffer.Length, (DateTime.Now - startTick).TotalMilliseconds));
                                }
                            }

                            // Closes whichever entry stream is current, the first one or the one
                            // reopened for writing.
                            if (zipStream != null)
                            {
                                zipStream.Close();
                            }

                            // Skipped on failure, so a failed entry is never reported as complete.
                            if (mOnEntryCompleteHandler != null && isFail == false)
                            {
                                mOnEntryCompleteHandler(mID, entryPath, entryBuffer, false);
                            }

                            // Yields once per file entry as well, so even tiny entries are spread
                            // over frames.
                            yield return null;
                        }
                    }
                }
            }

            if (zipFile != null)
            {
                // With IsStreamOwner set, closing the archive also closes the input stream; the
                // close below covers the case where no archive was created.
                zipFile.IsStreamOwner = true;
                zipFile.Close();
            }
        }

        if (inputStream != null)
        {
            inputStream.Close();
        }

        // At most one of the two handlers runs, after all streams are closed.
        if (isFail == true)
        {
            if (mOnErrorHandler != null)
            {
                mOnErrorHandler(mID, mErrorString);
            }
        }
        else
        {
            if (mOnZIPCompleteHandler != null)
            {
                mOnZIPCompleteHandler(mID);
            }
        }
    }

    /// <summary>
    /// Unpacks everything in one call with no progress reports or yields; any exception inside is
    /// caught, logged and stored in mErrorString, and the method returns false without calling the
    /// completion handler.
    /// </summary>
    public bool Decompress(delegateGetEntryCount entryCountHandler, delegateEntryComplete entryHandler, delegateZIPComplete completeHandler)
    {
        /// 파일 스트림 생성
        /// 
        Stream inputStream = GetStream();
        if (inputStream == null)
        {
            return false;
        }

        mOnEntryCompleteHandler = entryHandler;
        mOnZIPCompleteHandler = completeHandler;

        // Declared outside the try so the finally can close them at whatever point an exception
        // left them.
        ZipFile zipFile = null;
        FileStream streamWriter = null;
        try
        {
            zipFile = new ZipFile(inputStream);
            zipFile.Password = mPassword;

            if (zipFile == null)
            {
                mErrorString = "ZipFile is null!";
                return false;
            }

            if(entryCountHandler!=null)
            {
                entryCountHandler(mID, (int)zipFile.Count);
            }

            foreach (ZipEntry zEntry in zipFile)
            {
                string entryName = System.IO.Path.GetFileName(zEntry.Name);
                string entryPath = entryName;

                // Directory entries create nothing on disk even when an output path is set; a
                // directory is made only when a file inside it is written.
                if(zEntry.IsDirectory==true)
                {
                    if (mOnEntryCompleteHandler != null)
                    {
                        mOnEntryCompleteHandler(mID, entryPath, null, true);
                    }
                }
                else if (IsIgnoreFile(entryName) == true)
                {
                    // Reported with null data, as the async unpack does.
                    if (mOnEntryCompleteHandler != null)
                    {
                        mOnEntryCompleteHandler(mID, entryPath, null, false);
                    }
                }
                else
                {
                    /// entry 파일 출력
                    /// 
                    bool fileOut = IsFileOutput(entryName);

                    // The buffer is sized from the entry's recorded size, and ReadExactly throws
                    // EndOfStreamException if the stream ends early, which the catch turns into
                    // false.
                    byte[] entryData = new byte[zEntry.Size];
                    Stream zipStream = zipFile.GetInputStream(zEntry);
                    // A single Read may return fewer bytes than asked for, so the entry is read
                    // until its buffer is full.
                    zipStream.ReadExactly(entryData, 0, entryData.Length);

                    if (fileOut == true)
                    {
                        /// Path따라 파일 생성
                        /// 
                        string destDir = System.IO.Path.Combine(mOutputPath, System.IO.Path.GetDirectoryName(zEntry.Name));
                        if (IsInsideOutputPath(destDir) == false)
                        {
                            // Thrown so the catch below ends the run with false; files written for
                            // earlier entries stay on disk.
                            throw new IOException("Invalid entry path:" + zEntry.Name);
                        }
                        if (Directory.Exists(destDir) == false)
                        {
                            Directory.CreateDirectory(destDir);
                        }
                        entryPath = System.IO.Path.Combine(destDir, entryName);

                        // FileMode.Create replaces an existing file, whereas DecompressAsync
                        // leaves existing files alone.
                        streamWriter = new FileStream(entryPath, FileMode.Create, FileAccess.Write, FileShare.Write);
                        streamWriter.Write(entryData, 0, entryData.Length);
                    }

                    // Closed per entry so the next entry can reuse the variable; the finally
                    // covers an exception thrown while it is open.
                    if (streamWriter != null)
                    {
                        streamWriter.Close();
                        streamWriter = null;
                    }

                    if (mOnEntryCompleteHandler != null)
                    {
                        // Reports the full output path when the entry was written, otherwise the
                        // bare file name, together with the entry's bytes.
                        mOnEntryCompleteHandler(mID, entryPath, entryData, false);
                    }
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogWarning(e.ToString());
            mErrorString = e.ToString();
            return false;
        }
        finally
        {
            if (streamWriter != null)
            {
                streamWriter.Close();
            }
            if (zipFile != null)
            {
                zipFile.IsStreamOwner = true;
                zipFile.Close();
            }
            if (inputStream != null)
            {
                inputStream.Close();
            }
        }

        // Runs only after the finally has closed every stream, and only when the loop finished
        // without an exception.
        if (mOnZIPCompleteHandler != null)
        {
            mOnZIPCompleteHandler(mID);
        }

        return true;
    }

    public void Compress()
    {
    }
}
