/*
 * Dialog that hosts a ConstraintView. Callers must call Initialize with the attribute and
 * constraint sources before showing it, because the view subscribes to attribute events and fills
 * its list there.
 */
using System;
using System.Windows.Forms;

using BRASATEC.Forms.Controls.CBC;
using BRASATEC.Data.Conjoint;
using BRASATEC.Data.CBC;

namespace BRASATEC.Forms.CBC
{
    public partial class ConstraintForm : Form
    {
        public ConstraintForm()
        {
            InitializeComponent();
        }

        public void Initialize(IAttributeInfo attributes, IConstraintInfo constraints)
        {
            this.viewConstraints.Initialize(attributes, constraints);
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
