// Stand-in for the localization library (I2.Loc). Its one source is the game's own language file,
// Languages.tsv beside the game: a header of "Key" and the languages, then a term a line with its texts.
// Terms are translated into the current language, the first of the file until the game changes it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace I2.Loc
{
	public class LanguageSource
	{
		public readonly List<string> languages;
		private readonly Dictionary<string, string[]> terms = new Dictionary<string, string[]>();

		public LanguageSource(string path)
		{
			string[] lines = File.ReadAllLines(path);
			languages = lines[0].Split('\t').Skip(1).ToList();
			foreach (string line in lines.Skip(1))
			{
				string[] columns = line.Split('\t');
				terms[columns[0]] = columns.Skip(1).ToArray();
			}
		}

		public string GetTermTranslation(string term)
		{
			string[] texts;
			int language = languages.IndexOf(LocalizationManager.CurrentLanguage);
			return terms.TryGetValue(term, out texts) && language >= 0 && language < texts.Length ? texts[language] : null;
		}
	}

	public static class LocalizationManager
	{
		private static List<LanguageSource> sources;
		private static string currentLanguage;

		public static List<LanguageSource> Sources
		{
			get
			{
				if (sources == null)
					sources = new List<LanguageSource> { new LanguageSource(Path.Combine(AppContext.BaseDirectory, "Languages.tsv")) };
				return sources;
			}
		}

		public static List<string> GetAllLanguages()
		{
			return new List<string>(Sources[0].languages);
		}

		public static string CurrentLanguage
		{
			get { return currentLanguage ?? Sources[0].languages[0]; }
			set { currentLanguage = value; }
		}
	}
}
