using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BRASATEC.Application
{
    /// <summary>
    /// Remembers the bounds and window state of each kind of form (by its type name). It is
    /// stored with the application settings by XML serialization.
    /// </summary>
    public class FormStateManager : IFormStateManager
    {
        /// <summary>
        /// The saved state of one kind of form.
        /// </summary>
        public class FormState
        {
            public string Name;
            public int X;
            public int Y;
            public int Width;
            public int Height;
            public FormWindowState WindowState;
        }

        /// <summary>
        /// The saved states; public for XML serialization.
        /// </summary>
        public List<FormState> Forms = new List<FormState>();

        public void Attach(Form form)
        {
            form.Load += delegate(object sender, EventArgs e) { Restore(form); };
            form.FormClosed += delegate(object sender, FormClosedEventArgs e) { Save(form); };
        }

        /// <summary>
        /// Applies the saved state, if any; a form never saved keeps its own.
        /// </summary>
        public void Restore(Form form)
        {
            FormState state = Find(form);
            if (state != null)
            {
                form.StartPosition = FormStartPosition.Manual;
                form.Bounds = new Rectangle(state.X, state.Y, state.Width, state.Height);
                form.WindowState = state.WindowState;
            }
        }

        /// <summary>
        /// Records the form's state; a maximized or minimized form keeps its normal bounds.
        /// </summary>
        public void Save(Form form)
        {
            FormState state = Find(form);
            if (state == null)
            {
                state = new FormState() { Name = form.GetType().FullName };
                Forms.Add(state);
            }
            Rectangle bounds = form.WindowState == FormWindowState.Normal ? form.Bounds : form.RestoreBounds;
            state.X = bounds.X;
            state.Y = bounds.Y;
            state.Width = bounds.Width;
            state.Height = bounds.Height;
            state.WindowState = form.WindowState;
        }

        private FormState Find(Form form)
        {
            string strName = form.GetType().FullName;
            return Forms.Find(s => s.Name == strName);
        }
    }
}
