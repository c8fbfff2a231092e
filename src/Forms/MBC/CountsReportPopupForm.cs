using System.Windows.Forms;
using BRASATEC.Forms.Controls.Analysis;

namespace BRASATEC.Forms.MBC
{
	/// <summary>
	/// A window used to display MBC counts results
	/// </summary>
	public partial class CountsReportPopupForm : Form
	{
		/// <summary>
		/// Creates a new <see cref="CountsReportPopupForm"/>
		/// </summary>
		public CountsReportPopupForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Initializes the form with the given grid
		/// </summary>
		/// <param name="grid">The grid to initialize this form with</param>
		public void Initialize(ReportGrid grid) 
		{
			// The popup has no reference back to the source grid after this call.
			gridReport.DuplicateData(grid);
		}
	}
}
