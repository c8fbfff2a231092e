using BRASATEC.Application;
using BRASATEC.Application.Licensing;
using BRASATEC.Data;
using BRASATEC.Data.IO;
using BRASATEC.Data.MBC;
using BuildProgress = BRASATEC.Application.IProgressMeter;

namespace BRASATEC.MBC.Build {
  using CONJ = BRASATEC.Data.Conjoint;

  /// <summary>
  /// The response to generating the respondent
  /// </summary>
  public enum BuildRespondentResponse {
    /// <summary>
    /// OK
    /// </summary>
    OK,
    /// <summary>
    /// Rejected by Respondent Filter
    /// </summary>
    RejectedByRespFilter,
    /// <summary>
    /// None left
    /// </summary>
    NoneLeft
  }
}
