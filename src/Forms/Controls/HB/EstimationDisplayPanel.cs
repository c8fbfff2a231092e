using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace BRASATEC.Forms.Controls.HB
{
    /// <summary>
    /// A scrollable flow of tiles, one per label passed to Initialize. Each tile shows a label, a
    /// coloured bar and a formatted value. Values are always replaced as a whole array.
    /// </summary>
    public class EstimationDisplayPanel : FlowLayoutPanel
    {
        /// <summary>
        /// Determines the culture (affects number formatting).
        /// </summary>
        public CultureInfo Culture
        {
            get
            {
                return culture;
            }

            set
            {
                culture = value;
                // The format is rebuilt from the culture name without user overrides. A fresh
                // NumberFormatInfo starts at the culture's default digit count, so the precision
                // must be applied again.
                nfi = new CultureInfo(culture.Name, false).NumberFormat;
                nfi.NumberDecimalDigits = precision;
            }
        }

        /// <summary>
        /// Specifies the number of decimal places to display
        /// </summary>
        public int Precision
        {
            get
            {
                return precision;
            }

            set
            {
                precision = value;
                // Same rebuild as the Culture setter. The new digit count shows only on the next
                // Values assignment.
                nfi = new CultureInfo(culture.Name, false).NumberFormat;
                nfi.NumberDecimalDigits = precision;
            }
        }

        /// <summary>
        /// Gets the number of variables within the control
        /// </summary>
        public int NumVariables
        {
            get
            {
                return Controls.Count;
            }
        }

        /// <summary>
        /// Specifies the values to display
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public double[] Values
        {
            set
            {
                // Call Initialize first. The array must hold exactly one value per tile, in tile
                // order.
                if (value.Length != Controls.Count)
                {
                    throw new Exception("The number of values does not match the number of cells.");
                }

                // "F" takes its digit count from nfi. With Precision 2, 3.14159 shows as "3.14",
                // or as "3,14" under a culture with a decimal comma.
                for (int i = 0; i < value.Length; i++)
                {
                    ((Cell)Controls[i]).Value = value[i].ToString("F", nfi);
                }

                // Cell.Value is a plain property that does not invalidate the tile. Without this
                // repaint the tiles keep their old text.
                Refresh();
            }
        }

        /// <summary>
        /// Specifies the colors of the small bar at the bottom of each cell
        /// defaults to windows standard "Control" color if not specified.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public Color[] GraphColors
        {
            get;
            set;
        }

        private CultureInfo culture = CultureInfo.CurrentCulture;
        private int precision = 2;
        private NumberFormatInfo nfi;

        public EstimationDisplayPanel()
        {
            // setup control
            BackColor = SystemColors.AppWorkspace;
            BorderStyle = BorderStyle.FixedSingle;
            AutoScroll = true;

            // setup number formatting
            nfi = new CultureInfo(culture.Name, false).NumberFormat;
            nfi.NumberDecimalDigits = precision;

            // don't flicker
            DoubleBuffered = true;
        }

        /// <summary>
        /// Specifies the labels to display
        /// </summary>
        /// <param name="labels"></param>
        public void Initialize(IEnumerable<string> labels)
        {
            // Rebuilds every tile. All values start as zero in the current format, e.g. "0.00" at
            // precision 2.
            var oldCells = Controls.Cast<Control>().ToArray();
            Controls.Clear();
            foreach (var oldCell in oldCells)
                oldCell.Dispose();

            // defaultify the values to 0
            string nullstr = 0.0d.ToString("F", nfi);
            // Colours repeat when there are fewer colours than labels: with 3 colours, the fourth
            // label takes the first colour. An empty array throws DivideByZeroException.
            if (GraphColors == null)
            {
                foreach (var label in labels)
                {
                    Controls.Add(new Cell() { Label = label, Value = nullstr});
                }
            }
            else
            {
                var l = labels.ToArray();
                for (int i = 0; i < l.Length; i++)
                {
                    Controls.Add(new Cell() { Label = l[i], Value = nullstr, Color = GraphColors[i % GraphColors.Length] });
                }
            }

            // All tiles get the tallest preferred height so that tiles in a flow row line up.
            // Heights are measured at each tile's current width of 100.
            int height = 0;
            foreach (var child in Controls)
                height = Math.Max(height, ((Control)child).GetPreferredSize(((Control)child).Size).Height);

            foreach (var child in Controls)
                ((Control)child).Height = height;
        }

        /// <summary>
        /// Class that encapsulates a label-value combination with a colored bar alongside.
        /// </summary>
        private class Cell : Control
        {
            /// <summary>
            /// The label to display
            /// </summary>
            public string Label { get; set; }

            /// <summary>
            /// The value to display
            /// </summary>
            public string Value { get; set; }

            /// <summary>
            /// The color to display in the graph area
            /// </summary>
            public Color Color { get; set; }

            /// <summary>
            /// Height of the value strip at the bottom of the tile. The 3-pixel bar sits directly
            /// above it, and the label fills the rest.
            /// </summary>
            private int DefaultHeight = 22;

            public Cell()
            {
                Size = new Size(100, 50);
                Margin = new Padding(0, 0, 0, 0);
                this.DoubleBuffered = true;
                Color = SystemColors.Control;
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                Graphics g = e.Graphics;

                g.CompositingQuality = CompositingQuality.HighSpeed;

                // draw background
                g.FillRectangle(SystemBrushes.Control, ClientRectangle);
                g.FillRectangle(SystemBrushes.Window, 0, ClientRectangle.Height - DefaultHeight, ClientRectangle.Width, DefaultHeight);

                // draw border lines
                g.DrawRectangle(SystemPens.WindowFrame, 0, 0, ClientRectangle.Width - 1, ClientRectangle.Height - 1);
                g.DrawLine(SystemPens.WindowFrame, 0, ClientRectangle.Height - DefaultHeight, ClientRectangle.Width - 1, ClientRectangle.Height - DefaultHeight);

                // draw graph bar
                g.FillRectangle(new SolidBrush(Color), 1, ClientRectangle.Height - DefaultHeight - 3, ClientRectangle.Width - 2, 3);

                // determine size of area devoted to drawing label text
                StringFormat stringFormat = new StringFormat();
                stringFormat.Alignment = StringAlignment.Center;
                stringFormat.LineAlignment = StringAlignment.Center;
                stringFormat.Trimming = StringTrimming.EllipsisCharacter;
                RectangleF labelArea = new RectangleF(0, 0, ClientRectangle.Width - 1, ClientRectangle.Height - DefaultHeight);

                // draw label
                g.DrawString(Label, Font, SystemBrushes.WindowText, labelArea, stringFormat);

                // determine size of area devoted to drawing value
                RectangleF valueArea = new RectangleF(0, ClientRectangle.Height - DefaultHeight, ClientRectangle.Width - 1, DefaultHeight);

                // draw value
                g.DrawString(Value, Font, SystemBrushes.WindowText, valueArea, stringFormat);

                g.CompositingQuality = CompositingQuality.Default;

                base.OnPaint(e);
            }

            public override Size GetPreferredSize(Size sizeProposed)
            {
                using (var g = CreateGraphics())
                {
                    // determine preferred height for the label depending on width available
                    var size = g.MeasureString(Label, Font, sizeProposed);
                    // Label height is padded by 10% and is never less than the value strip.
                    double height = Math.Max(size.Height * 1.1f, DefaultHeight); // 10% padding for extra space

                    // add height for graph & value
                    int preferredHeight = Math.Min(Convert.ToInt32(Math.Ceiling(30 + height)), 100);

                    return new Size(sizeProposed.Width, preferredHeight);
                }
            }
        }
    }
}
