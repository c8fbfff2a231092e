/*
 * Accumulates running totals of each respondent's draws (a draw count, a fit sum, and per-beta
 * sums of values and of squares) and turns them back into means on request. Create estimates the
 * bytes needed and returns a memory-mapped store above Threshold, otherwise an array-backed one;
 * both treat Add and GetAverage the same way. Add with bInitialize overwrites a respondent's
 * totals with a single draw, plain Add adds a draw to them, and GetAverage divides each total by
 * the draw count to give the mean fit, mean betas and mean squared betas.
 */
using System;
using System.Linq;

using System.IO.MemoryMappedFiles;
using BRASATEC.Application;

namespace BRASATEC.Analysis.HB
{
    public class CumulativeBetas
    {
        /// <summary>
        /// Compared with the byte estimate in Create; 1L &lt;&lt; 25 is 33,554,432 bytes.
        /// </summary>
        private const long Threshold    = 1L << 25;   // just over 30 MB

        /// <summary>
        /// The estimate is respondents times one record: an int count, a fit double and two double
        /// arrays of iNumBetas. For example 1,000 respondents with 100 betas give 1,000 × (4 +
        /// 1,600 + 8) = 1,612,000 bytes, under Threshold, so the in-memory list is returned.
        /// </summary>
        public static ICumulativeBetas Create(int iNumResps, int iNumBetas)
        {
            long lMemory    = iNumResps * (sizeof(int) + iNumBetas * 2 * sizeof(double) + sizeof(double));
            if (lMemory > Threshold)
            {
                return new MMFList(iNumResps, iNumBetas);
            }
            else
            {
                return new MemList(iNumResps, iNumBetas);
            }
        }

        #region MMFList

        /// <summary>
        /// Stores each respondent as a fixed-length record at offset idx × iRecordLength in one
        /// mapped region, opening a view over just that record for each call.
        /// </summary>
        private class MMFList : ICumulativeBetas, IDisposable
        {
            /// <summary>
            /// Record layout: draw count at byte 0, fit sum at byte 4, beta sums from byte 12, then
            /// the squared sums at iBetaSquaredArrayIdx, which depends on iNumBetas and so is set
            /// in the constructor. With 3 betas the squares start at 36 and a record is 60 bytes.
            /// </summary>
            private const int iCountIdx             = 0;
            private const int iFitIdx               = iCountIdx + sizeof(int);
            private const int iBetaArrayIdx         = iFitIdx + sizeof(double);

            private int iNumRespondents;
            private int iNumBetas;

            private int iRecordLength;

            private MemoryMappedFile mmf;

            #region Constructor

            public MMFList(int iNumResps, int iNumBetas)
            {
                iNumRespondents                     = iNumResps;
                this.iNumBetas                      = iNumBetas;

                iRecordLength                       = sizeof(int) + iNumBetas * 2 * sizeof(double) + sizeof(double);
                iBetaSquaredArrayIdx                = iBetaArrayIdx + this.iNumBetas * sizeof(double);

                adTemp                              = new double[this.iNumBetas];

                // The constructor writes no record contents; only the bInitialize branch of Add
                // sets every field of a record outright.
                mmf                                 = MemoryMappedFile.CreateNew(UniqueIdentifier.Generate(), iNumRespondents * iRecordLength, MemoryMappedFileAccess.ReadWrite);
            }

            #endregion

            #region Get

            private int iBetaSquaredArrayIdx;
            private double[] adTemp;     // Save allocation

            /// <summary>
            /// adTemp is only the read buffer: Select and ToArray build new arrays for adBeta and
            /// adBetaSquared, so later calls do not overwrite what the caller received. A count of
            /// 4 and a beta sum of 10 give a mean of 2.5.
            /// </summary>
            public void GetAverage(int idx, ref double dFit, ref double[] adBeta, ref double[] adBetaSquared)
            {
                using (MemoryMappedViewAccessor view = mmf.CreateViewAccessor(idx * iRecordLength, iRecordLength))
                {
                    int iDrawCount              = view.ReadInt32(iCountIdx);
                    dFit                        = view.ReadDouble(iFitIdx) / iDrawCount;

                    view.ReadArray(iBetaArrayIdx, adTemp, 0, iNumBetas);
                    adBeta                      = adTemp.Select(b => b / iDrawCount).ToArray();

                    // Reusing adTemp here is possible because the beta means were already copied
                    // out.
                    view.ReadArray(iBetaSquaredArrayIdx, adTemp, 0, iNumBetas);
                    adBetaSquared               = adTemp.Select(b => b / iDrawCount).ToArray();
                }
            }

            #endregion

            #region Add

            public void Add(int idx, double dFit, double[] adBeta, bool bInitialize = false)
            {
                using (MemoryMappedViewAccessor view = mmf.CreateViewAccessor(idx * iRecordLength, iRecordLength))
                {
                    // Writes a count of 1 and the draw itself as the totals, discarding whatever
                    // the record held.
                    if (bInitialize)
                    {
                        view.Write(iCountIdx, 1);
                        view.Write(iFitIdx, dFit);
                        view.WriteArray(iBetaArrayIdx, adBeta, 0, iNumBetas);
                        view.WriteArray(iBetaSquaredArrayIdx, adBeta.Select(b => b * b).ToArray(), 0, iNumBetas);
                    }
                    else
                    {
                        // Each total is read, the draw added and the result written back: count
                        // plus one, fit plus dFit, each beta sum plus the beta, each squared sum
                        // plus the beta squared.
                        int iCount              = view.ReadInt32(iCountIdx);
                        view.Write(iCountIdx, iCount + 1);

                        double dSum             = view.ReadDouble(iFitIdx);
                        view.Write(iFitIdx, dSum + dFit);

                        view.ReadArray(iBetaArrayIdx, adTemp, 0, iNumBetas);
                        for (int i = 0; i < iNumBetas; i++)
                        {
                            adTemp[i]           += adBeta[i];
                        }
                        view.WriteArray(iBetaArrayIdx, adTemp, 0, iNumBetas);

                        view.ReadArray(iBetaSquaredArrayIdx, adTemp, 0, iNumBetas);
                        for (int i = 0; i < iNumBetas; i++)
                        {
                            adTemp[i]           += adBeta[i] * adBeta[i];
                        }
                        view.WriteArray(iBetaSquaredArrayIdx, adTemp, 0, iNumBetas);
                    }
                }
            }

            #endregion

            #region Dispose

            public void Dispose()
            {
                if (mmf != null)
                {
                    mmf.Dispose();
                }
            }

            #endregion
        }

        #endregion

        #region MemList

        /// <summary>
        /// Keeps the same totals in managed arrays indexed by respondent; new arrays are zeroed, so
        /// a record starts empty even before an initializing Add.
        /// </summary>
        private class MemList : ICumulativeBetas, IDisposable
        {
            private int iNumBetas;
            private int[] aiDrawCount;
            private double[] adFit;
            private double[][] aadBeta;
            private double[][] aadBetaSquared;

            // constructor

            public MemList(int iNumResps, int iNumBetas)
            {
                this.iNumBetas      = iNumBetas;

                aiDrawCount         = new int[iNumResps];
                adFit               = new double[iNumResps];
                aadBeta             = new double[iNumResps][];
                aadBetaSquared      = new double[iNumResps][];

                for (int i = 0; i < iNumResps; i++)
                {
                    aadBeta[i]          = new double[iNumBetas];
                    aadBetaSquared[i]   = new double[iNumBetas];
                }
            }

            /// <summary>
            /// With no draws added the count is zero, and the double division then gives NaN or
            /// infinity rather than throwing.
            /// </summary>
            public void GetAverage(int idx, ref double dFit, ref double[] adBeta, ref double[] adBetaSquared)
            {
                dFit                = adFit[idx] / aiDrawCount[idx];
                adBeta              = aadBeta[idx].Select(b => b / aiDrawCount[idx]).ToArray();
                adBetaSquared       = aadBetaSquared[idx].Select(b => b / aiDrawCount[idx]).ToArray();
            }

            /// <summary>
            /// With bInitialize the totals are cleared first, so the record holds a single draw;
            /// otherwise the draw is added to whatever the totals already hold.
            /// </summary>
            public void Add(int idx, double dFit, double[] adBeta, bool bInitialize = false)
            {
                if (bInitialize)
                {
                    aiDrawCount[idx]    = 0;
                    adFit[idx]          = 0;
                    Array.Clear(aadBeta[idx], 0, iNumBetas);
                    Array.Clear(aadBetaSquared[idx], 0, iNumBetas);
                }

                // Runs on both paths, so an initializing call ends with a count of 1, as in the
                // memory-mapped store.
                aiDrawCount[idx]++;

                adFit[idx]          += dFit;

                for (int i = 0; i < iNumBetas; i++)
                {
                    aadBeta[idx][i]         += adBeta[i];
                    aadBetaSquared[idx][i]  += adBeta[i] * adBeta[i];
                }
            }

            /// <summary>
            /// Holds only managed arrays, so there is nothing to release.
            /// </summary>
            public void Dispose()
            {
            }
        }

        #endregion
    }
}
