/*
 * Stores one likelihood value and one beta vector for each respondent and saved draw. Create picks
 * the store by size: an in-memory dictionary for small jobs, a memory-mapped file for large ones.
 * Callers write with Set and read back with Get through ICumulativeDraws.
 */
using System;
using System.Collections.Generic;
using System.IO.MemoryMappedFiles;

namespace BRASATEC.MBC.HB
{
	internal static class CumulativeDraws
	{
		private const long Threshold = 32768 * 1024; // 32 MB;

		public static ICumulativeDraws Create(int iNumResps, int iNumDraws, int iNumBetas)
		{
			// Each record is 8 bytes of likelihood plus 8 per beta; e.g. 1000 respondents, 200
			// draws and 10 betas need 17,600,000 bytes, which is under 33,554,432, so MemList is
			// used.
			if ((long)iNumResps * iNumDraws * ((iNumBetas * 8) + 8) > Threshold)
			{
				return new MMFList(iNumResps, iNumDraws, iNumBetas);
			}
			return new MemList();
		}

		private class MMFList : ICumulativeDraws, IDisposable
		{
			int iNumRespondents, iNumDraws, iNumBetas, iRecordLength;
			MemoryMappedFile mmf;

			public MMFList(int iNumResps, int iNumDraws, int iNumBetas)
			{
				this.iNumRespondents = iNumResps; this.iNumDraws = iNumDraws; this.iNumBetas = iNumBetas;
				this.iRecordLength = this.iNumBetas * 8 + 8;
				this.mmf = MemoryMappedFile.CreateNew(BRASATEC.Application.UniqueIdentifier.Generate(), (long)iNumRespondents * iNumDraws * iRecordLength);
			}

			public void Get(int resp, int draw, ref double dRLH, ref double[] adBeta)
			{
				// Records are stored draw by draw, so respondent r of draw d starts at (d *
				// respondents + r) * record length; the long cast keeps the offset from
				// overflowing.
				using (MemoryMappedViewAccessor va = this.mmf.CreateViewAccessor(((long)draw * this.iNumRespondents + resp) * this.iRecordLength, this.iRecordLength))
				{
					dRLH = va.ReadDouble(0);
					va.ReadArray(8, adBeta, 0, this.iNumBetas);
				}
			}

			public void Set(int resp, int draw, double dRLH, double[] adBeta)
			{
				using (MemoryMappedViewAccessor va = this.mmf.CreateViewAccessor(((long)draw * this.iNumRespondents + resp) * this.iRecordLength, this.iRecordLength))
				{
					va.Write(0, dRLH);
					va.WriteArray(8, adBeta, 0, this.iNumBetas);
				}
			}

			public void Dispose()
			{
				if (this.mmf != null)
				{
					this.mmf.Dispose();
				}
			}
		}

		private class MemList : ICumulativeDraws, IDisposable
		{
			Dictionary<long, double> dicRLH = new Dictionary<long, double>();
			Dictionary<long, double[]> dicBeta = new Dictionary<long, double[]>();

			public void Get(int resp, int draw, ref double dRLH, ref double[] adBeta)
			{
				long lResp = resp, lDraw = draw;
				// The respondent fills the upper 32 bits and the draw the lower.
				long lKey = lResp << 32 | lDraw;
				dRLH = this.dicRLH[lKey];
				// The values are copied into the caller's array; a pair never Set throws.
				this.dicBeta[lKey].CopyTo(adBeta, 0);
			}

			public void Set(int resp, int draw, double dRLH, double[] adBeta)
			{
				long lResp = resp, lDraw = draw;
				long lKey = lResp << 32 | lDraw;
				this.dicRLH[lKey] = dRLH;
				// The clone keeps later edits to the caller's array out of the stored draw.
				this.dicBeta[lKey] = (double[])adBeta.Clone();
			}

			public void Dispose()
			{
			}
		}
	}
}
