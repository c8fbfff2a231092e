/*
 * Each test builds its object directly and checks only observable results: formatted error text
 * and type, range checks on settings, numbered labels from a label manager, and window bounds
 * carried through XML. In the form test, a form is attached before it is shown and then closed.
 * The manager is then serialized and read back, and the copy is attached to a fresh form whose
 * bounds must match.
 */
using System.Drawing;
using System.Xml.Serialization;
using BRASATEC.Application;

namespace BRASATEC.Tests
{
    public class ApplicationTests
    {
        [Fact]
        public void ErrorQueryListFormatsOnlyWithArgumentsAndUntypedAddIsAnError()
        {
            var list = new ErrorQueryList();
            // With arguments the text is formatted, so "#{0}" and 3 give "#3".
            list.Add(ErrorQueryType.Warning, "Ignoring interaction #{0}.", 3);
            // Without arguments the text is kept as given, so the literal "{0}" survives.
            list.Add(ErrorQueryType.Information, "Already formatted {0}");
            // The overload without a type is expected to file the entry as an Error.
            list.Add("Model '{0}': {1}", "M", "bad");

            Assert.Equal(new[] { "Ignoring interaction #3.", "Already formatted {0}", "Model 'M': bad" }, list.Select(e => e.Text));
            Assert.Equal(new[] { ErrorQueryType.Warning, ErrorQueryType.Information, ErrorQueryType.Error }, list.Select(e => e.Type).ToArray());
        }

        [Fact]
        public void SettingsStartAtTheDefaultAreNotClampedAndAreValidOnlyInsideTheRange()
        {
            var i = new IntegerSetting(Defaults: 5, MinValue: 2, MaxValue: 10);
            Assert.True(i.IsValid);
            i.Value = 10;
            Assert.True(i.IsValid);
            // Out-of-range values are stored as given, not clamped: the cast still reads 11, and
            // only IsValid reports the breach.
            i.Value = 11;
            Assert.False(i.IsValid);
            Assert.Equal(11, (int)i);
            i.Value = 1;
            Assert.False(i.IsValid);

            var d = new DoubleSetting(0.3, 0.01, 0.99);
            Assert.True(d.IsValid);
            d.Value = 0.01;
            Assert.True(d.IsValid);
            d.Value = 0.005;
            Assert.False(d.IsValid);
            // NaN fails every comparison, so it must count as outside the range.
            d.Value = double.NaN;
            Assert.False(d.IsValid);
        }

        [Fact]
        public void UniqueifyNumbersTakenLabelsAndRegistersOnlyWhenAsked()
        {
            var mgr = new UniqueLabelManager();
            var labels = Enumerable.Range(0, 3).Select(n => mgr.Uniqueify("X [Linear]", true)).ToList();
            Assert.Equal(new[] { "X [Linear]", "X [Linear] (2)", "X [Linear] (3)" }, labels);

            // Labels compare without regard to case: "x [linear]" collides with the taken labels
            // and gets the next free number, 4, in the caller's casing. Passing false leaves it
            // unregistered, so 4 is offered again below.
            Assert.Equal("x [linear] (4)", mgr.Uniqueify("x [linear]", false));
            // A label that already carries a number is renumbered from its base, giving (4) rather
            // than a suffix on a suffix.
            Assert.Equal("X [Linear] (4)", mgr.Uniqueify("X [Linear] (2)", false));
            mgr.Remove("X [Linear] (2)");
            Assert.True(mgr.IsUnique("X [Linear] (2)"));

            mgr.Add("Scenario 1", true);
            // A plain trailing number counts as the counter and is raised; with OnlyHandleSuffixes
            // set, only a parenthesized suffix is added.
            Assert.Equal("Scenario 2", mgr.Uniqueify("Scenario 1", false));
            mgr.OnlyHandleSuffixes = true;
            Assert.Equal("Scenario 1 (2)", mgr.Uniqueify("Scenario 1", false));
        }

        [Fact]
        public void AttachedFormStateSurvivesXmlRoundTrip()
        {
            var mgr = new FormStateManager();
            using (var form = new Form())
            {
                mgr.Attach(form);
                form.Show();
                // The bounds are set while the form is shown, so the manager must have recorded
                // them by the time the form closes.
                form.Bounds = new Rectangle(40, 50, 300, 200);
                form.Close();
            }

            var xs = new XmlSerializer(typeof(FormStateManager));
            var sw = new StringWriter();
            xs.Serialize(sw, mgr);
            var copy = (FormStateManager)xs.Deserialize(new StringReader(sw.ToString()));

            using (var form = new Form())
            {
                copy.Attach(form);
                form.Show();
                // The copy holds only serialized state, so these bounds come from the XML and not
                // from the first form.
                Assert.Equal(new Rectangle(40, 50, 300, 200), form.Bounds);
                form.Close();
            }
        }
    }
}
