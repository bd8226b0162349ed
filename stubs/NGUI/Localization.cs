// Stand-in for the NGUI UI kit's Localization: texts by key from the Resources CSV "Localization" (KEY,English,Turkish).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
    static string[] header;
    static Dictionary<string, List<string>> rows;

    public static string language { get; set; } = "English";

    // The text for key in the current language; a missing key gives back the key.
    public static string Get(string key)
    {
        if (key == null) return null;
        if (rows == null)
        {
            TextAsset csv = Resources.Load("Localization") as TextAsset;
            if (csv == null) return key;
            Load(csv.text);
        }
        List<string> row;
        if (!rows.TryGetValue(key, out row)) return key;
        int col = Array.IndexOf(header, language);
        if (col < 1) col = 1;
        return col < row.Count ? row[col] : key;
    }

    static void Load(string text)
    {
        rows = new Dictionary<string, List<string>>();
        List<List<string>> all = ParseCsv(text.TrimStart('\uFEFF'));
        header = all.Count > 0 ? all[0].ToArray() : new string[0];
        for (int i = 1; i < all.Count; i++)
            if (all[i][0].Length > 0) rows[all[i][0]] = all[i];
    }

    // Rows of fields; a field may be double-quoted and then hold commas, line breaks and doubled quotes.
    static List<List<string>> ParseCsv(string s)
    {
        List<List<string>> all = new List<List<string>>();
        List<string> row = new List<string>();
        StringBuilder field = new StringBuilder();
        bool quoted = false;
        for (int i = 0; i < s.Length; i++)
        {
            char c = s[i];
            if (quoted)
            {
                if (c != '"') field.Append(c);
                else if (i + 1 < s.Length && s[i + 1] == '"') { field.Append('"'); i++; }
                else quoted = false;
            }
            else if (c == '"') quoted = true;
            else if (c == ',') { row.Add(field.ToString()); field.Clear(); }
            else if (c == '\r' || c == '\n')
            {
                if (c == '\r' && i + 1 < s.Length && s[i + 1] == '\n') i++;
                row.Add(field.ToString());
                field.Clear();
                all.Add(row);
                row = new List<string>();
            }
            else field.Append(c);
        }
        if (field.Length > 0 || row.Count > 0) { row.Add(field.ToString()); all.Add(row); }
        return all;
    }
}
