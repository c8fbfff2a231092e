/*
 * Reads a file of positive integers separated by spaces, tabs or line breaks into IncludedTasks,
 * in file order with duplicates kept; any other token throws, and an empty file gives an empty
 * array.
 */
using System;
using System.IO;
using System.Linq;


namespace BRASATEC.Data.Legacy
{
	public class LegacyTaskFilterFileReader
	{
		public int[] IncludedTasks { get; private set; }

		private LegacyTaskFilterFileReader() { }


		public static LegacyTaskFilterFileReader Read(string strFile)
		{
			if (!File.Exists(strFile))
			{
				throw new FileNotFoundException(string.Format("The file '{0}' could not be located.", strFile));
			}

			string strText = File.ReadAllText(strFile);
			// Removing empty entries lets the numbers span lines with any spacing.
			string[] astrTokens = strText.Split(new char[] { ' ', '\t', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);

            if (Array.TrueForAll(astrTokens, s => { return s.IsPositiveInteger(); }) == false)
			{
				throw new Exception("A task filter file must only have positive integers.");
			}

			return new LegacyTaskFilterFileReader { IncludedTasks = astrTokens.Select(s => { return Convert.ToInt32(s); }).ToArray() };
		}
	}
}
