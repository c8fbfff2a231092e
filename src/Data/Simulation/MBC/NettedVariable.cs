/*
 * Holds a label and a set of variable/category pairs. Contains tests membership by matching both
 * numbers of a pair. Clone makes a deep copy, so edits to the copy do not reach the original.
 */
namespace BRASATEC.Data.Simulation.MBC
{
    public class NettedVariable
    {
        public class VariableCategoryPair
        {
            public int Variable { get; set; }
            public int Category { get; set; }
        }


        public string Label { get; set; }
        public VariableCategoryPair[] Categories { get; set; }

        public bool Contains(VariableCategoryPair pair)
        {
            // A null category array counts as empty, so the result is false rather than an
            // exception.
            if (Categories == null)
                return false;

            foreach (VariableCategoryPair p in Categories)
            {
                if (p.Variable == pair.Variable && p.Category == pair.Category)
                    return true;
            }
            return false;
        }

        public NettedVariable Clone()
        {
            NettedVariable rv = new NettedVariable();
            // string.Copy throws ArgumentNullException on a null Label, so cloning needs a label.
            rv.Label = string.Copy(Label);
            if (Categories != null)
            {
                rv.Categories = new VariableCategoryPair[Categories.Length];
                for (int i = 0; i < Categories.Length; ++i)
                {
                    // Each pair is rebuilt so the clone shares no pair objects with the source.
                    rv.Categories[i] = new VariableCategoryPair()
                    {
                        Variable = Categories[i].Variable,
                        Category = Categories[i].Category
                    };
                }
            }
            return rv;
        }
    }
}
