/*
 * Round-trips a small chart object through the project's XML save and load, plain and
 * DES-encrypted, and checks O2Util's EUC-KR conversion and its two cipher pairs. Each test gets
 * its own temporary file path, removed in Dispose. Failed loads return null and leave a message
 * readable through GetDeserializedErrorString.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Xunit;

public class XmlAndCryptoTests : EngineTest
{
	readonly string m_File = Path.Combine(Path.GetTempPath(), "xml-" + Guid.NewGuid().ToString("N") + ".xml");
	public override void Dispose() { File.Delete(m_File); base.Dispose(); }

	static DES Key(string k)
	{
		var des = DES.Create();
		// DES takes an 8-byte key; the same 8 ASCII bytes serve as key and IV, so every key string
		// here is 8 characters.
		des.Key = des.IV = Encoding.ASCII.GetBytes(k);
		return des;
	}

	static JamXML Chart()
	{
		// One mode, track and note plus an audio entry with a Korean file name, enough to check
		// that nested arrays and non-ASCII text survive.
		return new JamXML
		{
			fVersion = 1.5f,
			modeInfo = new[] { new O2Mode { nKeyCount = 7, nNumBeat = 4, trackInfo = new[] { new O2Track { nType = (int)ENOTECHANNEL.eCHANNEL_NOTE, noteInfo = new[] { new O2NoteInfo { nTune = 3, fGrid = 0.25f } } } } } },
			audioInfo = new[] { new O2AudioXML { nIdx = 1, strFileName = "드럼.ogg" } },
		};
	}

	static void AssertChart(object o)
	{
		var jam = Assert.IsType<JamXML>(o);
		Assert.Equal(1.5f, jam.fVersion);
		Assert.Equal((7, 4), (jam.modeInfo[0].nKeyCount, jam.modeInfo[0].nNumBeat));
		Assert.Equal((3, 0.25f), (jam.modeInfo[0].trackInfo[0].noteInfo[0].nTune, jam.modeInfo[0].trackInfo[0].noteInfo[0].fGrid));
		Assert.Equal("드럼.ogg", jam.audioInfo[0].strFileName);
	}

	[Fact]
	public void PlainSaveLoadsBack()
	{
		DRATERIA_XML.SerializeObject(m_File, Chart(), typeof(JamXML));
		AssertChart(DRATERIA_XML.DeserializeObjectFromFile(m_File, typeof(JamXML)));
		Assert.Null(DRATERIA_XML.DeserializeObjectFromFile(m_File + ".missing", typeof(JamXML)));
		Assert.Contains("does not exists", DRATERIA_XML.GetDeserializedErrorString());
	}

	[Fact]
	public void EncryptedSaveLoadsBackFromFileAndFromItsString()
	{
		DRATERIA_XML.SerializeEncryptObject(m_File, Chart(), typeof(JamXML), Key("k3y_8byt"));
		byte[] saved = File.ReadAllBytes(m_File);
		// The type name missing from the saved bytes shows the file is not plain XML.
		Assert.DoesNotContain("JamXML", Encoding.UTF8.GetString(saved));

		AssertChart(DRATERIA_XML.DeserializeObjectFromEncryptFile(m_File, typeof(JamXML), Key("k3y_8byt")));
		// The base64 of the same bytes loads through the string path; its first argument is a
		// label for error messages.
		AssertChart(DRATERIA_XML.DeserializeObjectFromEncryptString("saved", Convert.ToBase64String(saved), typeof(JamXML), Key("k3y_8byt")));

		// A wrong key gives null, and the error message ends with the label.
		Assert.Null(DRATERIA_XML.DeserializeObjectFromEncryptString("saved", Convert.ToBase64String(saved), typeof(JamXML), Key("other_ky")));
		Assert.EndsWith("::saved", DRATERIA_XML.GetDeserializedErrorString());
	}

	[Fact]
	public void O2UtilConvertsEucKrAndRoundTripsItsCiphers()
	{
		// "가나다" in EUC-KR, then the terminating zero and what follows it in a fixed field
		byte[] field = { 0xB0, 0xA1, 0xB3, 0xAA, 0xB4, 0xD9, 0, 0x41, 0x42 };
		Assert.Equal("가나다", O2Util.EUCKRToUtf8(field));
		// With no zero byte the whole array is converted.
		Assert.Equal("AB", O2Util.EUCKRToUtf8(new byte[] { 0x41, 0x42 }));

		string secret = O2Util.Encrypt("8bytekey", "점수=1234");
		Assert.NotEqual("점수=1234", secret);
		Assert.Equal("점수=1234", O2Util.Decrypt("8bytekey", secret));

		// zero padding: the decrypted block keeps its trailing zeros
		byte[] data = Encoding.UTF8.GetBytes("chart bytes");
		// The 11 bytes of "chart bytes" fill one 16-byte block, so 5 zero bytes come back after
		// them.
		byte[] back = O2Util.RijndaelDecrypt(O2Util.RijndaelEncrypt(data, "0123456789abcdef"), "0123456789abcdef");
		Assert.Equal(16, back.Length);
		Assert.Equal(data, back[..data.Length]);
	}
}
