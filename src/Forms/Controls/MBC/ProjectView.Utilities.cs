using System.Text.RegularExpressions;
using System.Windows.Forms;
using BRASATEC.Data;
using BRASATEC.MBC.Models;
using BRASATEC.MBC.Utilities;

namespace BRASATEC.Forms.Controls.MBC
{
    public partial class ProjectView
    {
        /// <summary>
        /// The selected run's settings as plain text, below the view's own HTML page (a browser
        /// with no page engine, as under Mono, shows that page blank).
        /// </summary>
        private TextBox txtRunSettings;

        /// <summary>
        /// The view's run list, which the settings follow.
        /// </summary>
        private ListView lvUtilityRuns;

        private void CreateUtilityViews()
        {
            this.viewUtilities = new UtilityManagerView() { Dock = DockStyle.Fill };
            this.txtRunSettings = new TextBox() { Dock = DockStyle.Bottom, Height = 220, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false };
            this.viewUtilities.ViewSettings += this.viewUtilities_ViewSettings;
            this.lvUtilityRuns = (ListView)this.viewUtilities.Controls.Find("lvRuns", true)[0];
            this.lvUtilityRuns.SelectedIndexChanged += delegate { if (this.lvUtilityRuns.SelectedItems.Count != 1) this.txtRunSettings.Clear(); };
            ((ToolStrip)this.viewUtilities.Controls.Find("toolbar", true)[0]).Items["tsbtRefresh"].Click += delegate { this.ShowRunSettings(); };
            this.AddTab("Utility Runs", this.txtRunSettings, this.viewUtilities);
        }

        /// <summary>
        /// The settings page of a utility run: the model it was estimated with, as HTML.
        /// </summary>
        private string viewUtilities_ViewSettings(string strArchive)
        {
            IUtilityManager utilities = this.oProject.UtilityManager;
            string strSettings = utilities.GetArchiveSettings(strArchive);
            UtilityArchiveInfo info = utilities.GetArchiveInfo(strArchive);
            string strHtml = (strSettings == null || info == null)
                ? "<html><body><p style='font-family:arial'>The settings of this run could not be read.</p></body></html>"
                : XmlSerializer<Model>.ReadFromString(strSettings).HtmlReport(true, info.Project, strArchive, info.Generator, info.Created, this.oProject.VariableInfo);

            this.txtRunSettings.Text = HtmlToText(strHtml);
            return strHtml;
        }

        /// <summary>
        /// Shows the settings of the run selected once the list is reloaded or a deletion, rename or
        /// new run has reached it (posted, so an edited label is in place), or none.
        /// </summary>
        private void ShowRunSettings()
        {
            if (this.lvUtilityRuns.SelectedItems.Count == 1)
            {
                this.viewUtilities_ViewSettings(this.lvUtilityRuns.SelectedItems[0].Text);
            }
            else
            {
                this.txtRunSettings.Clear();
            }
        }

        /// <summary>
        /// Headings, paragraphs, line breaks and table rows become lines, table cells are separated
        /// by tabs, and the style block and other tags are dropped.
        /// </summary>
        private static string HtmlToText(string strHtml)
        {
            string s = Regex.Replace(strHtml, @"<head>.*?</head>|\r|\n", string.Empty, RegexOptions.Singleline | RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @"<br>|</h1>|</p>|</tr>|</table>", "\r\n", RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @"</td>|</th>", "\t", RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @"<h1>", "\r\n", RegexOptions.IgnoreCase);
            return System.Net.WebUtility.HtmlDecode(Regex.Replace(s, @"<[^>]*>", string.Empty)).Trim();
        }
    }
}
