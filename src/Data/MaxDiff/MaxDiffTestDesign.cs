/*
 * Accumulates usage statistics over several versions of a choice design and formats them as a text
 * report. Each version is a grid with one row per set, and each cell holds a zero-based item
 * index. AddVersion checks a version's size and adds its cells into one-way, pairwise and
 * per-position count arrays that are shared by all versions. It then runs a reachability check
 * whose warnings build up in a string. Summarize turns the current counts into tables with mean
 * and standard deviation, and GetReport appends the warnings; counts are never reset, so every
 * added version stays in the totals.
 */
using System;
using System.Linq;
using System.Text;

namespace BRASATEC.Data.MaxDiff
{
    public class MaxDiffTestDesign
    {
        #region Private Fields

        /// <summary>
        /// Counts how often each item (first index) appears in each column position of a set
        /// (second index).
        /// </summary>
        private readonly int[,] m_oPositionFreq;
        /// <summary>
        /// Pair counts for items that share a set; both [a,b] and [b,a] are incremented, and the
        /// diagonal [a,a] counts each appearance of a.
        /// </summary>
        private readonly int[,] m_oTwoWayFreq;
        private readonly int[] m_oOneWayFreq;
        private readonly int m_iChoicesPerSet;
        private readonly int m_iNumberOfChoices;
        private readonly int m_iNumberOfSets;
        private readonly int m_iNumberOfVersions;
        /// <summary>
        /// Holds only the most recently added version; each call to AddVersion replaces it.
        /// </summary>
        private int[,] m_oVersion;
        /// <summary>
        /// Warning text from versions that failed the connectivity check, appended in the order the
        /// versions were added.
        /// </summary>
        private string m_strConnectivityResults;


        #endregion

        /// <summary>
        /// The array sizes come straight from the arguments and are not validated, so a negative
        /// item count or set width throws when the arrays are allocated.
        /// </summary>
        public MaxDiffTestDesign(int iNumberOfVersions, int iNumberOfChoices, int iNumberOfSets, int iChoicesPerSet)
        {
            m_iNumberOfVersions = iNumberOfVersions;
            m_iNumberOfChoices = iNumberOfChoices;
            m_iNumberOfSets = iNumberOfSets;
            m_iChoicesPerSet = iChoicesPerSet;

            m_oOneWayFreq = new int[m_iNumberOfChoices];
            m_oTwoWayFreq = new int[m_iNumberOfChoices, m_iNumberOfChoices];
            m_oPositionFreq = new int[m_iNumberOfChoices, m_iChoicesPerSet];
            m_strConnectivityResults = "";
        }


        public string Summarize()
        {
            StringBuilder strResults = new StringBuilder();
            double dblMean = 0.0, dblStd = 0.0, dblXsq = 0.0;

            strResults.AppendFormat("Number of Items (Attributes): {0}\n", m_iNumberOfChoices);
            strResults.AppendFormat("Number of Items per Set: {0}\n", m_iChoicesPerSet);
            strResults.AppendFormat("Number of Sets per Respondent: {0}\n", m_iNumberOfSets);
            strResults.AppendFormat("Number of Versions: {0}\n", m_iNumberOfVersions);

            strResults.Append("\n\nOne Way Frequencies:\n Item  Times Used\n-----------------\n");
            
            for (int i = 0; i < m_iNumberOfChoices; i++)
            {
                strResults.AppendFormat("{0,5}{1,8}\n", i + 1, m_oOneWayFreq[i]);
                dblMean += m_oOneWayFreq[i];
                dblXsq += m_oOneWayFreq[i] * m_oOneWayFreq[i];
            }

            // Uses population variance, sqrt((Σx² − (Σx)²/n)/n). For counts 2 and 4: Σx=6, Σx²=20,
            // (20 − 36/2)/2 = 1, so the standard deviation is 1 and the mean is 3.
            if (m_iNumberOfChoices > 0)
            {
                // The mean is divided only after the standard deviation is computed, because that
                // formula needs the raw sum.
                dblStd = Math.Sqrt((dblXsq - dblMean * dblMean / m_iNumberOfChoices) / (m_iNumberOfChoices));
                dblMean /= m_iNumberOfChoices;
            }

            strResults.AppendFormat("\nMean = {0}\nStd Dev. = {1}\n", Math.Round(dblMean, 5), Math.Round(dblStd, 5));

            dblMean = 0.0;
            dblXsq = 0.0;
            strResults.Append("\n\nTwo Way Frequencies:\n Item|");
            
            for (int i = 0; i < m_iNumberOfChoices; i++)
            {
                strResults.AppendFormat("{0,8}", i + 1);
            }

            strResults.Append("\n-----+");
            for (int i = 0; i < m_iNumberOfChoices; i++)
            {
                strResults.Append("--------");
            }

            strResults.Append("\n");
            int iNumberOfDiffs = 0;

            for (int i = 0; i < m_iNumberOfChoices; i++)
            {
                strResults.AppendFormat("{0,5}|", i + 1);
                
                for (int j = 0; j < m_iNumberOfChoices; j++)
                {
                    strResults.AppendFormat("{0,8}", m_oTwoWayFreq[i, j]);
                    
                    // Diagonal cells hold an item's own appearance count rather than a pairing, so
                    // they are shown in the table but left out of the statistics; n becomes
                    // choices × (choices − 1).
                    if (i != j)
                    {
                        dblMean += m_oTwoWayFreq[i, j];
                        dblXsq += m_oTwoWayFreq[i, j] * m_oTwoWayFreq[i, j];
                        iNumberOfDiffs++;
                    }
                }
                
                strResults.Append("\n");
            }

            if (iNumberOfDiffs > 0)
            {
                dblStd = Math.Sqrt((dblXsq - dblMean * dblMean / iNumberOfDiffs) / iNumberOfDiffs);
                dblMean /= (iNumberOfDiffs);
            }

            strResults.AppendFormat("\nOff Diagonal Elements (not adjusted for prohibitions)\nMean = {0}\nStd Dev. = {1}\n", Math.Round(dblMean, 5), Math.Round(dblStd, 5));

            dblMean = 0.0;
            dblXsq = 0.0;
            strResults.Append("\n\nPositional Frequencies:\n          | Pos.");
            for (int j = 0; j < m_iChoicesPerSet; j++)
            {
                strResults.AppendFormat("{0,8}", j + 1);
            }

            strResults.Append("\n----------+-----");
            
            for (int j = 0; j < m_iChoicesPerSet; j++)
            {
                strResults.Append("--------");
            }
            
            strResults.Append("\nItem ");
            // Every cell of the item-by-position table counts toward the statistics, so n is the
            // product of the item count and the set width.
            iNumberOfDiffs = m_iNumberOfChoices * m_iChoicesPerSet;

            for (int i = 0; i < m_iNumberOfChoices; i++)
            {
                if (i > 0)
                {
                    strResults.Append("     ");
                }
                
                strResults.AppendFormat("{0,5}|     ", i + 1);

                for (int j = 0; j < m_iChoicesPerSet; j++)
                {
                    strResults.AppendFormat("{0,8}", m_oPositionFreq[i, j]);
                    dblMean += m_oPositionFreq[i, j];
                    dblXsq += m_oPositionFreq[i, j] * m_oPositionFreq[i, j];
                }
                
                strResults.Append("\n");
            }

            if (iNumberOfDiffs > 0)
            {
                dblStd = Math.Sqrt((dblXsq - dblMean * dblMean / iNumberOfDiffs) / iNumberOfDiffs);
                dblMean /= (iNumberOfDiffs);
            }

            strResults.AppendFormat("\nMean = {0}\nStd Dev. = {1}\n", Math.Round(dblMean, 5), Math.Round(dblStd, 5));

            return strResults.ToString();
        }

        /// <summary>
        /// Each cell value is used directly as an array index, so any item outside 0..number of
        /// items − 1 throws IndexOutOfRangeException. A version that fails the size check throws
        /// before any count is changed.
        /// </summary>
        public void AddVersion(int iVersion, int[,] alVersion)
        {
            string Connectivity = "";
            if (alVersion.RowCount() == m_iNumberOfSets && alVersion.ColumnCount() == m_iChoicesPerSet)
            {
                m_oVersion = alVersion;
                for (int i = 0; i < m_iNumberOfSets; i++)
                {
                    for (int j = 0; j < m_iChoicesPerSet; j++)
                    {
                        m_oOneWayFreq[m_oVersion[i, j]]++;
                        m_oPositionFreq[m_oVersion[i, j], j]++;
                    }
                    // Compares every column with every column, including itself. For a set
                    // {0,1,2}, TwoWay[0,1] and TwoWay[1,0] each gain 1, and TwoWay[0,0] gains 1.
                    for (int j = 0; j < m_iChoicesPerSet; j++)
                    {
                        for (int k = 0; k < m_iChoicesPerSet; k++)
                        {
                            m_oTwoWayFreq[m_oVersion[i, j], m_oVersion[i, k]]++;
                        }
                    }
                }

                // The connectivity warning is recorded, but the version's counts are kept even
                // when the check fails.
                if (!CheckConnectivity(iVersion, m_oVersion, ref Connectivity))
                {
                    m_strConnectivityResults += Connectivity;
                }
            }
            else
            {
                throw new Exception(string.Format("Version {0} is not the correct size.", iVersion + 1));
            }
        }

        /// <summary>
        /// Rebuilds the summary from the current counts on every call, then appends all warnings
        /// collected so far.
        /// </summary>
        public string GetReport()
        {
            return Summarize() + m_strConnectivityResults;
        }

        /// <summary>
        /// Runs a breadth-first search over items, where two items are linked if they appear in the
        /// same set. alStack acts as a queue: ip walks through items already found, and each set
        /// containing that item adds its unseen items to the end. Example: with 4 items and sets
        /// {0,1} and {2,3}, the search starts at 0 and reaches 1, but the count stops at 2 of 4, so
        /// the method returns false.
        /// </summary>
        private bool CheckConnectivity(int iVersion, int[,] alVersion, ref string strResults)
        {
            int[] alStack = new int[m_iNumberOfChoices];
            bool[] alUsed = new bool[m_iNumberOfChoices];

            int iStackPointer = 0;

            // Seeds the search with the first cell, so the version needs at least one set and one
            // column, or this line throws.
            alStack[iStackPointer++] = alVersion[0, 0];
            alUsed[alVersion[0, 0]] = true;

            for (int ip = 0; ip < iStackPointer; ip++)
            {
                for (int i = 0; i < m_iNumberOfSets; i++)
                {
                   for (int j = 0; j < m_iChoicesPerSet; j++)
                   {
                       if (alStack[ip] == alVersion[i, j])
                       {
                           for (int k = 0; k < m_iChoicesPerSet; k++)
                           {
                               int iChoice = alVersion[i, k];
                               if (!alUsed[iChoice])
                               {
                                   alUsed[iChoice] = true;
                                   alStack[iStackPointer++] = iChoice;
                               }

                               // Once every item has been found, the repeated checks exit all
                               // nested loops early, because no further scan can change the
                               // result.
                               if (iStackPointer == m_iNumberOfChoices)
                               {
                                   break;
                               }
                           }
                       }

                       if (iStackPointer == m_iNumberOfChoices)
                       {
                           break;
                       }
                   }

                   if (iStackPointer == m_iNumberOfChoices)
                   {
                       break;
                   }
                }

                if (iStackPointer == m_iNumberOfChoices)
                {
                    break;
                }
            }

            if (iStackPointer != m_iNumberOfChoices)
            {
                // A negative version number suppresses the warning text while still returning
                // false; strResults is then left unchanged.
                if (iVersion >= 0)
                {
                    strResults = string.Format("WARNING:  Sets in version #{0} lack connectivity of items.  Items are not all directly or indirectly compared.  This may be due to too few sets per respondent, too many items, or too many level prohibitions.  Data at the individual level are indeterminate and do not support stable individual-level estimation of item scores.\n\n", iVersion + 1);
                }
                return false;
            }

            return true;
        }

    }
}
