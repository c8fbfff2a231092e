namespace BRASATEC.Forms.Controls
{
    /// <summary>
    /// A list item that shows Label and carries the Index it stands for.
    /// </summary>
    public class IndexedListBoxItem
    {
        public int Index { get; set; }

        public string Label { get; set; }

        public override string ToString()
        {
            return Label;
        }
    }
}
