/*
 * Keeps one record per respondent: a log-likelihood, a Z vector of covariate length and a beta
 * vector. Create chooses the store: a memory-mapped file when the total size passes the threshold,
 * otherwise in-process arrays. Records are addressed by respondent index from 0 to iNumResps - 1.
 * Get copies stored values into arrays the caller supplies, and Set copies the caller's values in,
 * so no internal buffer is ever handed out. Dispose releases the mapped file and does nothing for
 * the array store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.MemoryMappedFiles;
using BRASATEC.Application;

namespace BRASATEC.MBC.HB
{
  /// <summary>
  /// Since we have many simultaneous calculation takes place in HB
  /// there is a need to seperate and compartmentlize the logic 
  /// surrounding the current betas --the logic is handled within 
  /// separate implementations of this interface.  The creation of
  /// MMFList or the MemList is based on the storage size computed
  /// from the parameters of the Create method.
  /// </summary>
  interface ICurrentBetas : IDisposable
  {
    void Get(int idx, ref double dLogLikelihood, ref double[] adZ, ref double[] adBeta);
    void Get(int idx, ref double[] adZ, ref double[] adBeta);
    void Set(int idx, double dLogLikelihood, double[] adZ, double[] adBeta);
  }

  static class CurrentBetas
  {
    /// <summary>
    /// The threshold is 32 MiB, which is 33,554,432 bytes.
    /// </summary>
    const long Threshold = 32 * 1024 * 1024;

    public static ICurrentBetas Create(int iNumResps, int iNumCovariates, int iNumBetas)
    {
      const int iENTRY_LENGTH = sizeof(double);
      // Each record takes (covariates + betas + 1) × 8 bytes. With 20 covariates and 100 betas
      // that is 968 bytes. For 10,000 respondents the total is 9,680,000 bytes, so MemList is
      // used; for 50,000 it is 48,400,000 bytes, so MMFList is used. A total exactly equal to the
      // threshold also gives MemList.
      if (iNumResps * (iNumCovariates * iENTRY_LENGTH + iNumBetas * iENTRY_LENGTH + iENTRY_LENGTH) > Threshold)
        return new MMFList(iNumResps, iNumCovariates, iNumBetas);
      return new MemList(iNumResps, iNumCovariates, iNumBetas);
    }

    /// <summary>
    /// Records sit back to back in one mapped file, with record idx at byte idx × iRecordLength.
    /// </summary>
    class MMFList : ICurrentBetas
    {
      int iNumRespondents, iNumCovariates, iNumBetas, iRecordLength;
      MemoryMappedFile mmf;
      const int LogLikelihoodIdx = 0;
      const int ZArrayIdx = sizeof(double);
      int iBetaArrayIdx;

      public MMFList(int iNumResps, int iNumCovariates, int iNumBetas)
      {
        this.iNumRespondents = iNumResps;
        this.iNumCovariates = iNumCovariates;
        this.iNumBetas = iNumBetas;
        this.iRecordLength = iNumCovariates * sizeof(double) + iNumBetas * sizeof(double) + sizeof(double);
        // Within a record the log-likelihood is at 0 and Z starts at 8. With 20 covariates the
        // betas start at 8 + 160 = 168.
        this.iBetaArrayIdx = ZArrayIdx + this.iNumCovariates * sizeof(double);

        // The capacity is sized to hold exactly iNumRespondents records.
        mmf = MemoryMappedFile.CreateNew(UniqueIdentifier.Generate(), iNumRespondents * iRecordLength, MemoryMappedFileAccess.ReadWrite);
      }

      public void Get(int idx, ref double dLogLikelihood, ref double[] adZ, ref double[] adBeta)
      {
        // The view covers only this record, so the offsets below are relative to its start; the
        // view is released after each call.
        using (MemoryMappedViewAccessor acc = mmf.CreateViewAccessor(idx * iRecordLength, iRecordLength))
        {
          dLogLikelihood = acc.ReadDouble(LogLikelihoodIdx);
          // Exactly iNumCovariates values are copied into the caller's array from element 0, so
          // the array must hold at least that many.
          acc.ReadArray<double>(ZArrayIdx, adZ, 0, iNumCovariates);
          acc.ReadArray<double>(iBetaArrayIdx, adBeta, 0, iNumBetas);
        }
      }

      public void Get(int idx, ref double[] adZ, ref double[] adBeta)
      {
        using (MemoryMappedViewAccessor acc = mmf.CreateViewAccessor(idx * iRecordLength, iRecordLength))
        {
          acc.ReadArray<double>(ZArrayIdx, adZ, 0, iNumCovariates);
          acc.ReadArray<double>(iBetaArrayIdx, adBeta, 0, iNumBetas);
        }
      }

      public void Set(int idx, double dLogLikelihood, double[] adZ, double[] adBeta)
      {
        using (MemoryMappedViewAccessor acc = mmf.CreateViewAccessor(idx * iRecordLength, iRecordLength))
        {
          // Only the first iNumCovariates and iNumBetas elements of the given arrays are written.
          acc.Write(LogLikelihoodIdx, dLogLikelihood);
          acc.WriteArray<double>(ZArrayIdx, adZ, 0, iNumCovariates);
          acc.WriteArray<double>(iBetaArrayIdx, adBeta, 0, iNumBetas);
        }
      }

      public void Dispose()
      {
        if (mmf != null) mmf.Dispose();
      }
    }

    /// <summary>
    /// All per-respondent arrays are allocated and zeroed up front, so a Get before any Set returns
    /// zeros.
    /// </summary>
    class MemList : ICurrentBetas
    {
      double[] adLogLikelihood;
      double[][] aadZ, aadBeta;

      public MemList(int iNumResps, int iNumCovariates, int iNumBetas)
      {
        adLogLikelihood = new double[iNumResps];
        aadZ = new double[iNumResps][];
        aadBeta = new double[iNumResps][];
        for (int k = 0; k < iNumResps; k++)
        {
          aadZ[k] = new double[iNumCovariates];
          aadBeta[k] = new double[iNumBetas];
        }
      }

      public void Get(int idx, ref double dLogLikelihood, ref double[] adZ, ref double[] adBeta)
      {
        dLogLikelihood = adLogLikelihood[idx];
        // The whole stored array is copied, so the caller's array must be at least as long.
        aadZ[idx].CopyTo(adZ, 0);
        aadBeta[idx].CopyTo(adBeta, 0);
      }

      public void Get(int idx, ref double[] adZ, ref double[] adBeta)
      {
        aadZ[idx].CopyTo(adZ, 0);
        aadBeta[idx].CopyTo(adBeta, 0);
      }

      public void Set(int idx, double dLogLikelihood, double[] adZ, double[] adBeta)
      {
        adLogLikelihood[idx] = dLogLikelihood;
        // The entire caller array is copied, so it must be no longer than the stored array.
        adZ.CopyTo(aadZ[idx], 0);
        adBeta.CopyTo(aadBeta[idx], 0);
      }

      public void Dispose()
      {
      }
    }
  }
}
