/*
 * Describes one choice set, the items shown and the chosen best and worst; Best, Worst and
 * AnchorResponse start out marked missing.
 */
namespace BRASATEC.Analysis.MaxDiff {
    public class Task {
        public const int MissingResponse = -1;

        public int[] Items { get; set; }
        public int Best { get; set; }
        public int Worst { get; set; }

        public DualAnchorResponse AnchorResponse { get; set; }

        public Task() {
            Best = MissingResponse;
            Worst = MissingResponse;
            this.AnchorResponse = DualAnchorResponse.Missing;
        }
    }
}
