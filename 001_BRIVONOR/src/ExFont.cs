/*
 * Loads a font description from an XML text asset and turns it into per-character quad data for
 * ExText. Awake deserializes the XML into the nested Xml*Element classes. It then builds one
 * ExChrInfo per char element, keyed by its id. Offsets and advance are divided by the font size,
 * and texture coordinates by the atlas size. Instance returns the first ExFont found in the scene
 * and caches it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

[ExecuteInEditMode]
public class ExFont : MonoBehaviour
{
	public TextAsset _font;
	public Material[] _materials;

	public XmlFontElement _xmlFontElement;
	protected float _fontSize;

	public Dictionary<int, ExChrInfo> _charPresets = new Dictionary<int, ExChrInfo>();
	private static ExFont _instance = null;
	public static ExFont Instance
	{
		get
		{
			if(null == _instance)
			{
				// The search runs only while nothing is cached; a destroyed cached object compares
				// equal to null in Unity, so that also triggers a new search.
				_instance = FindObjectOfType(typeof(ExFont)) as ExFont;
			}
			return _instance;
		}
	}

	public float fontSize 
	{ 
		get { return _fontSize; }
	}

	void Awake()
	{
		string xmlString = System.Text.Encoding.UTF8.GetString(_font.bytes).Trim();
	
		StringReader reader = new StringReader(xmlString);
		XmlSerializer serializer = new XmlSerializer(typeof(XmlFontElement));
		_xmlFontElement = serializer.Deserialize(reader) as XmlFontElement;

		_fontSize = _xmlFontElement._info._size;
		foreach(XmlCharElement e in _xmlFontElement._chars)
		{
			ExChrInfo c = new ExChrInfo();
			
			c.subMesh = e._page;

			// 폰트와 실제 업데이트되는 폰트 사이즈의 비율에 따라 오프셋값을 조절하여 텍스쳐 사이즈 조절이 가능

			c.offset1 = new Vector2( e._xOffset / _fontSize, e._yOffset / _fontSize );
			c.offset2 = new Vector2( (e._xOffset + e._width ) / _fontSize, (e._yOffset + e._height) / _fontSize );
			
			// V is flipped because XML y counts down from the top, while Unity texture coordinates
			// count up from the bottom. A 32-high glyph at y 0 in a 256-high atlas gives uv1.y
			// 0.875 and uv2.y 1.
			c.uv1 = new Vector2( e._x / _xmlFontElement._common._scaleW, 1.0f - (e._y + e._height) / _xmlFontElement._common._scaleH);
			c.uv2 = new Vector2( (e._x + e._width) / _xmlFontElement._common._scaleW, 1.0f - e._y / _xmlFontElement._common._scaleH);

			c.xAdvance = e._xAdvance / _xmlFontElement._info._size;
			// Dictionary.Add throws on a repeated id, so each char id must appear once.
			_charPresets.Add(e._id, c);
		}

		// The object is kept across scene loads only while playing; in the editor it stays with
		// its scene.
		if(Application.isPlaying)
		{
			DontDestroyOnLoad(this);
		}
	}

	// for xml mapping
	[System.Serializable]
	public class XmlCharElement
	{
		[XmlAttribute(AttributeName = "id")]
		public int _id;

		[XmlAttribute(AttributeName = "x")]
		public float _x;
		
		[XmlAttribute(AttributeName = "y")]
		public float _y;
		
		[XmlAttribute(AttributeName = "width")]
		public float _width;
		
		[XmlAttribute(AttributeName = "height")]
		public float _height;
		
		[XmlAttribute(AttributeName = "xoffset")]
		public float _xOffset;
		
		[XmlAttribute(AttributeName = "yoffset")]
		public float _yOffset;
		
		[XmlAttribute(AttributeName = "xadvance")]
		public float _xAdvance;

		[XmlAttribute(AttributeName = "page")]
		public int _page;
	}

	[XmlRootAttribute("font")]
	[System.Serializable]
	public class XmlFontElement
	{
		[XmlElement(ElementName = "common")]
		public XmlCommonElement _common;

		[XmlElement(ElementName = "info")]
		public XmlInfoElement _info;

		[XmlArray("chars")]
		[XmlArrayItem("char")]
		public XmlCharElement[] _chars;
	}

	[System.Serializable]
	public class XmlCommonElement
	{
		[XmlAttribute(AttributeName = "scaleW")]
		public float _scaleW;
		
		[XmlAttribute(AttributeName = "scaleH")]
		public float _scaleH;
		
		[XmlAttribute(AttributeName = "pages")]
		public int _pageCount;
	}

	[System.Serializable]
	public class XmlInfoElement
	{
		[XmlAttribute(AttributeName = "size")]
		public float _size;
	}
}
