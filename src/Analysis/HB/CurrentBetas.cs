/*
 * Holds each respondent's current log-likelihood, Z array and beta array; Set overwrites them and
 * Get copies them out. Create estimates the bytes needed and returns a memory-mapped store when
 * the total exceeds Threshold, otherwise an array-backed one, both with the same overloads. Get
 * fills arrays supplied by the caller instead of returning new ones, so those arrays must already
 * be long enough. The Set overload without Z changes only the log-likelihood and betas and leaves
 * the stored Z as it was.
 */
using System;
using System.IO.MemoryMappedFiles;
using BRASATEC.Application;

namespace BRASATEC.Analysis.HB
{
    public static class CurrentBetas
    {
        private const long Threshold            = 1L << 25;     // just over 30 MB

        /// <summary>
        /// For example 10,000 respondents, 5 covariates and 50 betas give 10,000 × (40 + 400 + 8) =
        /// 4,480,000 bytes, under Threshold, so MemList is returned.
        /// </summary>
        public static ICurrentBetas Create(int iNumResps, int iNumCovariates, int iNumBetas)
        {
            long lMemory                        = iNumResps * (iNumCovariates * sizeof(double) + iNumBetas * sizeof(double) + sizeof(double));
            if (lMemory > Threshold)
            {
                return new MMFList(iNumResps, iNumCovariates, iNumBetas);
            }
            else
            {
                return new MemList(iNumResps, iNumCovariates, iNumBetas);
            }
        }

        #region MMFList

        /// <summary>
        /// One fixed-length record per respondent at offset idx × iRecordLength in a single mapped
        /// region; each call opens a short-lived view over just that record.
        /// </summary>
        private class MMFList : ICurrentBetas, IDisposable
        {
            /// <summary>
            /// Record layout: log-likelihood at byte 0, Z from byte 8, betas right after the Z
            /// values. With 2 covariates and 3 betas the betas start at byte 24 and a record is 48
            /// bytes.
            /// </summary>
            private const int LogLikelihoodIdx  = 0;
            private const int ZArrayIdx         = sizeof(double);

            private int iNumRespondents;
            private int iNumCovariates;
            private int iNumBetas;

            private int iRecordLength;
            private int iBetaArrayIdx;

            private MemoryMappedFile mmf;

            #region Constructor

            public MMFList(int iNumResps, int iNumCovariates, int iNumBetas)
            {
                iNumRespondents = iNumResps;
                this.iNumCovariates = iNumCovariates;
                this.iNumBetas = iNumBetas;

                iRecordLength = iNumCovariates * sizeof(double) + iNumBetas * sizeof(double) + sizeof(double);
                iBetaArrayIdx = ZArrayIdx + this.iNumCovariates * sizeof(double);

                mmf = MemoryMappedFile.CreateNew(UniqueIdentifier.Generate(), iNumRespondents * iRecordLength, MemoryMappedFileAccess.ReadWrite);
            }

            #endregion

            #region Get...

            /// <summary>
            /// Reads iNumCovariates and iNumBetas values into the arrays passed in, which must hold
            /// at least that many elements.
            /// </summary>
            public void Get(int idx, ref double dLogLikelihood, ref double[] adZ, ref double[] adBeta)
            {
                using (MemoryMappedViewAccessor view = mmf.CreateViewAccessor(idx * iRecordLength, iRecordLength))
                {
                    dLogLikelihood = view.ReadDouble(LogLikelihoodIdx);

                    view.ReadArray(ZArrayIdx, adZ, 0, iNumCovariates);

                    view.ReadArray(iBetaArrayIdx, adBeta, 0, iNumBetas);
                }
            }

            /// <summary>
            /// Like the overload above, but the log-likelihood is not read.
            /// </summary>
            public void Get(int idx, ref double[] adZ, ref double[] adBeta)
            {
                using (MemoryMappedViewAccessor view = mmf.CreateViewAccessor(idx * iRecordLength, iRecordLength))
                {
                    view.ReadArray(ZArrayIdx, adZ, 0, iNumCovariates);

                    view.ReadArray(iBetaArrayIdx, adBeta, 0, iNumBetas);
                }
            }

            #endregion

            #region Set...

            public void Set(int idx, double dLogLikelihood, double[] adZ, double[] adBeta)
            {
                using (MemoryMappedViewAccessor view = mmf.CreateViewAccessor(idx * iRecordLength, iRecordLength))
                {
                    view.Write(LogLikelihoodIdx, dLogLikelihood);

                    view.WriteArray(ZArrayIdx, adZ, 0, iNumCovariates);

                    view.WriteArray(iBetaArrayIdx, adBeta, 0, iNumBetas);
                }
            }

            /// <summary>
            /// Writes only the log-likelihood and betas; the record's Z bytes keep their earlier
            /// contents.
            /// </summary>
            public void Set(int idx, double dLogLikelihood, double[] adBeta)
            {
                using (MemoryMappedViewAccessor view = mmf.CreateViewAccessor(idx * iRecordLength, iRecordLength))
                {
                    view.Write(LogLikelihoodIdx, dLogLikelihood);

                    view.WriteArray(iBetaArrayIdx, adBeta, 0, iNumBetas);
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
        /// Keeps each respondent's values in its own managed arrays, sized once in the constructor.
        /// </summary>
        private class MemList : ICurrentBetas, IDisposable
        {
            private double[] adLogLikelihood;
            private double[][] aadZ;
            private double[][] aadBeta;

            #region Constructor

            public MemList(int iNumResps, int iNumCovariates, int iNumBetas)
            {
                adLogLikelihood = new double[iNumResps];
                aadZ = new double[iNumResps][];
                aadBeta = new double[iNumResps][];

                for (int i = 0; i < iNumResps; i++)
                {
                    aadZ[i] = new double[iNumCovariates];
                    aadBeta[i] = new double[iNumBetas];
                }
            }

            #endregion

            #region Get...

            /// <summary>
            /// CopyTo fills the caller's arrays from index 0, so they need at least the stored
            /// lengths; the caller keeps its own array objects.
            /// </summary>
            public void Get(int idx, ref double dLogLikelihood, ref double[] adZ, ref double[] adBeta)
            {
                dLogLikelihood = adLogLikelihood[idx];
                aadZ[idx].CopyTo(adZ, 0);
                aadBeta[idx].CopyTo(adBeta, 0);
            }

            public void Get(int idx, ref double[] adZ, ref double[] adBeta)
            {
                aadZ[idx].CopyTo(adZ, 0);
                aadBeta[idx].CopyTo(adBeta, 0);
            }

            #endregion

            #region Set...

            /// <summary>
            /// Copies the incoming arrays into the stored ones, so later changes to the caller's
            /// arrays do not reach the store; CopyTo throws if an incoming array is longer than the
            /// stored one.
            /// </summary>
            public void Set(int idx, double dLogLikelihood, double[] adZ, double[] adBeta)
            {
                adLogLikelihood[idx] = dLogLikelihood;
                adZ.CopyTo(aadZ[idx], 0);
                adBeta.CopyTo(aadBeta[idx], 0);
            }

            public void Set(int idx, double dLogLikelihood, double[] adBeta)
            {
                adLogLikelihood[idx] = dLogLikelihood;
                adBeta.CopyTo(aadBeta[idx], 0);
            }

            #endregion

            #region Dispose

            /// <summary>
            /// Holds only managed arrays, so there is nothing to release.
            /// </summary>
            public void Dispose()
            {
            }

            #endregion
        }

        #endregion
    }
}
