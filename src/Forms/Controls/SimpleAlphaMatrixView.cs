using System;
using System.ComponentModel;
using System.Data.OleDb;
using System.Windows.Forms;

using BRASATEC.Forms;
using BRASATEC.Data;
using BRASATEC.Data.HB;


namespace BRASATEC.Forms.Controls
{
    /// <summary>
    /// Select covariates controls
    /// </summary>
    public partial class SimpleAlphaMatrixView : UserControl
    {

        /// <summary>
        /// Initialize must run before the checkbox can change, because the CheckedChanged handler
        /// writes through this field.
        /// </summary>
        private IAlphaMatrixInfo AlphaMatrix;    // Alpha matrix is shared across model settings

        /// <summary>
        /// Forwarded to the panel, so subscribers get the same pixel delta that this control
        /// applies to its own height.
        /// </summary>
        public event HeightChangedHandler HeightChanged
        {
            add
            {
                rdpCovariates.HeightChanged += value;
            }
            remove
            {
                rdpCovariates.HeightChanged -= value;
            }
        }

        /// <summary>
        /// Get/set whether covariates view should be collapsed (for covariates supported models),
        /// irrespective of whether covariates are actually enabled or not.
        /// 
        /// This is exclusively used when restoring the state of collapsable items.
        /// </summary>
        public bool CovariatesClosed
        {
            get
            {
                return rdpCovariates.Closed;
            }
            set
            {
                rdpCovariates.Closed = value;
            }
        }

        /// <summary>
        /// Event triggered if covariates data is refreshed.
        /// </summary>
        public event EventHandler RefreshCovariates
        {
            // Forwarded to the covariates view, which raises it.
            add { viewCovariates.RefreshCovariates += value; }
            remove { viewCovariates.RefreshCovariates -= value; }
        }


        /// <summary>
        /// Get/set whether covariate category editing is enabled.
        /// </summary>
        [DefaultValue(true)]
        public bool EnableCategoryEditing
        {
            get
            {
                return viewCovariates.EnableCategoryEditing;
            }
            set
            {
                viewCovariates.EnableCategoryEditing = value;
            }
        }
        /// <summary>
        /// The position of the center of the title control
        /// </summary>
        [DefaultValue(100)]
        public int TitleCenterOffset
        {
            get
            {
                return rdpCovariates.CheckBoxCenterOffset;
            }
            set
            {
                rdpCovariates.CheckBoxCenterOffset = value;
            }
        }


        public SimpleAlphaMatrixView()
        {
            InitializeComponent();
        }

        public void Initialize(IAlphaMatrixInfo alpha)
        {
            AlphaMatrix = alpha;
            viewCovariates.Initialize(alpha);
            // The covariates view is disabled here. Only the checkbox changes the model, through
            // the matrix type.
            viewCovariates.Enabled = false; // Read-only
            // Any type other than Covariates shows as unchecked.
            rdpCovariates.Checked = AlphaMatrix.Type == AlphaMatrixType.Covariates;
            viewCovariates.RefreshDisplay();
        }


        /// <summary>
        /// Update the integrity indicators for user inputs.
        /// Only need to do this for covariates,
        /// </summary>
        public void RefreshDisplay()
        {
            viewCovariates.RefreshDisplay();
        }

        /// <summary>
        /// Covariates view can show covariates or singleton matrix.
        /// Sets it to the default representation for that model type.
        /// </summary>
        /// <param name="enumType"></param>
        public void RestoreDefaults(AlphaMatrixType enumType)
        {
            // Only the checkbox is set here. The matrix type follows through
            // rdpCovariates_CheckedChanged.
            rdpCovariates.Checked = enumType == AlphaMatrixType.Covariates;
        }


        //-------------------------------------------
        // UI event handlers
        //-------------------------------------------


        private void rdpCovariates_CheckedChanged(object sender, EventArgs e)
        {
            // Unchecked always maps to Default, whatever the type was before.
            AlphaMatrix.Type = rdpCovariates.Checked
                ? AlphaMatrixType.Covariates
                : AlphaMatrixType.Default;
        }

        private void rdpCovariates_HeightChanged(object sender, int iNumPixels)
        {
            // The panel reports a change in height, not a new height. Adding it keeps this control
            // the same height as the panel: collapsing by 380 shrinks this control by 380.
            this.Height += iNumPixels;
        }


    }
}
