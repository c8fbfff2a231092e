using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BRASATEC.Forms
{
    /// <summary>
    /// Checks text boxes as they change: the handler's message shows as a tool tip and the text
    /// turns the error colour until the handler returns an empty string.
    /// </summary>
    [ProvideProperty("Enabled", typeof(TextBox))]
    [ProvideProperty("ErrorColor", typeof(TextBox))]
    [ProvideProperty("Handler", typeof(TextBox))]
    public class TextBoxExtender : Component, IExtenderProvider
    {
        private class Settings
        {
            public bool Enabled;
            /// <summary>
            /// Each text box uses this error colour until SetErrorColor is called for it.
            /// </summary>
            public Color ErrorColor = Color.Red;
            public Color TextColor;
            public TextBoxExtenderIsValidHandler Handler;
        }

        /// <summary>
        /// Holds one entry for every text box passed to a getter or setter. GetSettings adds the
        /// entry and hooks TextChanged in the same step, so each box is hooked once and its entry
        /// exists before any change event arrives.
        /// </summary>
        private readonly Dictionary<TextBox, Settings> m_dicSettings = new Dictionary<TextBox, Settings>();
        private readonly ToolTip m_tip = new ToolTip();

        public bool CanExtend(object extendee)
        {
            // Only text boxes get the extra properties. Any other control is refused.
            return extendee is TextBox;
        }

        public bool GetEnabled(TextBox txt)
        {
            return GetSettings(txt).Enabled;
        }

        public void SetEnabled(TextBox txt, bool bEnabled)
        {
            GetSettings(txt).Enabled = bEnabled;
        }

        public Color GetErrorColor(TextBox txt)
        {
            return GetSettings(txt).ErrorColor;
        }

        public void SetErrorColor(TextBox txt, Color crError)
        {
            GetSettings(txt).ErrorColor = crError;
        }

        public TextBoxExtenderIsValidHandler GetHandler(TextBox txt)
        {
            return GetSettings(txt).Handler;
        }

        public void SetHandler(TextBox txt, TextBoxExtenderIsValidHandler handler)
        {
            GetSettings(txt).Handler = handler;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                m_tip.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The text box's own colour is taken the first time it is seen and restored when valid.
        /// </summary>
        private Settings GetSettings(TextBox txt)
        {
            Settings settings;
            if (!m_dicSettings.TryGetValue(txt, out settings))
            {
                settings = new Settings { TextColor = txt.ForeColor };
                m_dicSettings[txt] = settings;
                txt.TextChanged += TextBox_TextChanged;
            }
            return settings;
        }

        private void TextBox_TextChanged(object sender, System.EventArgs e)
        {
            TextBox txt = (TextBox)sender;
            // The indexer lookup cannot miss here, because this handler is attached only in
            // GetSettings, right after the entry is added.
            Settings settings = m_dicSettings[txt];
            // A disabled box, or one with no handler, counts as valid. Turning checking off
            // therefore restores the original colour and clears the tip on the next text change.
            string strError = (settings.Enabled && settings.Handler != null) ? settings.Handler(txt.Text) : null;
            bool bValid = string.IsNullOrEmpty(strError);
            txt.ForeColor = bValid ? settings.TextColor : settings.ErrorColor;
            // An empty string clears the tip, so the last message does not stay after the text
            // becomes valid.
            m_tip.SetToolTip(txt, bValid ? string.Empty : strError);
        }
    }
}
