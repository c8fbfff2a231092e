/*
 * Returns the weighting variable number held in a file as a single positive integer, or -1 when
 * the file is empty or only whitespace; any other content throws.
 */
using System;
using System.IO;

namespace BRASATEC.Data.Legacy
{
	public static class LegacyRespondentWeightingFileReader
	{
		public static int Read(string strFile)
		{
			if (!File.Exists(strFile))
			{
				throw new FileNotFoundException(string.Format("The file '{0}' could not be located.", strFile));
			}

			int iWeightingVariable = -1;

			string strText = File.ReadAllText(strFile).Trim();
			if (!string.IsNullOrEmpty(strText))
			{
                if (!strText.IsPositiveInteger())
				{
					throw new Exception("A respondent weighting file must have a single positive integer.");
				}
				iWeightingVariable = Convert.ToInt32(strText);
			}

			return iWeightingVariable;
		}
	}
}
