using System.Linq;
using System.Windows.Forms;
using BRASATEC.Forms.Controls.MBC;
using Xunit;

namespace BRASATEC.Tests
{
    public class ResourcesFormTests
    {
        [Fact]
        public void ViewThatReadsResourcesOpensWithItsToolbarImage()
        {
            using (var form = new Form())
            {
                var view = new ModelListView();
                form.Controls.Add(view);
                form.Show();
                System.Windows.Forms.Application.DoEvents();
                var button = view.Controls.OfType<ToolStrip>().Single().Items.OfType<ToolStripButton>().Single();
                Assert.NotNull(button.Image);
            }
        }
    }
}
