/*
 * Lists every specific culture in a sorted drop-down. Whenever the selection changes, it shows a
 * sample data line written with that culture's list separator and number format, so users can
 * match a CSV file to a locale.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace BRASATEC.Forms.Controls
{
    public partial class CSVCulturePicker : UserControl
    {
        public System.Globalization.CultureInfo CurrentCulture {
            get {
                return (System.Globalization.CultureInfo)cbCultures.SelectedItem;
            }
            set {
                cbCultures.SelectedItem = value;
            }
        }

        public CSVCulturePicker()
        {
            InitializeComponent();
            cbCultures.Items.AddRange(System.Globalization.CultureInfo.GetCultures(System.Globalization.CultureTypes.SpecificCultures));
        }

        private void cbCultures_SelectedIndexChanged(object sender, EventArgs e) {
            if (cbCultures.SelectedIndex != -1) {
                lblHelp.Text = ExpectedCSVFormat((System.Globalization.CultureInfo)cbCultures.SelectedItem);
            }
        }

        /// <summary>
        /// For en-US the sample line after the heading is "1, 1.123, 2.234, 3.345, ...". A culture
        /// with ";" as separator and a decimal comma gives "1; 1,123; 2,234; 3,345; ...".
        /// </summary>
        string ExpectedCSVFormat(System.Globalization.CultureInfo culture) {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("For this locale, data are written in the following form:");

            double[] adTest = new double[] { 1.123, 2.234, 3.345 };
            sb.AppendFormat(culture, "{0}", 1);
            foreach (double d in adTest) {
                sb.AppendFormat(culture, "{0} {1}", culture.TextInfo.ListSeparator, d);
            }
            sb.AppendFormat("{0} ...", culture.TextInfo.ListSeparator);
            return sb.ToString();
        }
    }
}
