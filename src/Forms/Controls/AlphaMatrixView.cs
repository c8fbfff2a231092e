/*
 * Lets the user choose how the prior alpha held by an IAlphaMatrixInfo is set: the default, custom
 * prior means and variances, or covariates, each shown as a radio panel stacked top to bottom.
 * Initialize must be called before the panels are used; it stores the info object, copies its type
 * and matrices into the panels, and only then subscribes to the grid change events. Checking a
 * panel writes the matching type back and enables only that panel's editors, while grid edits
 * write the means and variances straight back. When an expandable panel changes height, the
 * control resizes and the panels below it move to match.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using BRASATEC.Data.HB;

namespace BRASATEC.Forms.Controls
{
  public partial class AlphaMatrixView : UserControl
  {
    #region Members

    /// <summary>
    /// Set by Initialize; the radio and grid handlers dereference it, and LoadInfo does nothing
    /// while it is null.
    /// </summary>
    private IAlphaMatrixInfo AlphaMatrix;

    #endregion

    #region Events

    /// <summary>
    /// Subscribers are attached to both expandable panels, so a parent is told when either one
    /// resizes; the default panel takes no part.
    /// </summary>
    public event HeightChangedHandler HeightChanged
    {
      add
      {
        rdpCustomPriorAlpha.HeightChanged += value;
        rdpCovariates.HeightChanged += value;
      }
      remove
      {
        rdpCustomPriorAlpha.HeightChanged -= value;
        rdpCovariates.HeightChanged -= value;
      }
    }

    /// <summary>
    /// Passes subscriptions through to the covariate view's own refresh request.
    /// </summary>
    public event EventHandler RefreshCovariates
    {
      add
      {
        viewCovariates.RefreshCovariates += value;
      }
      remove
      {
        viewCovariates.RefreshCovariates -= value;
      }
    }

    #endregion

    #region Public Properties

    public bool PriorAlphaClosed
    {
      get { return rdpCustomPriorAlpha.Closed; }
      set { rdpCustomPriorAlpha.Closed = value; }
    }

    public bool CovariatesClosed
    {
      get { return rdpCovariates.Closed; }
      set { rdpCovariates.Closed = value; }
    }

    [DefaultValue(true)]
    public bool EnableCategoryEditing
    {
      get { return viewCovariates.EnableCategoryEditing; }
      set { viewCovariates.EnableCategoryEditing = value; }
    }

    /// <summary>
    /// Read from the default panel but written to all three, so their radio buttons line up.
    /// </summary>
    [DefaultValue(100)]
    public int TitleCenterOffset
    {
      get { return rdpDefaultAlpha.RadioCenterOffset; }
      set
      {
        rdpDefaultAlpha.RadioCenterOffset = value;
        rdpCustomPriorAlpha.RadioCenterOffset = value;
        rdpCovariates.RadioCenterOffset = value;
      }
    }

    #endregion

    #region Public Methods

    public AlphaMatrixView()
    {
      InitializeComponent();
    }

    /// <summary>
    /// The grid handlers are attached after LoadInfo, so filling the grids from stored values does
    /// not at once write those values back to the info object.
    /// </summary>
    public void Initialize(IAlphaMatrixInfo alpha)
    {
      AlphaMatrix = alpha;
      viewCovariates.Initialize(alpha);
      LoadInfo();
      viewPriorAlphaMeans.MatrixValueChanged += viewPriorAlphaMeans_MatrixChanged;
      viewPriorAlphaMeans.MatrixDimensionsChanged += viewPriorAlphaMeans_MatrixChanged;
      viewPriorAlphaVariances.MatrixValueChanged += viewPriorAlphaVariances_MatrixChanged;
      viewPriorAlphaVariances.MatrixDimensionsChanged += viewPriorAlphaVariances_MatrixChanged;
    }

    public void RefreshDisplay()
    {
      viewCovariates.RefreshDisplay();
    }

    /// <summary>
    /// Checking a panel fires its CheckedChanged handler, which records the type; a value outside
    /// the three cases leaves the panels unchanged.
    /// </summary>
    public void RestoreDefaults(AlphaMatrixType enumType)
    {
      switch (enumType)
      {
        case AlphaMatrixType.Default:
          rdpDefaultAlpha.Checked = true;
          break;
        case AlphaMatrixType.CustomPrior:
          rdpCustomPriorAlpha.Checked = true;
          break;
        case AlphaMatrixType.Covariates:
          rdpCovariates.Checked = true;
          break;
      }
    }

    #endregion

    #region Event Handlers

    private void rdpDefaultAlpha_CheckedChanged(object sender, EventArgs e)
    {
      if (rdpDefaultAlpha.Checked)
        AlphaMatrix.Type = AlphaMatrixType.Default;
    }

    private void rdpCustomPriorAlpha_CheckedChanged(object sender, EventArgs e)
    {
      viewPriorAlphaMeans.Enabled = rdpCustomPriorAlpha.Checked;
      viewPriorAlphaVariances.Enabled = rdpCustomPriorAlpha.Checked;
      if (rdpCustomPriorAlpha.Checked)
        AlphaMatrix.Type = AlphaMatrixType.CustomPrior;
    }

    /// <summary>
    /// The covariates panel sits below this one, so it moves by the same pixel count, e.g. +50
    /// moves it from y=450 to y=500 and makes the control 50 taller.
    /// </summary>
    private void rdpCustomPriorAlpha_HeightChanged(object sender, int iNumPixels)
    {
      this.Height += iNumPixels;
      rdpCovariates.Top += iNumPixels;
    }

    /// <summary>
    /// The means grid has a single row, so its columns are flattened into an array, e.g. a 1×3 grid
    /// [0.5, 1, 2] becomes {0.5, 1, 2}.
    /// </summary>
    private void viewPriorAlphaMeans_MatrixChanged(object sender, EventArgs e)
    {
      var matrix = viewPriorAlphaMeans.Matrix;
      var values = new double[matrix.ColumnCount()];
      for (var i = 0; i < values.Length; i++)
        values[i] = matrix[0, i];
      AlphaMatrix.CustomPriorAlphaMeans = values;
    }

    private void viewPriorAlphaVariances_MatrixChanged(object sender, EventArgs e)
    {
      AlphaMatrix.CustomPriorAlphaVariances = viewPriorAlphaVariances.Matrix;
    }

    private void rdpCovariates_CheckedChanged(object sender, EventArgs e)
    {
      viewCovariates.Enabled = rdpCovariates.Checked;
      if (rdpCovariates.Checked)
        AlphaMatrix.Type = AlphaMatrixType.Covariates;
    }
    
    /// <summary>
    /// This panel is the bottom one, so only the control's own height changes.
    /// </summary>
    private void rdpCovariates_HeightChanged(object sender, int iNumPixels)
    {
      this.Height += iNumPixels;
    }

    #endregion

    #region Private Methods

    private void LoadInfo()
    {
      if (AlphaMatrix != null)
      {
        switch (AlphaMatrix.Type)
        {
          case AlphaMatrixType.Default:
            rdpDefaultAlpha.Checked = true;
            break;
          case AlphaMatrixType.CustomPrior:
            rdpCustomPriorAlpha.Checked = true;
            break;
          case AlphaMatrixType.Covariates:
            rdpCovariates.Checked = true;
            break;
        }
        // The grids are enabled only for the selected option; this sets them on load after the
        // radio state is set, and the radio handlers keep them in step afterwards.
        viewPriorAlphaMeans.Enabled = rdpCustomPriorAlpha.Checked;
        viewPriorAlphaVariances.Enabled = rdpCustomPriorAlpha.Checked;
        viewCovariates.Enabled = rdpCovariates.Checked;

        // Stored means become a one-row grid; when there are none, or the array is empty, a 1×1
        // grid is shown instead.
        var means = AlphaMatrix.CustomPriorAlphaMeans;
        if (means != null
          && means.Length > 0)
        {
          var values = new double[1, means.Length];
          for (var i = 0; i < means.Length; i++)
            values[0, i] = means[i];
          viewPriorAlphaMeans.Matrix = values;
        }
        else
          viewPriorAlphaMeans.Matrix = new double[1, 1];

        // An absent variance matrix, or one with no rows, is also shown as a 1×1 grid.
        var variances = AlphaMatrix.CustomPriorAlphaVariances;
        if (variances != null
          && variances.RowCount() > 0)
          viewPriorAlphaVariances.Matrix = variances;
        else
          viewPriorAlphaVariances.Matrix = new double[1, 1];

        viewCovariates.RefreshDisplay();

      }
    }

    #endregion
  }
}
