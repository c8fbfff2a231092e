using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using BRASATEC.Data;

namespace BRASATEC.Forms.Controls
{
    /// <summary>
    /// View of the select respondent weight covariates controls.
    /// Exactly zero or one may be selected.
    /// </summary>
    public class RespondentWeightView : RadioListBox
    {

        #region Data members used

        private IDemographicData DemographicData { get; set; }
        private IRespondentWeightInfo RespondentWeightInfo { get; set; }

        #endregion
        #region Public data fields

        /// <summary>
        /// The label to use when no weighting is specified.
        /// </summary>
        public string NoneText { get; set; }

        #endregion

        public RespondentWeightView()
        {
            this.NoneText = "Do not weight respondents";
        }

        /// <summary>
        /// Initializer that takes the demographic data object
        /// and the respondent weight settings.
        /// </summary>
        /// <param name="demographics"></param>
        /// <param name="respweights"></param>
        public void Initialize(IDemographicData demographics, IRespondentWeightInfo respweights)
        {
            try
            {
                this.DemographicData = demographics;
                DemographicData.DemographicFileChanged += DemographicFileChanged;
                this.RespondentWeightInfo = respweights;

                Items.Clear();
                if (DemographicData.IsDemographicDataAvailable)
                {
                    // We insert a first item for none.
                    Items.Add(NoneText);
                    Items.AddRange(DemographicData.DemographicLabels.ToArray());

                    // Select current weighting variable
                    int iSel = RespondentWeightInfo.GetRespondentWeightingVariable();
                    // A stored variable outside the list falls back to "none". Selecting raises
                    // OnSelectedIndexChanged, which writes the index back to the settings.
                    if ((iSel >= 0) && (iSel < Items.Count))
                    {
                        SelectedIndex = iSel;
                    }
                    else
                    {
                        SelectedIndex = 0;
                    }
                }
            }
            catch 
            {
                Items.Clear();
            }

            finally
            {
                Enabled = Items.Count > 0;
            }

        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            // Null until Initialize runs, so earlier selections are not stored.
            if (RespondentWeightInfo != null)
                RespondentWeightInfo.SetRespondentWeightingVariable(SelectedIndex);
            base.OnSelectedIndexChanged(e);
        }

        /// <summary>
        /// Catch a new demographic file being loaded to update the display.
        /// </summary>
        private void DemographicFileChanged(object sender, EventArgs e)
        {
            try
            {
                Items.Clear();
                if (DemographicData.IsDemographicDataAvailable)
                {
                    // We insert a first item for none.
                    Items.Add(NoneText);
                    Items.AddRange(DemographicData.DemographicLabels.ToArray());

                    // Select current weighting variable
                    int iSel = RespondentWeightInfo.GetRespondentWeightingVariable();
                    if ((iSel >= 0) && (iSel < Items.Count))
                    {
                        SelectedIndex = iSel;
                    }
                    else
                    {
                        SelectedIndex = 0;
                    }
                }
            }
            catch
            {
                Items.Clear();
            }

            finally
            {
                Enabled = Items.Count > 0;
            }

        }

    }
}
