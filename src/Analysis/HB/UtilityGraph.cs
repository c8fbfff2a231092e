/*
 * Collects utility values per iteration and draws them as a dot chart on a bitmap. AddIteration
 * converts each array to floats, widens the running Y range and appends a record to an
 * IterationList, which keeps fixed-size records in a memory-mapped file sized from TotalIterations
 * on the first call. CreateGraph lays out the title, axis and plot rectangles and stores the plot
 * area and X scale in fields. It then draws the grey shading up to ConvergencePoint, the labels,
 * the axes, and one dot per utility per iteration, placed through ConvertXValue and ConvertYValue.
 * TotalIterations must be set before the first AddIteration, and Dispose releases the mapped file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace BRASATEC.Analysis.HB
{
    public class UtilityGraph : IDisposable
    {
        /// <summary>
        /// Fixed palette whose order decides which colour each parameter index gets in the chart.
        /// </summary>
        public static readonly System.Drawing.Color[] GraphColors = new System.Drawing.Color[]
            {
	        System.Drawing.Color.FromArgb(0, 0, 0), System.Drawing.Color.FromArgb(0, 0, 255),
	        System.Drawing.Color.FromArgb(0, 255, 0), System.Drawing.Color.FromArgb(0, 255, 255),
	        System.Drawing.Color.FromArgb(255, 0, 0), System.Drawing.Color.FromArgb(255, 0, 255),
	        System.Drawing.Color.FromArgb(255, 192, 0), System.Drawing.Color.FromArgb(0, 0, 128),
	        System.Drawing.Color.FromArgb(0, 128, 0), System.Drawing.Color.FromArgb(0, 128, 128),
	        System.Drawing.Color.FromArgb(128, 0, 0), System.Drawing.Color.FromArgb(128, 0, 128),
	        System.Drawing.Color.FromArgb(128, 128, 0), System.Drawing.Color.FromArgb(128, 128, 128),
	        System.Drawing.Color.FromArgb(0, 191, 255), System.Drawing.Color.FromArgb(127, 255, 0),
	        System.Drawing.Color.FromArgb(176, 224, 230), System.Drawing.Color.FromArgb(240, 128, 128),
	        System.Drawing.Color.FromArgb(255, 105, 180), System.Drawing.Color.FromArgb(255, 140, 0),
	        System.Drawing.Color.FromArgb(72, 61, 139), System.Drawing.Color.FromArgb(154, 205, 50),
	        System.Drawing.Color.FromArgb(176, 196, 222), System.Drawing.Color.FromArgb(255, 99, 71),
	        System.Drawing.Color.FromArgb(255, 215, 0)
            };

        /// <summary>
        /// One solid brush per GraphColors entry, in the same order; CreateGraph picks brush
        /// iParameter % 25, so parameter 25 wraps back to the black of parameter 0.
        /// </summary>
        public static readonly System.Drawing.Brush[] GraphBrushes = new System.Drawing.Brush[]
        {
            new System.Drawing.SolidBrush(GraphColors[0]), new System.Drawing.SolidBrush(GraphColors[1]),
            new System.Drawing.SolidBrush(GraphColors[2]), new System.Drawing.SolidBrush(GraphColors[3]),
            new System.Drawing.SolidBrush(GraphColors[4]), new System.Drawing.SolidBrush(GraphColors[5]),
            new System.Drawing.SolidBrush(GraphColors[6]), new System.Drawing.SolidBrush(GraphColors[7]),
            new System.Drawing.SolidBrush(GraphColors[8]), new System.Drawing.SolidBrush(GraphColors[9]),
            new System.Drawing.SolidBrush(GraphColors[10]), new System.Drawing.SolidBrush(GraphColors[11]),
            new System.Drawing.SolidBrush(GraphColors[12]), new System.Drawing.SolidBrush(GraphColors[13]),
            new System.Drawing.SolidBrush(GraphColors[14]), new System.Drawing.SolidBrush(GraphColors[15]),
            new System.Drawing.SolidBrush(GraphColors[16]), new System.Drawing.SolidBrush(GraphColors[17]),
            new System.Drawing.SolidBrush(GraphColors[18]), new System.Drawing.SolidBrush(GraphColors[19]),
            new System.Drawing.SolidBrush(GraphColors[20]), new System.Drawing.SolidBrush(GraphColors[21]),
            new System.Drawing.SolidBrush(GraphColors[22]), new System.Drawing.SolidBrush(GraphColors[23]),
            new System.Drawing.SolidBrush(GraphColors[24])
        };

        /// <summary>
        /// Created on the first AddIteration; while it is still null, CreateGraph draws no dots.
        /// </summary>
        private IterationList lstIterations;
        /// <summary>
        /// Seeded with the extreme int values so the first AddIteration replaces both; until a
        /// point is added, fMaxY - fMinY is negative and ConvertYValue puts every value at
        /// mid-height.
        /// </summary>
        private float fMaxY = (float)Int32.MinValue;
        private float fMinY = (float)Int32.MaxValue;
        /// <summary>
        /// Utility count per iteration, fixed by the first AddIteration; 0 means nothing has been
        /// added yet.
        /// </summary>
        private int iNumParameters;
        /// <summary>
        /// Plot area set by CreateGraph; ConvertXValue and ConvertYValue read it, so their pixels
        /// only fit the chart after CreateGraph has assigned it.
        /// </summary>
        private System.Drawing.Rectangle rectGraphArea;
        /// <summary>
        /// Pixels per iteration along X; with TotalIterations 0 the float division is not finite,
        /// but ConvertXValue checks for zero before using it.
        /// </summary>
        private float fXRatio;

        /// <summary>
        /// One set of chart points: the iteration number and one utility value per parameter.
        /// </summary>
        [Serializable]
        private class Iteration
        {
            public Iteration() { }
            /// <summary>
            /// Allocates the array that the indexer fills from the mapped file; AddIteration uses
            /// the parameterless constructor and assigns its own array.
            /// </summary>
            public Iteration(int iNumUtilities) 
            {
                Utilities = new float[iNumUtilities]; 
            }
            public int X;
            public float[] Utilities;
        }

        /// <summary>
        /// Append-only store of Iteration records in a memory-mapped file created with CreateNew,
        /// so it has no disk file. Each record is the 4-byte X followed by one 4-byte float per
        /// utility, and lstOffsets keeps each record's start so record idx can be read back.
        /// </summary>
        private class IterationList : IDisposable
        {
            private System.IO.MemoryMappedFiles.MemoryMappedFile mmf;
            private int iNumUtilities;
            private List<long> lstOffsets = new List<long>();
            private int iRecordLength;

            public IterationList(int iNumUtilities, int iNumIterations)
            {
                this.iNumUtilities = iNumUtilities;
                // Record size in bytes: with 3 utilities, 3 * 4 + 4 = 16.
                this.iRecordLength = this.iNumUtilities * 4 + 4;
                // Capacity is one record per expected iteration plus 1 MiB; for example, 16-byte
                // records and 1000 iterations give 16000 + 1048576 bytes. A freshly generated name
                // keeps separate instances from asking CreateNew for the same map.
                this.mmf = System.IO.MemoryMappedFiles.MemoryMappedFile.CreateNew(BRASATEC.Application.UniqueIdentifier.Generate(),
                    this.iRecordLength * iNumIterations + 1024 * 1024, System.IO.MemoryMappedFiles.MemoryMappedFileAccess.ReadWrite);
            }

            ~IterationList()
            {
                this.Dispose();
            }

            public int Count { get { return lstOffsets.Count; } }

            public Iteration this[int idx]
            {
                get
                {
                    // Valid indices run from 0 to Count - 1.
                    if (idx < 0 || idx > lstOffsets.Count - 1) throw new IndexOutOfRangeException();
                    Iteration iter = new Iteration(this.iNumUtilities);
                    // Each access opens a view over just this record and copies it into a new
                    // Iteration, so edits to the returned object do not reach the file.
                    using (System.IO.MemoryMappedFiles.MemoryMappedViewAccessor view = mmf.CreateViewAccessor(lstOffsets[idx], iRecordLength))
                    {
                        iter.X = view.ReadInt32(0);
                        view.ReadArray(4, iter.Utilities, 0, this.iNumUtilities);
                    }
                    return iter;
                }
            }
            public void Add(Iteration iter)
            {
                long lStreamOffset = 0;
                // Records are packed back to back, so 16-byte records start at offsets 0, 16, 32
                // and so on.
                if (lstOffsets.Count > 0) lStreamOffset = lstOffsets.Last() + iRecordLength;
                using (System.IO.MemoryMappedFiles.MemoryMappedViewAccessor view = mmf.CreateViewAccessor(lStreamOffset, iRecordLength))
                {
                    view.Write(0, iter.X);
                    view.WriteArray(4, iter.Utilities, 0, this.iNumUtilities);
                }
                // The offset is recorded only after the write returns, so a write that throws
                // leaves Count unchanged.
                lstOffsets.Add(lStreamOffset);
                return;
            }

            public void Dispose()
            {
                if (this.mmf != null) this.mmf.Dispose();
            }
        }

        public string Title { get; set; }

        public string HorizontalAxis { get; set; }

        public string VerticalAxis { get; set; }

        /// <summary>
        /// Iteration number up to which CreateGraph shades the plot area grey.
        /// </summary>
        public int ConvergencePoint { get; set; }

        /// <summary>
        /// Expected iteration count: it sizes the mapped file on the first AddIteration and scales
        /// the X axis in CreateGraph.
        /// </summary>
        public int TotalIterations { get; set; }


        public void  AddIteration(int iIteration, double[] adUtilities)
        {
 	        // The first call fixes the parameter count and creates the store. An empty first array
 	        // leaves iNumParameters at 0, and Enumerable.Max below throws on it.
 	        if (iNumParameters == 0 || lstIterations == null)
                {
                    iNumParameters = adUtilities.Length;
                    lstIterations = new IterationList(iNumParameters, TotalIterations);
                }
                else if (iNumParameters != adUtilities.Length)
                {
                    throw new Exception("The number of parameters has changed.");
                }

                Iteration iter = new Iteration()
                { 
                    X = iIteration,
                    Utilities = adUtilities.Select(d => Convert.ToSingle(d)).ToArray()
                };

                // The Y range grows over all added points, so CreateGraph scales every dot to the
                // same bounds.
                fMaxY = Math.Max(fMaxY,iter.Utilities.Max());
                fMinY = Math.Min(fMinY, iter.Utilities.Min());

                lstIterations.Add(iter);
        }

        public Bitmap CreateGraph()
        {
            // Default chart size is 400 x 300 pixels.
            return this.CreateGraph(new Size(400, 300));
        }

        public Bitmap CreateGraph(Size size)
        {
            const int borderWidth = 3;
            float fFontSize = 8.5f;
            
            BRASATEC.Application.TraceTimer perfCall = new BRASATEC.Application.TraceTimer("UtilityGraph.CreateGraph");
            
            // Initialize
            int width = size.Width;
            int height = size.Height;
            Rectangle graphRectangle = new Rectangle(
                borderWidth,
                borderWidth,
                width - (borderWidth * 2),
                height - (borderWidth * 2)
                );
            // The plot is inset 25 px on the left for the Y label and 13 px at the top for the
            // title, and its height loses 31 px to the title and the X axis row. At 400 x 300 this
            // gives a graph rectangle of (3, 3, 394, 294) and a plot area of (28, 16, 369, 263).
            rectGraphArea = new Rectangle(
                    graphRectangle.Left + 25,
                    graphRectangle.Top + 13,
                    graphRectangle.Width - 25,
                    graphRectangle.Height - 31
                    );
            // For example, 369 px over 1000 iterations gives 0.369 px per iteration; this must be
            // set before the ConvertXValue calls below.
            fXRatio = (float)rectGraphArea.Width / (float)TotalIterations;

            // Define the regions
            Rectangle rectTitle = new Rectangle(
                graphRectangle.Left,
                graphRectangle.Top,
                graphRectangle.Width,
                16
                );
            Rectangle rectXAxis = new Rectangle(
                rectGraphArea.Left,
                rectGraphArea.Bottom,
                rectGraphArea.Width,
                18
                );
            // The shaded width is the ConvergencePoint share of the plot width: 600 of 1000
            // iterations over 369 px gives 221 px.
            Rectangle rectGloss = new Rectangle(
                rectGraphArea.X,
                rectGraphArea.Y,
                TotalIterations == 0 ? 0 : System.Convert.ToInt32((double)ConvergencePoint / (double)TotalIterations * rectGraphArea.Width),
                rectGraphArea.Height
                );
            Rectangle rectYAxis = new Rectangle(
                graphRectangle.X,
                rectGraphArea.Y,
                rectGraphArea.X - graphRectangle.X,
                rectGraphArea.Height
                );

            // 32 bpp: Mono paints no 24 bpp bitmap whose rows are padded (widths not a multiple of 4).
            Bitmap bitmapGraph = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
            Graphics graphics = System.Drawing.Graphics.FromImage(bitmapGraph);
            graphics.FillRectangle(Brushes.White, 0, 0, width, height);

            // First thing we need is a grey shading for convergence point
            graphics.FillRectangle(new SolidBrush(Color.FromArgb(240, 240, 240)), rectGloss);

            // Now, the captions and labels
            StringFormat format = new StringFormat();

            // Title
            format.LineAlignment = StringAlignment.Center;
            format.Alignment = StringAlignment.Center;
            graphics.DrawString(this.Title, new Font("Arial", fFontSize, FontStyle.Bold), Brushes.Black, rectTitle, format);

            // X Axis
            format.LineAlignment = StringAlignment.Far;
            format.Alignment = StringAlignment.Center;
            graphics.DrawString(this.HorizontalAxis, new Font("Arial", fFontSize), Brushes.Black, rectXAxis, format);

            format.Alignment = StringAlignment.Near;
            graphics.DrawString("0", new Font("Arial", fFontSize), Brushes.Black, rectXAxis, format);
            format.Alignment = StringAlignment.Far;
            graphics.DrawString(TotalIterations.ToString(), new Font("Arial", fFontSize), Brushes.Black, rectXAxis, format);
            // Ten ticks at tenths of the axis width; the tenth sits at the right edge.
            for (int iterTickIter = 1; iterTickIter <= 10; iterTickIter++)
            {
                int iLoc = Convert.ToInt32((double)rectXAxis.Width / 10 * iterTickIter);
                graphics.DrawLine(Pens.Black, rectXAxis.Left + iLoc, rectXAxis.Top, rectXAxis.Left + iLoc, rectXAxis.Top + 4);
            }

            // Y Axis
            SizeF szZero = graphics.MeasureString("0", new Font("Arial", fFontSize));
            // The vertical "0" sits left of the plot by its measured height plus 3 px and is
            // centred on the zero line by half its measured width, because vertical text swaps the
            // two measures.
            graphics.DrawString("0", new Font("Arial", fFontSize), Brushes.Black, rectGraphArea.Left - szZero.Height - 3, this.ConvertYValue(0) - szZero.Width / 2, new StringFormat(StringFormatFlags.DirectionVertical));

            format = new StringFormat(StringFormatFlags.DirectionVertical);
            format.LineAlignment = StringAlignment.Far;
            format.Alignment = StringAlignment.Center;
            // Translating to (rectYAxis.Right + 1, 2 * Top + Height) and rotating 180 degrees maps
            // rectYAxis almost onto itself: at the default size, x 3..28 becomes 26..1 and y
            // 16..279 becomes 279..16. The vertical text therefore reads bottom to top inside the
            // same strip.
            graphics.TranslateTransform(rectYAxis.Left + rectYAxis.Width + 1,
                rectYAxis.Top * 2 + rectYAxis.Height);
            graphics.RotateTransform(180);
            graphics.DrawString(this.VerticalAxis, new Font("Arial", fFontSize), Brushes.Black, rectYAxis, format);
            // Reset so the drawing that follows uses untransformed coordinates.
            graphics.ResetTransform();

            // Tick for 0
            graphics.DrawLine(new Pen(Color.FromArgb(170, 170, 170)), 
                    rectGraphArea.Left, this.ConvertYValue(0), 
                    rectGraphArea.Right, this.ConvertYValue(0)
                    );

            // Now, draw the axis lines
            Pen axisLine = new Pen(Color.Black, 2.0f);
            axisLine.EndCap = System.Drawing.Drawing2D.LineCap.Flat;
            // Both axis lines sit just outside the plot: the Y axis at x = Left - 1, and the X
            // axis at y = Bottom from Left - 2 to Right + 1.
            graphics.DrawLine(axisLine, rectGraphArea.Left - 1, rectGraphArea.Top, rectGraphArea.Left - 1, rectGraphArea.Bottom);
            graphics.DrawLine(axisLine, rectGraphArea.Left - 2, rectGraphArea.Bottom, rectGraphArea.Right + 1, rectGraphArea.Bottom);

            // Now, draw the graph lines

            float fIterationRadius = Math.Max(Math.Min((float)rectGraphArea.Width / (float)TotalIterations, 1.0f), 2.25f);
            float fIterationRadiusHalf = fIterationRadius / 2.0f;
            // The clip covers the plot area minus its bottom row, so dots near the minimum are cut
            // off there instead of spilling below.
            Rectangle rectIterClip = rectGraphArea;
            rectIterClip.Height -= 1;
            graphics.SetClip(rectIterClip);
            if (this.lstIterations != null)
                for (int iIter = 0; iIter < this.lstIterations.Count; iIter++)
                {
                    // Each indexer call reads a fresh copy of the record from the mapped file; iY
                    // holds the X pixel and iY2 the Y pixel.
                    int iY = ConvertXValue(this.lstIterations[iIter].X);
                    for (int iParameter = 0; iParameter < iNumParameters; iParameter++)
                    {
                        int iY2 = ConvertYValue(this.lstIterations[iIter].Utilities[iParameter]);
                        // Subtracting half the diameter centres each dot on its point.
                        graphics.FillEllipse(
                            GraphBrushes[iParameter % GraphBrushes.Length],
                            iY - fIterationRadiusHalf,
                            iY2 - fIterationRadiusHalf,
                            fIterationRadius,
                            fIterationRadius
                            );
                    }
                }

            perfCall.Finish(false);

            return bitmapGraph;
        }

        /// <summary>
        /// Maps an iteration number to a pixel column as Left + round(i * fXRatio). At 1000
        /// iterations, iteration 500 maps to 28 + 184 = 212, because Convert.ToInt32 rounds 184.5
        /// to even. With TotalIterations 0, every value maps to the left edge.
        /// </summary>
        private int ConvertXValue(int i)
        {
            if (TotalIterations == 0)
            {
                return rectGraphArea.Left;
            }
            return rectGraphArea.Left + Convert.ToInt32((int)i * fXRatio);
        }

        /// <summary>
        /// Maps a value linearly so fMinY lands on Bottom and fMaxY on Top. With a range of -2..2
        /// and a 263 px area at Top 16, the ratio is 65.75; value 0 gives 131.5, rounded to 132, so
        /// y = 279 - 132 = 147. A range below float epsilon (one distinct value, or no points
        /// added) puts everything at mid-height.
        /// </summary>
        private int ConvertYValue(float f)
        {
            Single fMaxMinusMin = fMaxY - fMinY;
            
            if (fMaxMinusMin < Single.Epsilon)
            {
                return rectGraphArea.Top + rectGraphArea.Height / 2;
            }
            else
            {
                Single fRatio = rectGraphArea.Height / fMaxMinusMin;
                int iTemp = Convert.ToInt32((f - fMinY) * fRatio);
                return Convert.ToInt32(rectGraphArea.Bottom - iTemp);
            }
        }

        /// <summary>
        /// Releases the memory-mapped file held by the iteration store.
        /// </summary>
        public void Dispose()
        {
            if (this.lstIterations != null) this.lstIterations.Dispose();
        }

        ~UtilityGraph()
        {
            this.Dispose();
        }
    }
}
