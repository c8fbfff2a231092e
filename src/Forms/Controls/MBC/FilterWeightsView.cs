/*
 * Stacks three collapsible group panels (respondent filters, respondent weights, task filters)
 * vertically and binds them to a project. Initialize must run before RestoreDefaults or the
 * checkbox handler, since both use Project. Height-change handlers push the lower groups down and
 * fit the control's height to the last group; size-change handlers center each group's inner view
 * horizontally.
 */
namespace BRASATEC.Forms.Controls.MBC
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    using BRASATEC.Forms.Controls;
    using BRASATEC.MBC.Project;

    public partial class FilterWeightsView : UserControl
    {
        private IMBCProject Project { get; set; }
        /// <summary>
        /// Zero when no vertical scroll bar shows, so centering only discounts the bar while it
        /// takes space.
        /// </summary>
        private int ScrollBarWidth => VerticalScroll.Visible ? SystemInformation.VerticalScrollBarWidth : 0;

        [DefaultValue(false)]
        public bool FiltersCollapsed
        {
            get => groupRespFilters.Closed;
            set => groupRespFilters.Closed = value;
        }

        [DefaultValue(false)]
        public bool WeightsCollapsed
        {
            get => groupRespWeights.Closed;
            set => groupRespWeights.Closed = value;
        }

        public FilterWeightsView() => this.InitializeComponent();

        public void Initialize(IMBCProject project)
        {
            // Project is assigned first because setting Checked below can raise CheckedChanged,
            // whose handler writes to Project.
            this.Project = project;
            this.ckUseRespondentFilters.Checked = this.Project.UseRespondentFilter;
            this.viewRespondentFilters.Enabled = this.ckUseRespondentFilters.Checked;

            this.viewRespondentFilters.Initialize(this.Project.DemographicData, this.Project.RespondentFilterInfo);
            this.viewRespondentWeights.Initialize(this.Project.DemographicData, this.Project.RespondentWeightInfo);
            this.viewTaskFilters.Initialize(this.Project.TaskListInfo);
        }

        public void RestoreDefaults()
        {
            // If the box was checked, this raises CheckedChanged, which also clears
            // Project.UseRespondentFilter and disables the filter view.
            this.ckUseRespondentFilters.Checked = false;
            this.viewRespondentWeights.SelectedIndex = 0;
            // Marks every task as included in the project, then redraws the list from that state.
            for (var i = 0; i < this.Project.TaskListInfo.GetTaskCount(); ++i)
            {
                this.Project.TaskListInfo.SetIncludeTask(i, true);
            }
            this.viewTaskFilters.RefreshList();
        }

        /// <summary>
        /// Reloads the task list, e.g. after the data file was read again.
        /// </summary>
        public void RefreshTasks() => this.viewTaskFilters.RefreshList();

        private void ckUseRespondentFilters_CheckedChanged(object sender, EventArgs e)
        {
            this.Project.UseRespondentFilter = this.ckUseRespondentFilters.Checked;
            this.viewRespondentFilters.Enabled = this.ckUseRespondentFilters.Checked;
        }

        private void groupRespFilters_SizeChanged(object sender, EventArgs e)
        {
            if (this.DesignMode) return;
            // Example: group 600 wide, panel 400, visible 17-pixel scroll bar gives (600 - 383) /
            // 2 = 108; a group narrower than the panel clamps to 0.
            this.panelRespFilters.Left = Math.Max((this.groupRespFilters.Width - (this.panelRespFilters.Width - this.ScrollBarWidth)) / 2, 0);
        }

        private void groupRespFilters_HeightChanged(object sender, int iNumPixels)
        {
            // The 5-pixel gap matches the designer layout (groups at 0, 305 and 610, each 300
            // tall).
            this.groupRespWeights.Top = this.groupRespFilters.Bottom + 5;
            this.groupTaskFilter.Top = this.groupRespWeights.Bottom + 5;

            this.Height = this.groupTaskFilter.Bottom;
        }

        private void groupRespWeights_SizeChanged(object sender, EventArgs e)
        {
            if (this.DesignMode) return;
            this.viewRespondentWeights.Left = Math.Max((this.groupRespWeights.Width - (this.viewRespondentWeights.Width - this.ScrollBarWidth)) / 2, 0);
        }

        private void groupRespWeights_HeightChanged(object sender, int iNumPixels)
        {
            this.groupTaskFilter.Top = this.groupRespWeights.Bottom + 5;
            this.Height = this.groupTaskFilter.Bottom;
        }

        private void groupTaskFilter_SizeChanged(object sender, EventArgs e)
        {
            if (this.DesignMode) return;
            this.viewTaskFilters.Left = Math.Max((this.groupTaskFilter.Width - (this.viewTaskFilters.Width - this.ScrollBarWidth)) / 2, 0);
        }

        /// <summary>
        /// Task filters are the last group, so only the control's own height follows.
        /// </summary>
        private void groupTaskFilter_HeightChanged(object sender, int iNumPixels) => this.Height = this.groupTaskFilter.Bottom;
    }
}
