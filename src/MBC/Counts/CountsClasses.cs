using System;
using System.Drawing;

namespace BRASATEC.MBC.Counts
{
  /// <summary>
  /// Wrapper around grid report so that it can be easily used for both cardinal direction counts and pair-to-pair
  /// </summary>
  public interface ICountsGridReport
  {
    /// <summary>
    /// Clear report
    /// </summary>
    void Clear();
    /// <summary>
    /// Begin writing new tab
    /// </summary>
    /// <param name="type">Type of report</param>
    /// <param name="strTabTitle">Title of tab</param>
    void BeginWriting(CountsReportType type, string strTabTitle = "");
    /// <summary>
    /// Get what units count
    /// </summary>
    int GetPrecision();
    /// <summary>
    /// Write an object to next cell in row.
    /// </summary>
    /// <param name="obj">Text</param>
    /// <param name="alignment">Alignment</param>
    /// <param name="fstyle">Style</param>
    /// <param name="cstyle">Combination of other flags</param>
    void Write(object obj, StringAlignment alignment = StringAlignment.Near, FontStyle fstyle = FontStyle.Regular, ReportCellStyles cstyle = ReportCellStyles.None);
    /// <summary>
    /// Write a link to next cell in row. Text is the directory path, link is to the ct1 file.
    /// </summary>
    void Write();
    /// <summary>
    /// Advance to next line (e.g. column 1)
    /// </summary>
    void LineFeed(int iNumLines = 1);
    /// <summary>
    /// Advance to next tab. This will overwrite old tabs
    /// </summary>
    /// <param name="strTitle">If specified, set the tab's title</param>
    void AddTab(string strTitle = "");
    /// <summary>
    /// Call once all desired count types have been written
    /// </summary>
    void FinishedWriting();
  }
  /// <summary>
  /// Options to pass e.g. Write
  /// </summary>
  [FlagsAttribute]
  public enum ReportCellStyles
  {
    /// <summary>
    /// None
    /// </summary>
    None = 0,
    /// <summary>
    /// Indicates that the remaining cells on this row are merged with this one
    /// </summary>
    [System.ComponentModel.Description("Indicates that the remaining cells on this row are merged with this one")]
    RowCellsMerged = 1,
    /// <summary>
    /// Indicates that the cell should autofit its width (affects the entire column)
    /// </summary>
    [System.ComponentModel.Description("Indicates that the cell should autofit its width (affects the entire column)")]
    AutoWidth = 2,
    /// <summary>
    /// Indicates that the cell should autofit its height (affects the entire row)
    /// </summary>
    [System.ComponentModel.Description("Indicates that the cell should autofit its height (affects the entire row)")]
    AutoHeight = 4,
    /// <summary>
    /// Indicates that the cell should have a border on the right side (e.g. row header)
    /// </summary>
    [System.ComponentModel.Description("Indicates that the cell should have a border on the right side (e.g. row header)")]
    RightBorder = 8,
    /// <summary>
    /// Indicates that the cell should have a border on the bottom (e.g. column header)
    /// </summary>
    [System.ComponentModel.Description("Indicates that the cell should have a border on the bottom (e.g. column header)")]
    BottomBorder = 16
  };
}
