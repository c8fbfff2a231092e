/*
 * Checks the statistics routines against values worked by hand or taken from the standard
 * chi-square table. It also checks how ScenarioOptionValue classifies entered text. The culture is
 * pinned to invariant for the scenario test, so "2.5" parses with '.' as the decimal mark.
 */
using System.Threading;
using BRASATEC.Data;
using BRASATEC.Data.Simulation;

namespace BRASATEC.Tests
{
    public class DomainTests
    {
        [Fact]
        public void ChiSquaredCGivesTheUpperTailOfTheChiSquareTableAndNaNWithoutDegreesOfFreedom()
        {
            // 11.07 is the 5% critical value at 5 degrees of freedom.
            Assert.Equal(0.05, Statistics.ChiSquaredC(11.07, 5), 3);    // continued-fraction branch
            Assert.Equal(0.90, Statistics.ChiSquaredC(1.610, 5), 3);    // power-series branch
            // A zero statistic leaves the whole tail, 1.
            Assert.Equal(1.0, Statistics.ChiSquaredC(0.0, 3));
            Assert.True(double.IsNaN(Statistics.ChiSquaredC(2.0, 0)));
            Assert.True(double.IsNaN(Statistics.ChiSquaredC(double.NaN, 3)));
        }

        [Fact]
        public void RelationshipChiSquareTestsTheChosenAndNotChosenTableAndFlagsLowExpectedCounts()
        {
            // Shares: 80 of 200 chosen is 0.4, so 40 chosen and 60 not chosen are expected per
            // row. The chosen cells give 100/40 each and the not-chosen cells (70, 50) give 100/60
            // each, about 8.33 in all.
            bool bLow;
            // Share 0.4: expected chosen 40/40 and not chosen 60/60.
            Assert.Equal(100.0 / 40 * 2 + 100.0 / 60 * 2, Statistics.RelationshipChiSquare(new double[] { 100, 100 }, new double[] { 30, 50 }, out bLow), 9);
            Assert.False(bLow);

            // Expected chosen count 4 < 5.
            Assert.Equal(2.0 + 4.0 / 6 * 2, Statistics.RelationshipChiSquare(new double[] { 10, 10 }, new double[] { 2, 6 }, out bLow), 9);
            // The share is 8/20 = 0.4, so 4 chosen are expected. The cells give (2-4)²/4 +
            // (6-4)²/4 = 2, plus 4/6 twice. An expected count of 4 is below 5, which raises the
            // flag.
            Assert.True(bLow);
        }

        [Fact]
        public void NonlinearityChiSquareLeavesWhatALinearTrendDoesNotExplain()
        {
            bool bLow, bRelLow;
            double[] adShown = { 100, 100, 100 };

            // Shares 0.2, 0.3, 0.4 are linear in the values: nothing is left.
            Assert.Equal(0.0, Statistics.NonlinearityChiSquare(new double[] { 1, 2, 3 }, adShown, new double[] { 20, 30, 40 }, out bLow), 9);

            // A V shape has no linear trend: all of the relationship is left.
            double[] adChosen = { 40, 20, 40 };
            // Shares 0.4, 0.2, 0.4 are symmetric about the middle level, so the fitted slope is
            // zero.
            Assert.Equal(Statistics.RelationshipChiSquare(adShown, adChosen, out bRelLow),
                Statistics.NonlinearityChiSquare(new double[] { 1, 2, 3 }, adShown, adChosen, out bLow), 9);

            // log(0) level values pass through as NaN.
            Assert.True(double.IsNaN(Statistics.NonlinearityChiSquare(new double[] { double.NegativeInfinity, 0, 1 }, adShown, adChosen, out bLow)));
        }

        [Fact]
        public void ScenarioOptionValueClassifiesTheEnteredText()
        {
            CultureInfo old = Thread.CurrentThread.CurrentCulture;
            // Pinned so that "2.5" parses the same on any machine.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                var number = new ScenarioOptionValue { Value = "2.5" };
                Assert.True(number.IsNumber);
                Assert.Equal(2.5, number.NumericValue);
                Assert.False(number.IsNotAvailable);

                Assert.True(new ScenarioOptionValue { Value = "n/a" }.IsNotAvailable);
                Assert.True(new ScenarioOptionValue { Value = "NA" }.IsNotAvailable);
                // A leading '=' marks a formula.
                Assert.True(new ScenarioOptionValue { Value = "=A1+1" }.IsFormula);

                var text = new ScenarioOptionValue { Value = "abc" };
                Assert.False(text.IsNumber);
                // NumericValue throws on non-numeric text instead of returning a default.
                Assert.Throws<FormatException>(() => text.NumericValue);
            }
            finally
            {
                // Restored so other tests on this thread keep their culture.
                Thread.CurrentThread.CurrentCulture = old;
            }
        }
    }
}
