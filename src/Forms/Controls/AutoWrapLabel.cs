using System;
using System.Drawing;
using System.Windows.Forms;

namespace BRASATEC.Forms.Controls
{
    /// <summary>
    /// A label of fixed width that wraps its text and sets its height to fit it, so callers can
    /// re-stack the controls below it on SizeChanged.
    /// </summary>
    public class AutoWrapLabel : Label
    {
        private bool m_bFitting;

        public AutoWrapLabel()
        {
            AutoSize = false;
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            FitHeight();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            FitHeight();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            FitHeight();
        }

        private void FitHeight()
        {
            if (m_bFitting)
                return;
            m_bFitting = true;
            Size size = TextRenderer.MeasureText(Text, Font, new Size(Math.Max(1, Width - Padding.Horizontal), int.MaxValue),
                TextFormatFlags.WordBreak | TextFormatFlags.TextBoxControl);
            Height = size.Height + Padding.Vertical;
            m_bFitting = false;
        }
    }
}
