// Stand-in for I2 Localization's language source: the game's term table, read from Resources/I2Languages.csv.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace I2.Loc
{
	/// <summary>
	/// The term table: a CSV file (RFC 4180 quoting) whose header is `Key` followed by one column per
	/// language, named exactly as the game names languages ("English", "German", ...); each further
	/// row is a term and its translations. It is read once, on first use, from
	/// `Resources/I2Languages.csv` under AppContext.BaseDirectory (the game project copies
	/// src/Resources there).
	/// </summary>
	internal static class TermTable
	{
		internal const string RelativePath = "Resources/I2Languages.csv";

		private static List<string> languages;
		private static Dictionary<string, string[]> terms;

		/// <summary>The language names, in header order.</summary>
		internal static List<string> Languages
		{
			get { Load(); return languages; }
		}

		/// <summary>The translation of a term in a language (by its index), or null when the term is unknown.</summary>
		internal static string Get(string term, int languageIndex)
		{
			Load();
			if (term == null || languageIndex < 0 || !terms.TryGetValue(term, out string[] row))
			{
				return null;
			}
			return languageIndex < row.Length ? row[languageIndex] : null;
		}

		private static void Load()
		{
			if (terms != null)
			{
				return;
			}
			string path = Path.Combine(AppContext.BaseDirectory, "Resources", "I2Languages.csv");
			if (!File.Exists(path))
			{
				throw new FileNotFoundException("I2 stand-in: the term table " + RelativePath + " is not next to the assemblies (looked for " + path + ").", path);
			}
			List<List<string>> rows = ParseCsv(File.ReadAllText(path, Encoding.UTF8));
			if (rows.Count == 0 || rows[0].Count < 2 || rows[0][0].Trim() != "Key")
			{
				throw new InvalidDataException("I2 stand-in: " + path + " must start with a header `Key,<language>,...`.");
			}
			var langs = new List<string>();
			for (int i = 1; i < rows[0].Count; i++)
			{
				langs.Add(rows[0][i].Trim());
			}
			var table = new Dictionary<string, string[]>(StringComparer.Ordinal);
			for (int r = 1; r < rows.Count; r++)
			{
				List<string> row = rows[r];
				if (row.Count == 0 || string.IsNullOrWhiteSpace(row[0]))
				{
					continue;
				}
				var translations = new string[langs.Count];
				for (int i = 0; i < langs.Count; i++)
				{
					translations[i] = i + 1 < row.Count ? row[i + 1] : string.Empty;
				}
				table[row[0].Trim()] = translations;
			}
			languages = langs;
			terms = table;
		}

		/// <summary>Splits CSV text into rows of fields: commas separate, quoted fields may hold commas,
		/// line breaks and doubled quotes. Blank lines are skipped.</summary>
		private static List<List<string>> ParseCsv(string text)
		{
			var rows = new List<List<string>>();
			var row = new List<string>();
			var field = new StringBuilder();
			bool inQuotes = false;
			bool fieldStarted = false;
			int i = 0;
			if (text.Length > 0 && text[0] == '\uFEFF')
			{
				i = 1;
			}
			for (; i < text.Length; i++)
			{
				char c = text[i];
				if (inQuotes)
				{
					if (c == '"')
					{
						if (i + 1 < text.Length && text[i + 1] == '"')
						{
							field.Append('"');
							i++;
						}
						else
						{
							inQuotes = false;
						}
					}
					else
					{
						field.Append(c);
					}
					continue;
				}
				switch (c)
				{
					case '"':
						inQuotes = true;
						fieldStarted = true;
						break;
					case ',':
						row.Add(field.ToString());
						field.Clear();
						fieldStarted = true;
						break;
					case '\r':
					case '\n':
						if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
						{
							i++;
						}
						EndRow(rows, ref row, field, ref fieldStarted);
						break;
					default:
						field.Append(c);
						fieldStarted = true;
						break;
				}
			}
			EndRow(rows, ref row, field, ref fieldStarted);
			return rows;
		}

		private static void EndRow(List<List<string>> rows, ref List<string> row, StringBuilder field, ref bool fieldStarted)
		{
			if (fieldStarted || row.Count > 0)
			{
				row.Add(field.ToString());
				rows.Add(row);
			}
			row = new List<string>();
			field.Clear();
			fieldStarted = false;
		}
	}
}
