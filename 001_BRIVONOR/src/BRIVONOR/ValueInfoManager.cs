/*
 * Caches one ValueInfo per type, keyed by full type name and built with the formatter passed on
 * the first request.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace BRIVONOR
{
	public class ValueInfoManager 
	{
		private SortedList<string, ValueInfo> m_Infos = new SortedList<string, ValueInfo>();

		public ValueInfoManager()
		{
		}

		public bool GetInfo(Type type, out ValueInfo valueInfo, IValueFormatter formatter)
		{
			lock (m_Infos)
			{
				// Returns true only when this call created the entry; later calls get the cached
				// ValueInfo and false, and the formatter they pass is not used.
				if (m_Infos.TryGetValue(type.FullName, out valueInfo) == false)
				{
					valueInfo = new ValueInfo(type, formatter);
					m_Infos.Add(type.FullName, valueInfo);

					return true;
				}
			}

			return false;
		}
	}
}
