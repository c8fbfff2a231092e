/*
 * Loads the program's assembly and checks its embedded resources in two ways. For each listed
 * class, a resource set must exist under the class's full type name, and each entry must have the
 * type its key implies. For every generated Properties.Resources class, the resource set must be
 * found and each Bitmap property must return a bitmap.
 */
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Resources;

namespace BRASATEC.Tests
{
    public class ResourcesTests
    {
        /// <summary>
        /// The assembly is loaded by name in a static initializer, so if it cannot be found, every
        /// test in this class fails.
        /// </summary>
        private static readonly Assembly Program = Assembly.Load("MBCWin");

        /// <summary>
        /// Every class whose InitializeComponent does new ComponentResourceManager(typeof(X)).
        /// </summary>
        private static readonly string[] ResourceReaders =
        {
            "BRASATEC.Forms.CBC.ChoToCSVConverterForm",
            "BRASATEC.Forms.CBC.ChoToChsConverterForm",
            "BRASATEC.Forms.Controls.CBC.ConstraintView",
            "BRASATEC.Forms.CSVEditor",
            "BRASATEC.Forms.Controls.AttributeView",
            "BRASATEC.Forms.Controls.RespondentFilterView",
            "BRASATEC.Forms.ImportLevelDataForm",
            "BRASATEC.Application.Licensing.ManualRegistrationForm",
            "BRASATEC.Forms.Controls.MBC.CountsView",
            "BRASATEC.Forms.Controls.MBC.ConstraintView",
            "BRASATEC.Forms.MBC.BuildPreviewForm",
            "BRASATEC.Forms.Controls.MBC.ModelListView",
            "BRASATEC.Forms.Controls.MBC.ModelSettingsView",
            "BRASATEC.Forms.Controls.MBC.SubModelGrid",
            "BRASATEC.Forms.Controls.MBC.UtilityManagerView",
            "BRASATEC.Forms.MBC.ApplicationForm",
        };

        [Fact]
        public void EachResourceReaderFindsItsResourcesUnderItsFullNameWithTheTypesTheDesignerCasts()
        {
            // Each name must match a type's full name exactly, because the embedded resource is
            // named after it.
            foreach (string name in ResourceReaders)
            {
                // ComponentResourceManager(typeof(X)) looks up "<X.FullName>.resources".
                ResourceSet set = new ResourceManager(name, Program).GetResourceSet(CultureInfo.InvariantCulture, true, false);
                // With tryParents false, a missing invariant set gives null here instead of
                // falling back to another culture.
                Assert.True(set != null, name + ".resources is not embedded");
                foreach (DictionaryEntry e in set)
                {
                    string key = (string)e.Key;
                    // Keys are checked by suffix: the form icon, 16 by 16 toolbar images and
                    // image-list streams. Every other entry must be a non-empty string.
                    if (key == "$this.Icon")
                        Assert.IsType<Icon>(e.Value);
                    else if (key.EndsWith(".Image"))
                        Assert.Equal(new Size(16, 16), Assert.IsType<Bitmap>(e.Value).Size);
                    else if (key.EndsWith(".ImageStream"))
                        Assert.IsType<ImageListStreamer>(e.Value);
                    else
                        Assert.False(string.IsNullOrEmpty(e.Value as string), name + ": " + key);
                }
            }
        }

        [Fact]
        public void EveryStronglyTypedPropertiesResourcesClassReadsItsBitmaps()
        {
            // Finds each Resources class by its name suffix, in whatever namespace it lives.
            var classes = Program.GetTypes().Where(t => t.FullName.EndsWith(".Properties.Resources")).ToList();
            // At least this one class must be found, so an empty list cannot pass the loop below
            // without checking anything.
            Assert.Contains(classes, t => t.FullName == "BRASATEC.Data.Properties.Resources");
            foreach (Type t in classes)
            {
                // The generated ResourceManager property is static and non-public, so it is read
                // through reflection with null as the target.
                var manager = (ResourceManager)t.GetProperty("ResourceManager", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
                Assert.True(manager.GetResourceSet(CultureInfo.InvariantCulture, true, false) != null, t.FullName + ".resources is not embedded");
                // Each Bitmap property must yield an actual Bitmap, not null.
                foreach (PropertyInfo p in t.GetProperties(BindingFlags.Static | BindingFlags.NonPublic).Where(p => p.PropertyType == typeof(Bitmap)))
                    Assert.True(p.GetValue(null) is Bitmap, t.FullName + "." + p.Name);
            }
        }
    }
}
