using System;
using System.Collections.Generic;
using BRASATEC.Data.HB;

namespace BRASATEC.MBC.HB
{
  /// <summary>
  /// Interface for the covariate information provider.  Contains information
  /// about the available covariate data.
  /// </summary>
  public interface ICovariateInfoProvider
  {
    bool IsCovariateDataAvailable { get; }
    IEnumerable<CovariateVariableInfo> Covariates { get; }

    /// <summary>
    /// Raised when the covariate data changes, so listeners can read Covariates again.
    /// </summary>
    event EventHandler CovariateDataChanged;
  }
}
