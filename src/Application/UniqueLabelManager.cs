using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace BRASATEC.Application
{
    /// <summary>
    /// Keeps a set of labels (compared without regard to case) and makes new labels unique by
    /// numbering them. A label may be registered more than once; Remove drops one registration.
    /// </summary>
    public class UniqueLabelManager
    {
        private static readonly Regex rxSuffix = new Regex(@"^(.*) \((\d{1,9})\)$");
        private static readonly Regex rxDigits = new Regex(@"^(.*?)(\d{1,9})$");

        private readonly List<string> lstLabels = new List<string>();

        /// <summary>
        /// When set, only a " (n)" suffix is taken as a counter; otherwise trailing digits such as
        /// in "Scenario 1" are counted up as well.
        /// </summary>
        public bool OnlyHandleSuffixes { get; set; }

        /// <summary>
        /// Registers a label; with bAllowDuplicate false a label already taken is not added again.
        /// </summary>
        public void Add(string strLabel, bool bAllowDuplicate)
        {
            if (bAllowDuplicate || IsUnique(strLabel))
            {
                lstLabels.Add(strLabel);
            }
        }

        public void AddRange(IEnumerable<string> labels, bool bAllowDuplicate)
        {
            foreach (string strLabel in labels)
            {
                Add(strLabel, bAllowDuplicate);
            }
        }

        public void Remove(string strLabel)
        {
            int i = lstLabels.FindIndex(s => string.Equals(s, strLabel, StringComparison.OrdinalIgnoreCase));
            if (i >= 0)
            {
                lstLabels.RemoveAt(i);
            }
        }

        public bool IsUnique(string strLabel)
        {
            return !lstLabels.Exists(s => string.Equals(s, strLabel, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Returns the label, or when it is taken the label with the next free number: "A" becomes
        /// "A (2)", "A (2)" becomes "A (3)". With bAdd the result is registered.
        /// </summary>
        public string Uniqueify(string strLabel, bool bAdd)
        {
            string strResult = strLabel;
            if (!IsUnique(strLabel))
            {
                string strPrefix = strLabel + " (";
                string strPostfix = ")";
                int iNumber = 2;
                Match m = rxSuffix.Match(strLabel);
                if (m.Success)
                {
                    strPrefix = m.Groups[1].Value + " (";
                }
                else if (!OnlyHandleSuffixes)
                {
                    m = rxDigits.Match(strLabel);
                    if (m.Success)
                    {
                        strPrefix = m.Groups[1].Value;
                        strPostfix = string.Empty;
                    }
                }
                if (m.Success)
                {
                    iNumber = int.Parse(m.Groups[2].Value) + 1;
                }

                do
                {
                    strResult = strPrefix + iNumber++ + strPostfix;
                }
                while (!IsUnique(strResult));
            }

            if (bAdd)
            {
                lstLabels.Add(strResult);
            }
            return strResult;
        }
    }
}
