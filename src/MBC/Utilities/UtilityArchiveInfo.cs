/*
 * Holds a run's generator, project, dependent variable and creation time, written to and read from
 * XML so that it can be stored inside a run archive.
 */
using System;
using BRASATEC.Data;

namespace BRASATEC.MBC.Utilities
{
    public class UtilityArchiveInfo
    {
        public UtilityArchiveInfo()
        {
            DependentVariable = -1;
        }

        public string Generator { get; set; }
        public string Project { get; set; }
        public int DependentVariable { get; set; }
        public DateTime Created { get; set; }

        public override string ToString()
        {
            return XmlSerializer<UtilityArchiveInfo>.WriteToString(this, string.Empty);
        }

        /// <summary>
        /// Reads the XML form produced by ToString.
        /// </summary>
        public static UtilityArchiveInfo FromString(string s)
        {
            return XmlSerializer<UtilityArchiveInfo>.ReadFromString(s, string.Empty);
        }
    }
}
