/*
 * Dialog that hosts the respondent filter view. The caller must call Initialize with the
 * demographic data and filter info before showing it so the view can load its rows, and Close ends
 * it with an OK result.
 */
using System;
using System.Windows.Forms;
using BRASATEC.Data;

namespace BRASATEC.Forms
{
    public partial class RespondentFilterForm : Form
    {
        #region Construction
        public RespondentFilterForm()
        {
            InitializeComponent();
        }

        public void Initialize( IDemographicData demographics, IRespondentFilterInfo respfilters )
        {
            viewFilters.Initialize( demographics, respfilters );
        }

        #endregion

        #region Event handlers

        private void btClose_Click( object sender, EventArgs e )
        {
            Close();
        }

        #endregion
    }
}
