/*
 * Runs an HB estimation on a new engine and returns its result, the engine as utilities, and the
 * result and file texts.
 */
using System;
using BRASATEC.Analysis.HB;
using BRASATEC.Data.HB;

namespace BRASATEC.MBC.HB
{
	public class MBCHB
	{
		public static EstimationResult Estimate(IHBDataProvider provider, IHBProgress progress, out IHBUtilities utilities, out String strResults, out String strAlpFile, out String strPrcFile, out String strLogFile)
		{
			MBCHBEngineImpl engine = new MBCHBEngineImpl();
			utilities = engine;
			// Out parameters must be assigned before they can be passed by ref.
			strResults = strAlpFile = strPrcFile = strLogFile = string.Empty;
			return engine.Estimate(provider, progress, ref strResults, ref strAlpFile, ref strPrcFile, ref strLogFile);
		}
	}
}
