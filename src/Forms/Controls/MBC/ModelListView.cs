/*
 * Lists the dependent variables of an IVariableInfo source that still have at least one category
 * switched on, and reports the chosen variable's index, not its list position, through
 * SelectionChanged. Initialize subscribes to the source's type, label and offstate change events.
 * Each of those events runs VariableChanged, which rebuilds the list through Initialize without
 * auto-selecting and then reselects the earlier variable by its index. A list box selection change
 * raises SelectionChanged with the variable index, or -1 when nothing is selected, and an empty
 * list also raises -1. Import button clicks go straight to ImportModelsClicked subscribers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BRASATEC.Data.MBC;
using BRASATEC.Forms;

namespace BRASATEC.Forms.Controls.MBC {
    /// <summary>
    /// iVar is an index into IVariableInfo, or -1 when no variable is selected.
    /// </summary>
    public delegate void ModelListViewSelectionHandler( int iVar );


    public partial class ModelListView : System.Windows.Forms.UserControl {
        private IVariableInfo VariableInfo { get; set; }

        public event ModelListViewSelectionHandler SelectionChanged;

        /// <summary>
        /// Handlers attach directly to the toolbar button's Click, so the sender they receive is
        /// the button, not this control.
        /// </summary>
        public event EventHandler ImportModelsClicked {
            add {
                this.tsbtImportModels.Click += value;
            }
            remove {
                this.tsbtImportModels.Click -= value;
            }
        }


        public ModelListView() {
            InitializeComponent();
        }


        /// <summary>
        /// varinfo must not be null, because its events are subscribed right away. Calling again,
        /// even with the same source, first detaches the handlers from the old source, so they
        /// never stack.
        /// </summary>
        public void Initialize( IVariableInfo varinfo, bool bSelectFirst = true ) {
            if ( VariableInfo != null ) {
                VariableInfo.VariableTypeChanged -= new VariableTypeChangedHandler( VariableTypeChanged );
                VariableInfo.VariableLabelChanged -= new EventHandler( VariableChanged );
                VariableInfo.VariableOffstateChanged -= new VariableOffstateChangedHandler( VariableInfo_VariableOffstateChanged );
            }
            VariableInfo = varinfo;
            VariableInfo.VariableTypeChanged += new VariableTypeChangedHandler( VariableTypeChanged );
            VariableInfo.VariableLabelChanged += new EventHandler( VariableChanged );
            VariableInfo.VariableOffstateChanged += new VariableOffstateChangedHandler( VariableInfo_VariableOffstateChanged );

            // get dependent variables that are not entirely "off"
            List<IndexedListBoxItem> items = new List<IndexedListBoxItem>();
            // Only dependent variables with at least one category not switched off are listed.
            // Each item keeps its variable index, because list positions skip the excluded
            // variables.
            for ( Int32 iVar = 0; iVar < VariableInfo.VariableCount; iVar++ ) {
                if ( VariableInfo.GetVariableType( iVar ) == VariableType.Dependent ) {
                    Int32 iCats = 0;
                    // Example: a dependent variable with categories A, B and C, where A and C are
                    // off, ends with iCats = 1 and is listed.
                    for ( Int32 iCat = 0; iCat < VariableInfo.GetVariableCategoryCount( iVar ); iCat++ ) {
                        if ( !VariableInfo.GetVariableCategoryOffstate( iVar, iCat ) ) iCats++;
                    }
                    if ( iCats > 0 ) {
                        items.Add( new IndexedListBoxItem() { Label = VariableInfo.GetVariableLabel( iVar ), Index = iVar } );
                    }
                }
            }
            lbDependentVariables.Items.Clear();
            lbDependentVariables.Items.AddRange( items.ToArray() );
            // Setting SelectedIndex raises SelectedIndexChanged, which passes the first item's
            // variable index to SelectionChanged; with bSelectFirst false the list is left with no
            // selection here.
            if ( bSelectFirst && ( items.Count > 0 ) ) {
                lbDependentVariables.SelectedIndex = 0;
            }
            
            // fire off event if there are *NO* options to pick
            if ( items.Count == 0 ) {
                // Any exception from a subscriber is shown in a message box instead of
                // propagating, using the inner exception's message when there is one.
                try {
                    if ( SelectionChanged != null ) {
                        // this catches the reset of all dependent variable models situation
                        // see if we can clear out the data grid on the right side
                        this.Invoke( SelectionChanged, -1 );
                    }
                }
                catch ( Exception ex ) {
                    MessageBox.Show( ( ex.InnerException ?? ex ).Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk );
                }
            }
        }


        /// <summary>
        /// A type change can add a variable to the dependent list or remove it, so the whole list
        /// is rebuilt.
        /// </summary>
        private void VariableTypeChanged( int iVariable, VariableType enumType ) {
            VariableChanged( this, EventArgs.Empty );
        }


        /// <summary>
        /// Switching a category off can drop a variable once its last active category goes off, and
        /// switching it on can bring the variable back.
        /// </summary>
        void VariableInfo_VariableOffstateChanged( int iVariable, int iCategory, bool bOffstate ) {
            VariableChanged( this, EventArgs.Empty );
        }


        /// <summary>
        /// The selected variable index is read before Initialize clears the items, then matched
        /// against the rebuilt list. Example: position 2 holds variable 7; if variable 3 drops out,
        /// variable 7 moves to position 1 and is reselected there. If variable 7 itself is gone,
        /// nothing is selected.
        /// </summary>
        private void VariableChanged( Object sender, EventArgs e ) {
            Int32 iVar = -1;
            if ( lbDependentVariables.SelectedIndex > -1 )
                iVar = ( ( IndexedListBoxItem )lbDependentVariables.SelectedItem ).Index;
            Initialize( VariableInfo, false );
// ReSharper disable LoopCanBeConvertedToQuery
            for ( Int32 i = 0; i < lbDependentVariables.Items.Count; i++ ) {
                if ( ( ( IndexedListBoxItem )lbDependentVariables.Items[ i ] ).Index == iVar ) lbDependentVariables.SelectedIndex = i;
            }
// ReSharper restore LoopCanBeConvertedToQuery
        }


        /// <summary>
        /// A list position is turned into the stored variable index; -1 for no selection passes
        /// through unchanged.
        /// </summary>
        private void lbDependentVariables_SelectedIndexChanged( object sender, EventArgs e ) {
            Int32 iVar = lbDependentVariables.SelectedIndex;
            if ( iVar != -1 ) iVar = ( ( IndexedListBoxItem )lbDependentVariables.SelectedItem ).Index;
            try {
                if ( SelectionChanged != null ) {
                    this.Invoke( SelectionChanged, iVar ); 
                }
            }
            catch ( Exception ex ) {
                MessageBox.Show( ( ex.InnerException ?? ex ).Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk );
            }
        }
    }

 }
