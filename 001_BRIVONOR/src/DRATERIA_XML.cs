/*
 * Reads XML text from a plain file, an encrypted file, a Unity text resource or a Base64 string,
 * and turns it into an object of a given type with XmlSerializer; the serialize methods write
 * objects back as plain or encrypted UTF-8 XML. A missing source or a bad document is reported by
 * returning an empty string or null and leaving a message in one static error string. Each public
 * load method clears that string first, and the deserialize methods chain through the loaders, so
 * after a null result GetDeserializedErrorString describes only the most recent call.
 */
using System;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;
using System.Security.Cryptography;

public class DRATERIA_XML
{
#region SERIALIZING
    /// <summary>
    /// Cleared at the start of each public load or deserialize method; a non-empty value after
    /// Deserialize makes the deserialize methods return null even if an object was built.
    /// </summary>
    private static string _deserializeErrorString = string.Empty;

    public static string LoadXmlFromFile(string _filePath)
    {
        _deserializeErrorString = string.Empty;

        // A missing file is not an exception: the caller gets an empty string and the message
        // here.
        if (File.Exists(_filePath) == false)
        {
            _deserializeErrorString = String.Format("File({0}) does not exists", _filePath);
            return string.Empty;
        }

        using (StreamReader streamReader = new StreamReader(_filePath, Encoding.UTF8))
        {
            try
            {
                // The finally runs after ReadToEnd has produced the value; on a read error the
                // method falls through to the empty return.
                return streamReader.ReadToEnd();
            }
            catch (Exception e)
            {
                Debug.LogWarning(e.ToString());
                _deserializeErrorString = e.ToString();
            }
            finally
            {
                streamReader.Close();
            }
        }

        return string.Empty;
    }

    public static string LoadXmlFromEncryptFile(string _filePath, SymmetricAlgorithm key)
    {
        _deserializeErrorString = string.Empty;

        if (File.Exists(_filePath) == false)
        {
            _deserializeErrorString = String.Format("File({0}) does not exists", _filePath);
            return string.Empty;
        }

        using (FileStream fileStream = File.Open(_filePath, FileMode.Open))
        {
            // Only the read sits in the try below, so a failure opening the file or creating the
            // decryptor reaches the caller as an exception; the key must match the one
            // SerializeEncryptObject used.
            using (CryptoStream cryptoStream = new CryptoStream(fileStream, key.CreateDecryptor(), CryptoStreamMode.Read))
            {
                using (StreamReader reader = new StreamReader(cryptoStream, Encoding.UTF8))
                {
                    try
                    {
                        return reader.ReadToEnd();
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning(e.ToString());
                        _deserializeErrorString = e.ToString();
                    }
                    finally
                    {
                        reader.Close();
                        cryptoStream.Close();
                        fileStream.Close();
                    }
                }
            }
        }

        return string.Empty;
    }

    public static string LoadXmlFromResource(string resourcePath, string txtName)
    {
        _deserializeErrorString = string.Empty;

        // The two parts are joined as they are, so resourcePath needs its own trailing slash, e.g.
        // "Data/" + "items" loads Data/items.
        TextAsset textAsset = Resources.Load(resourcePath + txtName, typeof(TextAsset)) as TextAsset;
        if (textAsset == null)
        {
            _deserializeErrorString = String.Format("Resource({0}) does not exists", txtName);
            return string.Empty;
        }

        return textAsset.text;
    }

    public static System.Object DeserializeObjectFromFile(string _filePath, System.Type _type)
    {
        _deserializeErrorString = string.Empty;

        string text = LoadXmlFromFile(_filePath);
        // An empty result covers a missing file and a read error, whose message the loader left;
        // an existing but empty file also ends here, with no message.
        if (text.Length <= 0)
        {
            return null;
        }

        return DeserializeObjectFromString(_filePath, text, _type);
    }

    public static System.Object DeserializeObjectFromResource(string resourcePath, string txtName, System.Type _type)
    {
        _deserializeErrorString = string.Empty;

        string text = LoadXmlFromResource(resourcePath, txtName);
        if (text.Length <= 0)
        {
            return null;
        }

        return DeserializeObjectFromString(txtName, text, _type);
    }

    public static System.Object DeserializeObjectFromString(string source, string text, System.Type _type)
    {
        _deserializeErrorString = string.Empty;

        System.Object obj = null;
        StringReader stringReader = null;
        XmlTextReader xmlTextReader = null;
        try
        {
            int retIdx = text.IndexOf("<?xml");
            if (retIdx > 0)
            {
                Debug.Log("BOM character find:" + retIdx);
                text = text.Substring(retIdx, text.Length - retIdx);
            }

            stringReader = new StringReader(text);
            xmlTextReader = new XmlTextReader(stringReader);
            // With no resolver the reader does not fetch external DTDs or entities named in the
            // document.
            xmlTextReader.XmlResolver = null;
            XmlSerializer serializer = new XmlSerializer(_type);
            // These handlers overwrite the error string, so only the last unknown node, element or
            // attribute is kept, and any of them turns the result into null.
            serializer.UnknownNode += new XmlNodeEventHandler(serializer_UnknownNode);
            serializer.UnknownElement += new XmlElementEventHandler(serializer_UnknownElement);
            serializer.UnknownAttribute += new XmlAttributeEventHandler(serializer_UnknownAttribute);

            obj = serializer.Deserialize(xmlTextReader);
        }
        catch (Exception e)
        {
            Debug.Log("" + e);

            _deserializeErrorString += e.ToString();
        }
        finally
        {
            if (xmlTextReader != null)
                xmlTextReader.Close();
            xmlTextReader = null;
            if (stringReader != null)
                stringReader.Close();
            stringReader = null;
        }

        // On failure the source is appended, e.g. "Unknown Element : (3) foo::items.xml", and null
        // is returned.
        if (string.IsNullOrEmpty(_deserializeErrorString) == true)
        {
            return obj;
        }
        else
        {
            _deserializeErrorString += "::" + source;
            return null;
        }

    }

    public static System.Object DeserializeObjectFromEncryptString(string source, string text, System.Type _type, SymmetricAlgorithm key)
    {
        _deserializeErrorString = string.Empty;

        System.Object obj = null;
        StringReader stringReader = null;
        XmlTextReader xmlTextReader = null;
        CryptoStream crytpStream = null;
        try
        {
            // The string form of an encrypted file is its bytes in Base64; they are decrypted
            // with the same key as SerializeEncryptObject uses.
            crytpStream = new CryptoStream(new MemoryStream(Convert.FromBase64String(text)), key.CreateDecryptor(), CryptoStreamMode.Read);
            // The decrypted bytes are read as UTF-8, then go through the same BOM trim and parsing
            // as in DeserializeObjectFromString.
            text = new StreamReader(crytpStream, Encoding.UTF8).ReadToEnd();

            //2010.11.11 BOM 문자열이 앞에 붙어 있어서 찜찜함 처리
            int retIdx = text.IndexOf("<?xml");
            if (retIdx > 0)
            {
                Debug.Log("BOM character find:" + retIdx);
                text = text.Substring(retIdx, text.Length - retIdx);
            }

            stringReader = new StringReader(text);
            xmlTextReader = new XmlTextReader(stringReader);
            xmlTextReader.XmlResolver = null;
            XmlSerializer serializer = new XmlSerializer(_type);
            serializer.UnknownNode += new XmlNodeEventHandler(serializer_UnknownNode);
            serializer.UnknownElement += new XmlElementEventHandler(serializer_UnknownElement);
            serializer.UnknownAttribute += new XmlAttributeEventHandler(serializer_UnknownAttribute);

            obj = serializer.Deserialize(xmlTextReader);
        }
        catch (Exception e)
        {
            Debug.Log("" + e);

            _deserializeErrorString += e.ToString();
        }
        finally
        {
            if (xmlTextReader != null)
                xmlTextReader.Close();
            xmlTextReader = null;
            if (stringReader != null)
                stringReader.Close();
            stringReader = null;
            if (crytpStream != null)
                crytpStream.Close();
            crytpStream = null;
        }

        if (string.IsNullOrEmpty(_deserializeErrorString) == true)
        {
            return obj;
        }
        else
        {
            _deserializeErrorString += "::" + source;
            return null;
        }
    }

    public static System.Object DeserializeObjectFromEncryptFile(string _filePath, System.Type _type, SymmetricAlgorithm key)
    {
        _deserializeErrorString = string.Empty;

        // The loader has already decrypted the file, so the plain text goes to
        // DeserializeObjectFromString, with the file path as the source.
        string text = LoadXmlFromEncryptFile(_filePath, key);
        if (text.Length <= 0)
        {
            return null;
        }
        return DeserializeObjectFromString(_filePath, text, _type);
    }

    /// <summary>
    /// Meaningful after a load or deserialize call returns null or an empty string; any later load
    /// or deserialize call clears it.
    /// </summary>
    public static string GetDeserializedErrorString()
    {
        return _deserializeErrorString;
    }

    public static void SerializeObject(string path, System.Object obj, System.Type type)
    {
        // The file is opened with append false, so it is truncated before serializing starts;
        // errors are only logged, not thrown.
        using (TextWriter textWriter = new StreamWriter(path, false, Encoding.UTF8))
        {
            try
            {
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                ns.Add("", "");  // 네임 스페이스 삭제

                XmlSerializer serializer = new XmlSerializer(type);
                serializer.Serialize(textWriter, obj, ns);
            }
            catch (Exception e)
            {
                Debug.LogWarning(e.ToString());
            }
            finally
            {
                textWriter.Close();
            }
        }
    }

    public static void SerializeEncryptObject(string path, System.Object obj, System.Type type, SymmetricAlgorithm key)
    {
        // Written beside the file and copied over it only once serializing succeeded, so an error
        // leaves the previous file whole.
        string tempPath = path + ".tmp";
        using (FileStream fileStream = File.Open(tempPath, FileMode.Create, FileAccess.Write, FileShare.None))
        {
            using (CryptoStream cryptoStream = new CryptoStream(fileStream, key.CreateEncryptor(), CryptoStreamMode.Write))
            {
                using (StreamWriter writer = new StreamWriter(cryptoStream, Encoding.UTF8))
                {
                    try
                    {
                        XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                        ns.Add("", "");

                        XmlSerializer serializer = new XmlSerializer(type);
                        // Same namespace handling as SerializeObject: the empty mapping keeps the
                        // xsi and xsd declarations off the root element.
                        serializer.Serialize(writer, obj, ns);
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning(e.ToString());
                        // Rethrown so the exception skips the copy below and the existing file at
                        // path is left as it was.
                        throw;
                    }
                    finally
                    {
                        writer.Close();
                        cryptoStream.Close();
                        fileStream.Close();
                    }
                }
            }
        }
        // Overwrite is true, so an existing file at path is replaced; the temp file is then
        // removed.
        File.Copy(tempPath, path, true);
        File.Delete(tempPath);
    }

    /// <summary>
    /// Records the line number, name and text of a node that the target type has no member for.
    /// </summary>
    private static void serializer_UnknownNode(object sender, XmlNodeEventArgs e)
    {
        _deserializeErrorString = string.Format("Unknown Node : ({0}) {1} / {2}", e.LineNumber, e.Name, e.Text);
    }

    private static void serializer_UnknownElement(object sender, XmlElementEventArgs e)
    {
        _deserializeErrorString = string.Format("Unknown Element : ({0}) {1}", e.LineNumber, e.Element.Name);
    }

    private static void serializer_UnknownAttribute(object sender, XmlAttributeEventArgs e)
    {
        _deserializeErrorString = string.Format("Unknown Attribute : ({0}) {1} / {2}", e.LineNumber, e.Attr.Name, e.Attr.Value);
    }
#endregion // SERIALIZING
}
