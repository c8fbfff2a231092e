/*
 * Holds one respondent's data: an identifier, a weight the constructor sets to 1.0, demographic
 * values, the tasks answered and per-item anchor responses.
 */
using System;

namespace BRASATEC.Analysis.MaxDiff {
    public class Respondent {
        public String ID { get; set; }
        public double Weight { get; set; }
        public double[] Demographics { get; set; }

        public Task[] Tasks { get; set; }
        public BinaryAnchorResponse[] ItemAnchorResponses { get; set; }
        #region > Constructor

        public Respondent() {
            this.Weight = 1.0;
        }
        #endregion > Constructor
    }
}
