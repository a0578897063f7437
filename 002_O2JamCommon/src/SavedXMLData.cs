/*
 * Describes a settings document for XmlSerializer. The root has a Version attribute and four child
 * elements named Login, System, Option and Chip, and every public field of the nested classes
 * becomes an XML attribute. The field initializers give the values of a fresh object, and
 * attributes missing from a loaded document keep those values. Enum fields are written as their
 * member names.
 */
using System.Xml.Serialization;
using System;

public class SavedXMLData
{
	public class SystemData
	{
		[XmlAttribute()]
		public bool ShowNotice = true;

		[XmlAttribute()]
		public int NoticeDate = 0;

		[XmlAttribute()]
		public UnityEngine.ScreenOrientation CurrentDisplay = UnityEngine.ScreenOrientation.LandscapeLeft;

		[XmlAttribute()]
		public bool WasLogin = false;

		[XmlAttribute()]
		public bool ChangeDisplay = true;

		[XmlAttribute()]
		public bool ShowTutorial = true;

		[XmlAttribute()]
		public bool ShowHomeNotice = true;

		[XmlAttribute()]
		public bool ShowChipTutorial = false;

		[XmlAttribute()]
		public GlobalEnum.ReviewType ShowReview;

		/// <summary>
		/// DateTime attributes are written in the XML date-time format, so the value round-trips
		/// through the text file.
		/// </summary>
		[XmlAttribute()]
		public DateTime PrevReviewTime;

		[XmlAttribute()]
		public long review_reward = 0;

		/// <summary>
		/// Defaults to GlobalData.defaultSync when no saved value exists.
		/// </summary>
		[XmlAttribute()]
		public float ModifyJudgmentTime = GlobalData.defaultSync;

		[XmlAttribute()]
		public int PlayCountForFreeChip;
		
		[XmlAttribute()]
		public bool ShowInduceFormal = true;
	}

	public class LoginData
	{
		[XmlAttribute()]
		public bool TryFormal = false;

		[XmlAttribute()]
		public bool WasChangeUserName = false;

		[XmlAttribute()]
		public GlobalEnum.LoginType CurrentLoginType;

		[XmlAttribute()]
		public bool Guest = true;

		[XmlAttribute()]
		public string UserName = string.Empty;

		[XmlAttribute()]
		public string Password = string.Empty;

		[XmlAttribute()]
		public string Email = string.Empty;
	}

	public class OptionData
	{
		[XmlAttribute()]
		public GlobalEnum.KEYSELECT KeySelect = GlobalEnum.KEYSELECT.Key_4;

		[XmlAttribute()]
		public GlobalEnum.DIFFICULTY Difficulty = GlobalEnum.DIFFICULTY.Easy;

		[XmlAttribute()]
		public GlobalEnum.OPTIMIZE Optimize;

		[XmlAttribute()]
		public int Speed = 1;

		[XmlAttribute()]
		public GlobalEnum.G_SENSOR G_Sensor = GlobalEnum.G_SENSOR.MID;

		[XmlAttribute()]
		public bool EffectOn = true;

		[XmlAttribute()]
		public bool ImageOn = true;

		[XmlAttribute()]
		public bool VibrationOn = true;

		[XmlAttribute()]
		public bool SFXOn = true;

		[XmlAttribute()]
		public bool AnimationOn = true;

		[XmlAttribute()]
		public bool MusicListOn = true;

		[XmlAttribute()]
		public float G_Sensor_Low = 5.0f;

		[XmlAttribute()]
		public float G_Sensor_Mid = 3.5f;

		[XmlAttribute()]
		public float G_Sensor_High = 2.0f;

		[XmlAttribute()]
		public bool ShowOptimizePreset = true;

		[XmlAttribute()]
		public bool ShowInmobiPreset = true;

		[XmlAttribute()]
		public DateTime InmobiShowTime;
	}

	public class ChipData
	{
		[XmlAttribute()]
		public GlobalEnum.CHIP Active;

		[XmlAttribute()]
		public GlobalEnum.CHIP Passive;

		[XmlAttribute()]
		public GlobalEnum.CHIP Pattern;
		
	}

	/// <summary>
	/// Starts at "0" for a new object and is written as an attribute on the root element.
	/// </summary>
	[XmlAttribute()]
	public string Version = "0";

	/// <summary>
	/// The element names in the XML are shorter than the field names they map to.
	/// </summary>
	[XmlElement("Login")]
	public LoginData mLoginData = new LoginData();

	[XmlElement("System")]
	public SystemData mSystemData = new SystemData();

	[XmlElement("Option")]
	public OptionData mOptionData = new OptionData();

	[XmlElement("Chip")]
	public ChipData mChipData = new ChipData();

}
