/*
 * The client's string table. It is read on first use from Resources/_String/ClientString, a
 * tab-separated text: the first row names the languages (LocalizeType names) after the key
 * column, then one row a key. The column of the text language (FT_Manager.Language) is kept.
 * "\n" in a cell is a line break. An enum value is
 * looked up as "<enum type's Name>_<member>", e.g. StringDataEnum.UITEXT.OK as "UITEXT_OK".
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BRIVONOR
{
    public class ClientStringData : StringManager<ClientStringData>
    {
        public const string RESOURCE_PATH = "_String/ClientString";

        public ClientStringData()
        {
        }

        Dictionary<string, string> Strings
        {
            get
            {
                if (strings == null)
                {
                    Load(FT_Manager.Language);
                }
                return strings;
            }
        }

        public void Load(LocalizeType language)
        {
            strings = new Dictionary<string, string>();

            TextAsset table = Resources.Load(RESOURCE_PATH) as TextAsset;
            if (table == null)
            {
                Debug.LogWarning("ClientStringData : no string table " + RESOURCE_PATH);
                return;
            }

            string[] lines = table.text.Split('\n');
            string[] header = lines[0].TrimEnd('\r').Split('\t');
            int column = -1;
            for (int i = 1; i < header.Length; i++)
            {
                if (GetLocalizeType(header[i]) == language) column = i;
            }

            for (int n = 1; n < lines.Length; n++)
            {
                string[] cells = lines[n].TrimEnd('\r').Split('\t');
                if (cells[0].Length == 0)
                {
                    continue;
                }

                strings[cells[0]] = Cell(cells, column).Replace("\\n", "\n");
            }

            Debug.Log(string.Format("ClientStringData : {0} strings ({1})", strings.Count, language));
        }

        static string Cell(string[] cells, int column)
        {
            return (column > 0 && column < cells.Length) ? cells[column] : string.Empty;
        }

        static string GetKey(object obj)
        {
            if (obj is Enum)
            {
                return obj.GetType().Name + "_" + obj.ToString();
            }
            return obj.ToString();
        }

        public bool Contains(object obj)
        {
            return obj != null && Strings.ContainsKey(GetKey(obj));
        }

        public string GetString(object obj)
        {
            return GetString(GetKey(obj));
        }

        /// <summary>
        /// A key missing from the table comes back as itself, so the screen shows which one.
        /// </summary>
        public string GetString(string key)
        {
            string text;
            if (Strings.TryGetValue(key, out text))
            {
                return text;
            }

            Debug.LogWarning("ClientStringData : no string " + key);
            return key;
        }
    }

} // namespace BRIVONOR
