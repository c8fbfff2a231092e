using System; 

namespace BRASATEC.Analysis
{
    /// <summary>
    ///  Provides a set of flags for configuring a Utility's Report Cell,
    ///  used for specifying hints to the report interface
    /// </summary>
    [Flags]
    public enum ReportGridCellStyles
    {
        /// <summary>
        /// Indicates "default" settings; no cell hints are indicated
        /// </summary>
        None = 0,

        /// <summary>
        /// Indicates that the remaining cells on this row are merged with this one
        /// </summary>
        [System.ComponentModel.Description( "Indicates that the remaining cells on this row are merged with this one" )]
        RowCellsMerged = 1,

        /// <summary>
        /// Indicates that the cell should autofit its width (affects the entire column)
        /// </summary>
        [System.ComponentModel.Description( "Indicates that the cell should autofit its width (affects the entire column)" )]
        AutoWidth = 2,

        /// <summary>
        /// Indicates that the cell should autofit its height (affects the entire row)
        /// </summary>
        [System.ComponentModel.Description( "Indicates that the cell should autofit its height (affects the entire row)" )]
        AutoHeight = 4,

        /// <summary>
        /// Indicates that the cell should have a border on the left side
        /// </summary>
        [System.ComponentModel.Description( "Indicates that the cell should have a border on the left side" )]
        LeftBorder = 8,

        /// <summary>
        /// Indicates that the cell should have a border on the right side (e.g. row header)
        /// </summary>
        [System.ComponentModel.Description( "Indicates that the cell should have a border on the right side (e.g. row header)" )]
        RightBorder = 16,

        /// <summary>
        /// Indicates that the cell should have a border on the top
        /// </summary>
        [System.ComponentModel.Description( "Indicates that the cell should have a border on the top" )]
        TopBorder = 32,

        /// <summary>
        /// Indicates that the cell should have a border on the bottom (e.g. column header)
        /// </summary>
        [System.ComponentModel.Description( "Indicates that the cell should have a border on the bottom (e.g. column header)" )]
        BottomBorder = 64
    }
}
