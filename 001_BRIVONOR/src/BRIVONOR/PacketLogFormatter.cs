/*
 * Turns a packet object into one log line by reflection. _Serialize gets a ValueInfo for the
 * packet's runtime type from m_ValueInfoManager, passing this formatter, and walks it with
 * MemberSerializer. Each ValueInfo node carries a serializer delegate and a builder of child
 * nodes. The list, dictionary and member writers recurse by calling each child's delegate, all
 * writing into one shared StringWriter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.IO;

namespace BRIVONOR
{
	/// <summary>
	/// パケットの内容をStringにするSerializer
	/// </summary>
	public class PacketLogFormatter : IValueFormatter
	{
		/// <summary>
		/// Shared signature for every node writer; the containers cast a child's stored serializer
		/// back to this type before calling it, so any delegate kept in a ValueInfo must be a
		/// Serializer.
		/// </summary>
		delegate void Serializer (StringWriter stream, object obj, ValueInfo valueInfo);
		Delegate ValueSerializerDelegate;
		Delegate IListSerializerDelegate;
		Delegate IDictionarySerializerDelegate;
		Delegate MemberSerializerDelegate;

		ValueInfoManager m_ValueInfoManager = new ValueInfoManager ();
		//disable instantiate out of class.
		private PacketLogFormatter ()
		{
			ValueSerializerDelegate = new Serializer (ValueSerializer);
			IListSerializerDelegate = new Serializer (IListSerializer);
			IDictionarySerializerDelegate = new Serializer (IDictionarySerializer);
			MemberSerializerDelegate = new Serializer (MemberSerializer);
		}

		public static PacketLogFormatter Instance = new PacketLogFormatter ();

		#region implement methods of Interface IValueFormatter

		public void OnValueInfo (ValueInfo valueInfo)
		{

		}

		public bool IsSerializable (FieldInfo info)
		{
			return true;
		}

		/// <summary>
		/// All primitive, string, date and IP kinds share one writer whether member or element;
		/// bMemberValue is ignored.
		/// </summary>
		public Delegate GetValueSerializerBoolean (bool bMemberValue)
		{
			return ValueSerializerDelegate;
		}

		public Delegate GetValueSerializerByte (bool bMemberValue)
		{
			return ValueSerializerDelegate;
		}

		public Delegate GetValueSerializerChar (bool bMemberValue)
		{
			return ValueSerializerDelegate;
		}

		public Delegate GetValueSerializerDecimal (bool bMemberValue)
		{
			return ValueSerializerDelegate;
		}

		public Delegate GetValueSerializerDouble (bool bMemberValue)
		{
			return ValueSerializerDelegate;
		}

		public Delegate GetValueSerializerInt16 (bool bMemberValue)
		{
			return ValueSerializerDelegate;
		}

		public Delegate GetValueSerializerInt32 (bool bMemberValue)
		{
			return ValueSerializerDelegate;
		}

		public Delegate GetValueSerializerInt64 (bool bMemberValue)
		{
			return ValueSerializerDelegate;
		}

		public Delegate GetValueSerializerSByte (bool bMemberValue)
		{
			return ValueSerializerDelegate;
		}

		public Delegate GetValueSerializerSingle (bool bMemberValue)
		{
			return ValueSerializerDelegate;
		}

		public Delegate GetValueSerializerString (bool bMemberValue)
		{
			return ValueSerializerDelegate;
		}

		public Delegate GetValueSerializerUInt16 (bool bMemberValue)
		{
			return ValueSerializerDelegate;
		}

		public Delegate GetValueSerializerUInt32 (bool bMemberValue)
		{
			return ValueSerializerDelegate;
		}

		public Delegate GetValueSerializerUInt64 (bool bMemberValue)
		{
			return ValueSerializerDelegate;
		}

		public Delegate GetValueSerializerDatetime (bool bMemberValue)
		{
			return ValueSerializerDelegate;
		}

		public Delegate GetValueSerializerIp (bool bMemberValue)
		{
			return ValueSerializerDelegate;
		}

		public Delegate GetIListSerializer ()
		{
			return IListSerializerDelegate;
		}

		public Delegate GetIDictionarySerializer ()
		{
			return IDictionarySerializerDelegate;
		}

		public Delegate GetMemberSerializer ()
		{
			return MemberSerializerDelegate;
		}

		#endregion

		void ValueSerializer (StringWriter stream, object obj, ValueInfo valueInfo)
		{
			// TextWriter.Write(object) writes the ToString text and writes nothing for null, so a
			// null string member shows as just "name:".
			stream.Write (obj);
		}

		void IDictionarySerializer (StringWriter stream, object obj, ValueInfo valueInfo)
		{
			// Example: {1:"a", 2:"b"} becomes (2){[1,a], [2,b]}; an empty dictionary writes only
			// (0), and a null or non-dictionary value writes (null).
			var dictionary = obj as IDictionary;
			if (dictionary == null) {
				stream.Write ("(null)");
			} else {
				stream.Write ("(" + dictionary.Count.ToString () + ")");
				// Key and value infos come from builder slots 0 and 1, fetched once and reused for
				// every entry.
				if (dictionary.Count > 0) {
					stream.Write ("{");
					//key
					var keyInfo = valueInfo.builder.GetValueInfo (0);
					//value
					var valueInfo1 = valueInfo.builder.GetValueInfo (1);
					bool bFirst = true;
					foreach (DictionaryEntry pair in dictionary) {
						if (bFirst == false) {
							stream.Write (", ");
						} else {
							bFirst = false;
						}
						//key[value]
						stream.Write ("[");
						((Serializer)keyInfo.serializer) (stream, pair.Key, keyInfo);
						stream.Write (",");
						((Serializer)valueInfo1.serializer) (stream, pair.Value, valueInfo1);
						stream.Write ("]");
					}
					stream.Write ("}");
				}

			}
		}

		void IListSerializer (StringWriter stream, object obj, ValueInfo valueInfo)
		{
			// Example: an int list {3, 4} becomes (2){3, 4}; every element goes through the single
			// element info at slot 0.
			var list = obj as IList;
			//長さ
			if (list == null) {
				stream.Write ("(null)");
			} else {
				stream.Write ("(" + list.Count.ToString () + ")");
				//リスト書き込み
				if (list.Count > 0) {
					stream.Write ("{");
					//パス情報
					var elementInfo = valueInfo.builder.GetValueInfo (0);
					for (int i = 0; i < list.Count; ++i) {
						if (i > 0) {
							stream.Write (", ");
						}
						((Serializer)elementInfo.serializer) (stream, list [i], elementInfo);
					}
					stream.Write ("}");
				}
			}
		}

		void MemberSerializer (StringWriter stream, object obj, ValueInfo valueInfo)
		{
			// A null value prints (null) only when the node is marked nullable.
			if (valueInfo.isNullable && obj == null) {
				stream.Write ("(null)");
			} else {
				// 構造体、クラスの書き込みは "[m1,m2,...]"という形式
				stream.Write ("[");
				bool bFirst = true;
				// Members follow the builder's order: x=1, y=2 prints [x:1, y:2], and nested
				// members recurse through their own serializer.
				foreach (var member in valueInfo.builder) {
					if (bFirst) {
						bFirst = false;
					} else {
						stream.Write (", ");
					}
					var memberValue = member.fieldInfo.GetValue (obj);
					stream.Write (member.name + ":");
					((Serializer)member.serializer) (stream, memberValue, member);
				}
				stream.Write ("]");
			}
		}

		public string _Serialize (object packet, bool bIncludeName)
		{

			ValueInfo valueInfo;
			// packet must be non-null, since its runtime type selects the ValueInfo.
			m_ValueInfoManager.GetInfo (packet.GetType (), out valueInfo, this);
			// 構造体、クラスの書き込みは "[m1,m2,...]"という形式
			var stream = new System.IO.StringWriter ();
			if (bIncludeName) {
				// The name sits right before the bracket, e.g. Ping[seq:3].
				stream.Write (packet.ToString ());
			}
			MemberSerializer (stream, packet, valueInfo);
			var result = stream.ToString ();
			stream.Close ();
			return result;
		}

		public string Serialize (object packet)
		{
			return _Serialize (packet, true);
		}


	}
}
