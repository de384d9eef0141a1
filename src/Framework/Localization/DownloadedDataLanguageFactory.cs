/*
 * Loads a localization table from a CSV file in a folder set at construction. LoadLanguageData
 * reads the whole file, and ParseTextFile names the LanguageData after the header's second cell
 * and maps upper-cased keys to their values.
 */
namespace Pelsara.Framework.Localization
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using UnityEngine;
	using Pelsara.Framework.Helpers.CommaSeperatedValues;
	using UnityEngine.Networking;

	public class DownloadedDataLanguageFactory : ILanguageDataFactory
	{
		protected string prefix;

		public DownloadedDataLanguageFactory()
		{
		}

		public DownloadedDataLanguageFactory(string fileLocation)
		{
			prefix = fileLocation;
		}

		public LanguageData LoadLanguageData(string file)
		{
			string filePath = FilePath(file);

			if (!File.Exists(filePath))
			{
				return null;
			}

			StreamReader sr = File.OpenText(filePath);
			string txt = sr.ReadToEnd();
			sr.Close();

			Debug.LogFormat("Localization file {0} read succesfully!", filePath);

			return this.ParseTextFile(txt);
		}

		protected LanguageData ParseTextFile(string text)
		{
			List<List<string>> csvData = CsvUtility.Read(text);
			Dictionary<string, string> dictionaryToRead = new Dictionary<string, string>();

			// A file needs a header with two or more cells and at least one more row, else null is
			// returned, as for a missing file.
			if (csvData.Count < 2 || csvData[0].Count < 2)
			{
				return null;
			}

			int index = 1;
			while (true)
			{
				if (index >= csvData.Count)
				{
					break;
				}

				// Rows without exactly two cells are skipped, and a repeated key keeps its last
				// value.
				if (csvData[index].Count == 2)
				{
					string key = csvData[index][0];
					key = key.ToUpper();
					string value = csvData[index][1];

					dictionaryToRead[key] = value;
				}

				index++;
			}

			var langData = new LanguageData(csvData[0][1]);
			langData.SetMapping(dictionaryToRead);

			return langData;
		}

		private string FilePath(string file)
		{
			return this.prefix + "/" + file + ".csv";
		}
	}
}
