/*
 * Passes each IHBProgress call on to an optional inner IHBProgress and an optional utility graph,
 * so one estimation run can drive both. Either target may be null and is then skipped. Where a
 * call goes to both, the inner progress is called first. Status messages and variable labels go
 * only to the inner progress, because this class makes no graph call for them. Cancellation is
 * reported when either side asks for it.
 */
namespace BRASATEC.Analysis.MaxDiff
{
  public class UtilityGraphAdapter : IHBProgress
  {
    #region Initialization
    private UtilityGraphAdapter()
      : base()
    {
    }

    /// <summary>
    /// Create is the only way to build an adapter; if both arguments are null, every call does
    /// nothing.
    /// </summary>
    public static UtilityGraphAdapter Create(HB.IUtilityGraph3 utilgraph, IHBProgress progress = null)
    {
      return new UtilityGraphAdapter()
      {
          utilgraph = utilgraph,
          progress = progress
      };
    }
    #endregion

    /// <summary>
    /// The graph is set up here with DisplayUtils(false), a cancel confirmation text and a titled
    /// window, so Start must come before the other graph calls.
    /// </summary>
    void IHBProgress.Start()
    {
      if (progress != null)
      {
        progress.Start();
      }
      if (utilgraph != null)
      {
        utilgraph.DisplayUtils(false);
        utilgraph.SetCancelMsg("Are you sure you want to cancel estimation?");
        utilgraph.ShowGraph("MaxDiff Score Estimation");
      }
    }

    void IHBProgress.SetGraphLegendText(string strTitle, string strHorzAxis, string strVertAxis)
    {
      if (progress != null)
      {
        progress.SetGraphLegendText(strTitle, strHorzAxis, strVertAxis);
      }
      if (utilgraph != null)
      {
        utilgraph.SetGraphLegendText(strTitle, strHorzAxis, strVertAxis);
      }
    }

    void IHBProgress.SetGraphXScale(int iXConvergence, int iTotalIters)
    {
      if (progress != null)
      {
        progress.SetGraphXScale(iXConvergence, iTotalIters);
      }
      if (utilgraph != null)
      {
        utilgraph.SetGraphXScale(iXConvergence, iTotalIters);
      }
    }

    void IHBProgress.SetGraphingSkipFactor(int iSkipFactor)
    {
      if (progress != null)
      {
        progress.SetGraphingSkipFactor(iSkipFactor);
      }
      if (utilgraph != null)
      {
        utilgraph.SetGraphingSkipFactor(iSkipFactor);
      }
    }

    void IHBProgress.SetStatusMessage(string strMsg, double dProgress)
    {
      if (progress != null)
      {
        progress.SetStatusMessage(strMsg, dProgress);
      }
    }

    void IHBProgress.SetGraphStatistics(string strStats)
    {
      if (progress != null)
      {
        progress.SetGraphStatistics(strStats);
      }
      if (utilgraph != null)
      {
        utilgraph.SetGraphStatistics(strStats);
      }
    }

    void IHBProgress.SetVariableLabels(string[] astrLabels)
    {
      if (progress != null)
      {
        progress.SetVariableLabels(astrLabels);
      }
    }

    void IHBProgress.AddGraphUtilities(int iIteration, double[] adGraphUtils, double[] adDisplayUtils)
    {
      if (progress != null)
      {
        progress.AddGraphUtilities(iIteration, adGraphUtils, adDisplayUtils);
      }
      if (utilgraph != null)
      {
        // The graph takes the arrays by ref, but only this method's parameters can be reassigned
        // by it; the caller's references stay as they were passed.
        utilgraph.SetGraphUtilities(iIteration, ref adGraphUtils, ref adDisplayUtils);
      }
    }

    bool IHBProgress.CheckForCancel()
    {
      // The check short-circuits, so if the inner progress reports cancel, the graph is not pumped
      // on that call.
      if (progress != null && progress.CheckForCancel())
      {
        return true;
      }
      if (utilgraph != null && utilgraph.PumpGraphCheckIsCanceled())
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// The graph is pumped until it closes only after the inner progress's WaitForClose returns.
    /// </summary>
    void IHBProgress.WaitForClose()
    {
      if (progress != null)
      {
        progress.WaitForClose();
      }
      if (utilgraph != null)
      {
        utilgraph.PumpGraphUntilClose();
      }
    }

    /// <summary>
    /// The result goes only to the inner progress; the graph is just hidden.
    /// </summary>
    void IHBProgress.Finished(HB.EstimationResult result)
    {
      if (progress != null)
      {
        progress.Finished(result);
      }
      if (utilgraph != null)
      {
        utilgraph.HideGraph();
      }
    }

    #region Members
    /// <summary>
    /// Both fields are set once, in Create, and either may be null.
    /// </summary>
    private HB.IUtilityGraph3 utilgraph;
    private IHBProgress progress;
    #endregion
  }
}
