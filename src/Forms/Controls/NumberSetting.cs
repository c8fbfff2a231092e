using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using BRASATEC.Data;

namespace BRASATEC.Forms.Controls {
	/// <summary>
	/// Control containing a text box for numerical input with an adjoining text label
	/// with error checking for minimum/maximum values.
	/// </summary>
	[DefaultEvent("ValueChanged")]
	public partial class NumberSetting : UserControl {
#region Attributes
		double dDefault;
		double dMin;
		double dMax;
		string strOutOfRangeText = "This value must be between {0} and {1}.";
		bool bAllowDecimal;
		bool bAllowNegative;
		Color crText = SystemColors.ControlText;
		Color crError = Color.Red;
		NumberFieldAlignment enumAlign = NumberFieldAlignment.Right;
#endregion

#region MouseClick Reroute
		/// <summary>
		/// Passes click events from the number setting control's number field and
		/// label to the number setting control itself.
		/// </summary>
		public new event MouseEventHandler MouseClick {
			add {
				base.MouseClick+=value;
				txtValue.MouseClick+=value;
				lblDescription.MouseClick+=value;
			}
			remove {
				base.MouseClick-=value;
				txtValue.MouseClick-=value;
				lblDescription.MouseClick-=value;
			}
		}
#endregion

#region ValueChanged
		/// <summary>
		/// Event is raised when the Value changes.
		/// </summary>
		public event EventHandler ValueChanged {
			// Subscribers are attached straight to the text box, so the event fires on every edit,
			// including text that does not parse.
			add { this.txtValue.TextChanged+=value; }
			remove { this.txtValue.TextChanged-=value; }
		}
#endregion

#region Value Property
		/// <summary>
		/// Current value in the text box. Trailing zeros and the decimal separator are removed, if present.
		/// </summary>
		public double Value {
			get {
				// Empty text reads as zero, but IsValid still reports it as invalid because it
				// does not parse.
				if (txtValue.Text.Length==0) {
					return 0;
				}
				return SafeConvert.ToDouble(txtValue.Text, 0);
			}
			set {
				// "F10" keeps at most ten decimal places. Trimming zeros and then the separator
				// turns 2.5 into "2.5" and 3 into "3" instead of "3."; only the first character of
				// the separator is trimmed.
				this.txtValue.Text = value.ToString("F10").TrimEnd('0').TrimEnd(Locale.NumberFormat.NumberDecimalSeparator[0]);
				// Called directly so colour and tooltip are refreshed even when the new text
				// equals the old and TextChanged does not fire.
				this.txtValue_TextChanged(this,EventArgs.Empty);
			}
		}
#endregion
#region Default Property
		/// <summary>
		/// Sets the default value of the control.
		/// </summary>
		public double Default {
			get { return this.dDefault; }
			set {
				this.dDefault = value;
				// Min, Max and Default rerun validation at once, so the error colour follows each
				// change of bounds.
				this.txtValue_TextChanged(this,EventArgs.Empty);
			}
		}
#endregion
#region Min Property
		/// <summary>
		/// Sets the minimum value of the control.
		/// </summary>
		public double Min {
			get { return this.dMin; }
			set {
				this.dMin = value;
				this.txtValue_TextChanged(this,EventArgs.Empty);
			}
		}
#endregion
#region Max Property
		/// <summary>
		/// Sets the maximum value of the control.
		/// </summary>
		public double Max {
			get { return this.dMax; }
			set {
				this.dMax = value;
				this.txtValue_TextChanged(this,EventArgs.Empty);
			}
		}
#endregion
#region AllowDecimal Property
		/// <summary>
		/// Defines if the number field allows decimal numbers or just integers.
		/// </summary>
		public bool AllowDecimal {
			get { return this.bAllowDecimal; }
			set { this.bAllowDecimal = value; }
		}
#endregion
#region AllowNegative Property
		/// <summary>
		/// Defines if the number field allows for negative numbers or just positive.
		/// </summary>
		public bool AllowNegative {
			get { return this.bAllowNegative; }
			set { this.bAllowNegative = value; }
		}
#endregion
#region OutOfRangeText Property
		/// <summary>
		/// Defines the tool tip to be displayed when the number is out of range.
		/// </summary>
		public string OutOfRangeText {
			get { return this.strOutOfRangeText; }
			set { this.strOutOfRangeText = value; }
		}
#endregion
#region TextColor Property
		/// <summary>
		/// Defines the color of the text in the text box when the number is valid.
		/// </summary>
		public Color TextColor {
			get { return this.crText; }
			set { this.crText = value; }
		}
#endregion
#region ErrorColor Property
		/// <summary>
		/// Defines the color of the text in the text box when the number is out of range.
		/// </summary>
		public Color ErrorColor {
			get { return this.crError; }
			set { this.crError = value; }
		}
#endregion

#region Text Property Override
		/// <summary>
		/// The description displayed in the adjoining text label.
		/// </summary>
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		Browsable(true),
		Bindable(true),
		EditorBrowsable(EditorBrowsableState.Always)
		]
		public override String Text {
			get { return this.lblDescription.Text; }
			set { this.lblDescription.Text = value; }
		}
#endregion
#region NumberFieldWidth Property
		/// <summary>
		/// Width of the number field in pixels.
		/// </summary>
		public int NumberFieldWidth {
			get { return this.txtValue.Width; }
			set {
				this.txtValue.Width = value;
				if (this.enumAlign==NumberFieldAlignment.Left) {
					this.txtValue.Left = 0;
					this.lblDescription.Left = this.txtValue.Width + this.txtValue.Margin.Right + this.lblDescription.Margin.Left;
					this.lblDescription.Width = this.Width - this.lblDescription.Left;
				} else {
					this.txtValue.Left = this.Width - this.txtValue.Width;
					this.lblDescription.Width = this.Width - this.txtValue.Width - this.lblDescription.Margin.Right - this.txtValue.Margin.Left;
				}
			}
		}
#endregion
#region NumberFieldAlignment Property
		/// <summary>
		/// How the number field is aligned in relation to the description.
		/// </summary>
		public NumberFieldAlignment NumberFieldAlign {
			get { return this.enumAlign; }
			set {
				this.enumAlign = value;
				if (this.enumAlign==NumberFieldAlignment.Left) {
					this.txtValue.Anchor = AnchorStyles.Top|AnchorStyles.Left;
					this.txtValue.Left = 0;
					this.lblDescription.Left = this.txtValue.Width + this.txtValue.Margin.Right + this.lblDescription.Margin.Left;
				} else {
					this.txtValue.Anchor = AnchorStyles.Top|AnchorStyles.Right;
					this.txtValue.Left = this.Width - this.txtValue.Width;
					this.lblDescription.Left = 0;
				}
			}
		}
#endregion
#region TextAlign Property
		public ContentAlignment TextAlign {
			get { return this.lblDescription.TextAlign; }
			set { this.lblDescription.TextAlign = value; }
		}
#endregion
#region Enabled Property
		/// <summary>
		/// Only the text box is enabled or disabled; the label and the control itself keep their
		/// own state.
		/// </summary>
		public bool Enabled {
			get { return txtValue.Enabled; }
			set { txtValue.Enabled = value; }
		}
#endregion
#region Locale
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public CultureInfo Locale { get; set; }
#endregion
		
		public NumberSetting() {
			InitializeComponent();
			this.Locale = CultureInfo.CurrentCulture;
		}

		/// <summary>
		/// The height requested is replaced by the text box height, so the control can only be
		/// resized horizontally.
		/// </summary>
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified) {
			base.SetBoundsCore(x,y,width,txtValue.Height,specified);
		}
		void NumberSetting_Load(object sender, EventArgs e) {
			if (this.IsValid()) {
				this.txtValue.ForeColor = this.TextColor;
				toolTip.SetToolTip(this.txtValue,string.Empty);
			} else {
				this.txtValue.ForeColor = this.ErrorColor;
				toolTip.SetToolTip(this.txtValue,String.Format(this.OutOfRangeText,this.Min,this.Max));
			}
		}
		void txtValue_TextChanged(object sender, EventArgs e) {
			try {
				if (this.IsValid()) {
					this.txtValue.ForeColor = this.TextColor;
					toolTip.SetToolTip(this.txtValue,string.Empty);
				} else {
					this.txtValue.ForeColor = this.ErrorColor;
					toolTip.SetToolTip(this.txtValue,String.Format(this.OutOfRangeText,this.Min,this.Max));
				}
			} catch {
				this.txtValue.ForeColor = this.TextColor;
			}
		}
		/// <summary>
		/// Keeps control keys and digits and allows at most one decimal separator. A minus sign is
		/// allowed only with the caret at position 0 and none already present. These checks use the
		/// current culture, not Locale, and pasted text is not filtered.
		/// </summary>
		void txtValue_KeyPress(object sender, KeyPressEventArgs e) {
			if (char.IsControl(e.KeyChar) || char.IsDigit(e.KeyChar)) {
				e.Handled = false;
			} else if(this.AllowDecimal && System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator.IndexOf(e.KeyChar)>=0 && this.txtValue.Text.IndexOf(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator)==-1) {
				e.Handled = false;
			} else if(this.AllowNegative && System.Globalization.NumberFormatInfo.CurrentInfo.NegativeSign.IndexOf(e.KeyChar)>=0 && this.txtValue.SelectionStart==0 && this.txtValue.Text.IndexOf(System.Globalization.NumberFormatInfo.CurrentInfo.NegativeSign)==-1) {
				e.Handled = false;
			} else {
				e.Handled = true;
			}
		}
		
		public bool IsValid() {
			double d = 0.0;
			// Parsing uses the current culture and counts empty or unparsable text as out of
			// range. Both bounds are inclusive, so with Min = Max = 0 only zero passes.
			if (!double.TryParse(this.txtValue.Text,out d)) {
				return false;
			}
			return d>=this.Min && d<=this.Max;
		}
		
		public enum NumberFieldAlignment {
			Left,
			Right
		}
	} //class
} //namespace
