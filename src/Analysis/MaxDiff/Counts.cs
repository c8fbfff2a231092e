/*
 * Accumulates weighted best and worst choice tallies and anchor-response tallies across
 * respondents for a fixed number of items. Create sizes every per-item array and seeds the four
 * dual-anchor keys. AddRespondent is then called once per respondent: it routes each task to
 * AddBestSet and AddWorstSet according to Responses, and adds anchor weights according to
 * AnchorMethod. The proportion properties and anchor getters read the running totals, so they
 * reflect only the respondents added so far.
 */
using BRASATEC.Analysis.MaxDiff;
using BRASATEC;
using System;
using System.Collections.Generic;

namespace BRASATEC.Analysis.MaxDiff
{
    public class Counts
    {
        public const double ArithmeticErrorValue = -1;

        public int ItemCount { get; private set; }
        public AnchorMethod AnchorMethod { get; private set; }
        public MaxDiffIncludedResponses Responses { get; private set; }

        public int TotalRespondents { get; private set; }
        public double RespondentWeightSum { get; private set; }
        public int TotalSets { get; private set; }

        public double[] BestShownCounts { get; private set; }
        public double[] BestSelectedCounts { get; private set; }
        /// <summary>
        /// Builds a new array on each read, where item i gets its selected weight divided by its
        /// shown weight; for example, shown 4.0 and selected 1.0 gives 0.25. Items with no shown
        /// weight keep the value set by Initialize(-1).
        /// </summary>
        public double[] BestProportions { get {
            var v = new double[ItemCount];
            v.Initialize(-1);
            for (int i = 0; i < ItemCount; i++)
                if (BestShownCounts[i] > 0) v[i] = BestSelectedCounts[i] / BestShownCounts[i];
            return v;
        } }

        public double[] WorstShownCounts { get; private set; }
        public double[] WorstSelectedCounts { get; private set; }
        /// <summary>
        /// Same ratio as BestProportions, taken from the worst tallies.
        /// </summary>
        public double[] WorstProportions { get {
            var v = new double[ItemCount];
            v.Initialize(-1);
            for (int i = 0; i < ItemCount; i++)
                if (WorstShownCounts[i] > 0) v[i] = WorstSelectedCounts[i] / WorstShownCounts[i];
            return v;
        } }
        /// <summary>
        /// Weighted count per dual-anchor response; Create seeds all four keys so the += in
        /// AddRespondent finds an existing entry.
        /// </summary>
        Dictionary<DualAnchorResponse, double> dicDualAnchorCounts = new Dictionary<DualAnchorResponse, double>();
        /// <summary>
        /// Rows are item indexes, and columns 0, 1 and 2 hold the Unknown, GreaterThan and LessThan
        /// weights, the same mapping GetBinaryAnchorCount reads.
        /// </summary>
        double[,] aadBinaryAnchorCounts;

        private Counts() { }

        /// <summary>
        /// The only way to build an instance, since the constructor is private; itemcount fixes the
        /// length of every per-item array.
        /// </summary>
        public static Counts Create(int itemcount, AnchorMethod anchor, MaxDiffIncludedResponses responses)
        {
            var cnts = new Counts();
            cnts.ItemCount = itemcount;
            cnts.AnchorMethod = anchor;
            cnts.Responses = responses;
            cnts.BestShownCounts = new double[itemcount];
            cnts.WorstShownCounts = new double[itemcount];
            cnts.BestSelectedCounts = new double[itemcount];
            cnts.WorstSelectedCounts = new double[itemcount];
            cnts.dicDualAnchorCounts[DualAnchorResponse.Missing] = 0;
            cnts.dicDualAnchorCounts[DualAnchorResponse.AllAreImportant] = 0;
            cnts.dicDualAnchorCounts[DualAnchorResponse.SomeAreImportant] = 0;
            cnts.dicDualAnchorCounts[DualAnchorResponse.NoneAreImportant] = 0;
            cnts.aadBinaryAnchorCounts = new double[itemcount, 3];
            return cnts;
        }

        public void AddRespondent(Respondent resp)
        {
            // Checked before any counter changes, so a rejected respondent leaves all totals
            // untouched.
            if (resp.Tasks.Length == 0) throw new System.Exception("The respondent has no tasks");
            TotalRespondents++;
            RespondentWeightSum += resp.Weight;
            foreach (var t in resp.Tasks)
            {
                // A Responses value of Worst skips best choices and Best skips worst choices; a
                // choice of -1 means none was made and is skipped as well.
                if (Responses != MaxDiffIncludedResponses.Worst && t.Best != -1) AddBestSet(t.Items, t.Best, resp.Weight);
                if (Responses != MaxDiffIncludedResponses.Best && t.Worst != -1) AddWorstSet(t.Items, t.Worst, resp.Weight);
                if (AnchorMethod == Analysis.MaxDiff.AnchorMethod.DualResponse || AnchorMethod == Analysis.MaxDiff.AnchorMethod.Both) dicDualAnchorCounts[t.AnchorResponse] += resp.Weight;
                // Every task counts as a set, even when neither choice was recorded.
                TotalSets++;
            }
            // Binary anchors are read once per respondent rather than per task;
            // ItemAnchorResponses needs at least ItemCount entries, and any value outside the
            // three handled cases adds nothing.
            if (AnchorMethod == Analysis.MaxDiff.AnchorMethod.DirectBinary || AnchorMethod == Analysis.MaxDiff.AnchorMethod.Both)
            {
                for (int i = 0; i < ItemCount; i++)
                {
                    switch (resp.ItemAnchorResponses[i])
                    {
                        case BinaryAnchorResponse.Unknown: aadBinaryAnchorCounts[i, 0] += resp.Weight; break;
                        case BinaryAnchorResponse.GreaterThan: aadBinaryAnchorCounts[i, 1] += resp.Weight; break;
                        case BinaryAnchorResponse.LessThan: aadBinaryAnchorCounts[i, 2] += resp.Weight; break;
                    }
                }
            }
        }

        public double GetDualResponseAnchorCount(DualAnchorResponse response) { return dicDualAnchorCounts[response]; }
        public double GetBinaryAnchorCount(int item, BinaryAnchorResponse response)
        {
            switch (response)
            {
                case BinaryAnchorResponse.Unknown: return aadBinaryAnchorCounts[item, 0];
                case BinaryAnchorResponse.GreaterThan: return aadBinaryAnchorCounts[item, 1];
                case BinaryAnchorResponse.LessThan: return aadBinaryAnchorCounts[item, 2];
                default: throw new System.Exception("Unknown binary anchor response");
            }
        }

        /// <summary>
        /// Adds weight to every shown item and to the chosen one. For a set {0, 2, 5} with best 2
        /// and weight 1.5, items 0, 2 and 5 each gain 1.5 shown, and item 2 gains 1.5 selected. An
        /// invalid index found part way through throws but leaves the earlier additions in place.
        /// </summary>
        private void AddBestSet(IEnumerable<int> items, int best, double weight = 1)
        {
            foreach (var i in items)
            {
                if (i < 0 || i >= ItemCount) throw new System.Exception("There was an invalid item index encountered during the counts procedure.");
                BestShownCounts[i] += weight;
            }
            if (best < 0 || best >= ItemCount) throw new System.Exception("There was an invalid item index encountered during the counts procedure.");
            else BestSelectedCounts[best] += weight;
        }

        /// <summary>
        /// Mirrors AddBestSet for the worst choice, with the same validation and partial-update
        /// behaviour.
        /// </summary>
        private void AddWorstSet(IEnumerable<int> items, int worst, double weight = 1)
        {
            foreach (var i in items)
            {
                if (i < 0 || i >= ItemCount) throw new System.Exception("There was an invalid item index encountered during the counts procedure.");
                WorstShownCounts[i] += weight;
            }
            if (worst < 0 || worst >= ItemCount) throw new System.Exception("There was an invalid item index encountered during the counts procedure.");
            else WorstSelectedCounts[worst] += weight;
        }
    }
}
