/*
 * Copies same-named public fields between objects by reflection. Every call asks CopierManager for
 * a Copier keyed by both types and the filter; the first request builds and validates the field
 * pairs, later ones reuse it. DoCopy then copies each pair in source-field order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace BRIVONOR
{
	/// <summary>
	/// フィールドのコピーを行うためのクラス
	/// </summary>
	public partial class ValueCopyFormatter
	{
		public delegate bool isCopyValue (FieldInfo info);

		CopierManager m_CopierManager = new CopierManager ();

		public ValueCopyFormatter ()
		{
		}

		public static ValueCopyFormatter Instance = new ValueCopyFormatter ();

		/// <summary>
		/// フィールドのコピーを行うためのクラス
		/// </summary>
		/// <param name="source">Source.</param>
		/// <param name="target">Target.</param>
		/// <param name="copyPred">Copy property of FieldInfo</param>
		public void Serialize (object source, object target, isCopyValue copyPred)
		{
			var copier = m_CopierManager.GetCopier (source.GetType (), target.GetType (), copyPred);
			copier.DoCopy (source, target);
		}

		public void Serialize<T> (object source, object target)
		{
			// Fields are filtered by NonCopyValueAttribute.isCopyable for T; the overload below
			// fixes T to CopyValueIdentifier.
			var copier = m_CopierManager.GetCopier (source.GetType (), target.GetType (), NonCopyValueAttribute.isCopyable<T>);
			copier.DoCopy (source, target);
		}

		public void Serialize (object source, object target)
		{
			var copier = m_CopierManager.GetCopier (source.GetType (), target.GetType (), NonCopyValueAttribute.isCopyable<CopyValueIdentifier>);
			copier.DoCopy (source, target);
		}

		public static bool isCopyableTrue (FieldInfo info)
		{
			return true;
		}

		public void Copy<T> (T source, T target)
		{
			// Uses compile-time T on both sides, so only fields visible on T are copied, and the
			// matching checks always pass.
			var copier = m_CopierManager.GetCopier (typeof(T), typeof(T), isCopyableTrue);
			copier.DoCopy (source, target);
		}
		//フィールドのコピーを管理するクラス
		class CopierManager
		{
			SortedList<string, Copier> m_Copiers = new SortedList<string, Copier> ();

			public CopierManager ()
			{

			}

			public Copier GetCopier (Type sourceType, Type targetType, isCopyValue copyPred)
			{
				// The predicate's method and declaring type are part of the key, so one type pair
				// gets a separate Copier per filter.
				string key = sourceType.FullName + ".To." + targetType.FullName + " by " + copyPred.Method.ToString () + " in " + copyPred.Method.DeclaringType.ToString ();
				Copier copier;
				// A Copier that throws while being built is never cached, so the same key retries
				// on the next call.
				if (m_Copiers.TryGetValue (key, out copier) == false) {
					copier = new Copier (sourceType, targetType, copyPred);
					m_Copiers.Add (key, copier);
				}
				return copier;
			}
		}
		//コピーを管理する構造体(高速化のために全部キャッシュして使いまわす)
		struct CopyInfo
		{
			FieldInfo source;
			FieldInfo target;

			public CopyInfo (FieldInfo source, FieldInfo target)
			{
				this.source = source;
				this.target = target;
			}

			public void DoCopy (object sourceObj, object targetObj)
			{
				target.SetValue (targetObj, source.GetValue (sourceObj));
			}
		}
		//コピー用クラス
		class Copier
		{
			List<CopyInfo> m_Infos = new List<CopyInfo> ();

			public Copier (Type sourceType, Type targetType, isCopyValue copyPred)
			{
				// GetFields() without flags returns only public fields.
				var sourceFields = sourceType.GetFields ();
				var targetFields = targetType.GetFields ();
				foreach (FieldInfo info in sourceFields) {
					if (copyPred (info)) {
						// Each filtered source field needs a same-named target field that also
						// passes the filter, or construction throws.
						var targetInfo = Array.Find (targetFields, new FieldInfoFinder (info.Name).Finder);
						if (targetInfo == null) {
							throw new Exception (string.Format ("{0} doesn't exist in {1} from {2}", info.Name, targetType.ToString (), sourceType.ToString ()));
						}
						if (copyPred (targetInfo) == false) {
							throw new Exception (string.Format ("{0} is not copyable in {1} from {2}", info.Name, targetType.ToString (), sourceType.ToString ()));
						}
						m_Infos.Add (new CopyInfo (info, targetInfo));
					}
				}
				//targetTypeのCopyInfoを元にソースClassがあるかどうか調査
				foreach (FieldInfo info in targetType.GetFields()) {
					if (copyPred (info)) {
						var sourceInfo = Array.Find (sourceFields, new FieldInfoFinder (info.Name).Finder);
						if (sourceInfo == null) {
							throw new Exception (string.Format ("{0} doesn't exist in {1}", info.Name, sourceType.ToString ()));
						}
						if (copyPred (sourceInfo) == false) {
							throw new Exception (string.Format ("{0} is not copyable in {1}", info.Name, sourceType.ToString ()));
						}
					}
				}
			}

			public void DoCopy (object sourceObj, object targetObj)
			{
				foreach (var info in m_Infos) {
					info.DoCopy (sourceObj, targetObj);
				}
			}

			class FieldInfoFinder
			{
				string name;

				public FieldInfoFinder (string name)
				{
					this.name = name;
				}

				/// <summary>
				/// Exact, case-sensitive match; Array.Find returns null when nothing matches.
				/// </summary>
				public bool Finder (FieldInfo info)
				{
					return name == info.Name;
				}
			}
		}


	}
}
