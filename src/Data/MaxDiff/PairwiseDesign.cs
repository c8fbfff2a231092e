/*
 * Builds MaxDiff designs in which every set holds exactly two items. For each version,
 * TwoWayComparisons orders the items and pairs them, first as neighbours around a circle and then
 * at wider distances from a spread-out interval order, updating the per-respondent one-way and
 * two-way counts as it goes. Connectivity is then checked, and when it is required, a failed
 * version is regenerated with a new seed. ComputeVersions runs this for one iteration;
 * WriteVersions replays it with m_iBestSeed and stores each version in the memory-mapped design
 * stream.
 */
using System;
using System.IO.MemoryMappedFiles;
using BRASATEC.Application;
using BRASATEC.Data.MaxDiff;

namespace BRASATEC.Data.MaxDiff
{
    /// <summary>
    /// Pair generator for AbstractMaxDiffDesign: it overrides the per-version compute and write
    /// steps and declares no fields of its own.
    /// </summary>
    internal class PairwiseDesign : AbstractMaxDiffDesign
    {
        /// <summary>
        /// Calls Dispose when the object is collected, so cleanup still runs if Dispose was never
        /// called.
        /// </summary>
        ~PairwiseDesign() { Dispose(); }
        
        /// <summary>
        /// Generates every version of iteration iIter and adds each accepted version's counts to
        /// the running totals through AddOneWayAndJointToTotal; nothing is written to the stream
        /// here.
        /// </summary>
        protected override void ComputeVersions(MaxDiffDesignData oDesignData, IProgressMeter oProgress, int iIter)
        {
            int iIndetCount = 0;
            for (int iVersion = 0; iVersion < m_iNumberOfVersions; iVersion++)
            {
                // Progress is reported, and cancellation polled, only when there are at least 500
                // versions; the position is the share of finished iterations, e.g. iIter 2 of 10
                // gives 20.
                if (m_iNumberOfVersions >= 500 && oProgress != null)
                {
                    string strMessage = String.Format("Running iteration {0} of {1}, Version {2} of {3}...", (iIter + 1), m_iNumberOfIterations, (iVersion + 1), m_iNumberOfVersions);
                    oProgress.SetPosition((int)(((double)iIter / (double)m_iNumberOfIterations) * 100), strMessage);
                }

                // Every cell is reset to -1 before pairs are written, so nothing from the previous
                // version or attempt carries over.
                oDesignData.Design.Fill2D(-1);

                // The seed depends on version, iteration and failure count, so a retry gets a
                // fresh sequence: with m_iRandomSeed 1, version 0, iteration 0 and no failures it
                // is 24078, and after one failed check it is 24209.
                oDesignData.Random.Seed(m_iRandomSeed + iVersion + 24077 + iIter * 13 + iIndetCount * 131);
                TwoWayComparisons(oDesignData);

                if (!m_bPermitIndeterminant)
                {
                    string strMessage = "";
                    if (!(CheckConnectivity(oDesignData, -1, ref strMessage)))
                    {
                        // Failures are counted in a row: any connected version resets the counter
                        // to zero, and more than MAXINDETATTEMPTS consecutive failures abort the
                        // run.
                        iIndetCount++;
                        if (iIndetCount > MAXINDETATTEMPTS)
                            throw new Exception("The designer could only find mostly indeterminate designs.\n\nTry:\n\n1) Increasing the number of sets per respondent\n2) Increasing the number of items per set\n3) Decreasing the number of prohibitions\n4) Or checking 'Allow Individual Designs Lacking Connectivity' if you are certain that your analysis plan does not require connectivity within each respondent and (if applicable) that your prohibitions are not excessive");

                        // Stepping back makes the loop redo the same version number with the
                        // raised failure count, and so with a new seed.
                        iVersion--;

                        // Once failures reach MAXINDETATTEMPTS2, retries go on without calling
                        // SubtractDesign.
                        if (iIndetCount >= MAXINDETATTEMPTS2)
                            continue;

                        SubtractDesign(oDesignData);
                        continue;
                    }
                    else
                        iIndetCount = 0;
                }

                // Sets are presented in a shuffled order. Key1 is set here, after
                // TwoWayComparisons.
                oDesignData.Key1.Range();
                // Key1 becomes a random permutation of set indices; it sets the order in which
                // sets are balanced and, in WriteVersions, the order in which they are stored.
                oDesignData.Key1.Shuffle(oDesignData.Random);

                for (int iSet = 0; iSet < m_iNumberOfSets; iSet++)
                {
                    oDesignData.Key2.Range();
                    oDesignData.Key2.Shuffle(oDesignData.Random);
                    // Key2 is reshuffled before each set; the position counters are bumped after
                    // BalancePositionally, so they record the order it leaves in Design.
                    BalancePositionally(oDesignData, oDesignData.Key1[iSet]);
                    oDesignData.PositionFrequencies[oDesignData.Design[oDesignData.Key1[iSet]][0]][0]++;
                    oDesignData.PositionFrequencies[oDesignData.Design[oDesignData.Key1[iSet]][1]][1]++;
                }

                AddOneWayAndJointToTotal(oDesignData);//One-Way Frequency and joint freqency of alternatives

                if (m_iNumberOfVersions >= 500 && oProgress != null && oProgress.CheckForCancel())
                    throw new Exception("The operation was canceled.");
            }
        }

        /// <summary>
        /// Regenerates the versions of the best iteration and writes each one to the stream. The
        /// steps match ComputeVersions except that m_iBestSeed takes the place of iIter in the
        /// seed, so a change to the generation steps in one method and not the other makes them
        /// produce different versions from the same seed.
        /// </summary>
        protected override void WriteVersions(MaxDiffDesignData oDesignData, IProgressMeter oProgress, long lVersionSize, ref string strResults)
        {
            int iIndetCount = 0;
            for (int iVersion = 0; iVersion < m_iNumberOfVersions; iVersion++)
            {
                if (m_iNumberOfVersions >= 500 && oProgress != null)
                {
                    string strMessage = String.Format("Saving best iteration, Version {0} of {1}...", (iVersion + 1), m_iNumberOfVersions);
                    oProgress.SetPosition(100, strMessage);
                }

                oDesignData.Design.Fill2D(-1);

                // Same formula as in ComputeVersions; e.g. m_iBestSeed 3 adds 39.
                oDesignData.Random.Seed(m_iRandomSeed + iVersion + 24077 + m_iBestSeed * 13 + iIndetCount * 131);

                TwoWayComparisons(oDesignData);

                if (!m_bPermitIndeterminant)
                {
                    string strMessage = "";
                    if (!(CheckConnectivity(oDesignData, -1, ref strMessage)))
                    {
                        iIndetCount++;
                        if (iIndetCount > MAXINDETATTEMPTS)
                            throw new Exception("The designer could only find mostly indeterminate designs.\n\nTry:\n\n1) Increasing the number of sets per respondent\n2) Increasing the number of items per set\n3) Decreasing the number of prohibitions\n4) Or checking 'Allow Individual Designs Lacking Connectivity' if you are certain that your analysis plan does not require connectivity within each respondent and (if applicable) that your prohibitions are not excessive");

                        iVersion--;

                        if (iIndetCount >= MAXINDETATTEMPTS2)
                            continue;

                        SubtractDesign(oDesignData);
                        continue;
                    }
                    else
                        iIndetCount = 0;
                }

                oDesignData.Key1.Range();
                oDesignData.Key1.Shuffle(oDesignData.Random);

                for (int iSet = 0; iSet < m_iNumberOfSets; iSet++)
                {
                    oDesignData.Key2.Range();
                    oDesignData.Key2.Shuffle(oDesignData.Random);
                    BalancePositionally(oDesignData, oDesignData.Key1[iSet]);
                    oDesignData.PositionFrequencies[oDesignData.Design[oDesignData.Key1[iSet]][0]][0]++;
                    oDesignData.PositionFrequencies[oDesignData.Design[oDesignData.Key1[iSet]][1]][1]++;
                }

                AddOneWayAndJointToTotal(oDesignData);//One-Way Frequency and joint freqency of alternatives

                // Each version fills a fixed slot of lVersionSize bytes. Because lVersionSize is
                // long, the product does not overflow int. The slot must hold the 20-byte header
                // plus 8 bytes per set, e.g. 100 bytes for 10 sets.
                long lIndex = lVersionSize * iVersion;
                using (MemoryMappedViewAccessor oMmfWriter = m_oDesignStream.CreateViewAccessor(lIndex, lVersionSize, MemoryMappedFileAccess.Write))
                {
                    // The header is five 4-byte ints: this version's seed, item count, set count,
                    // set size 2 and m_iBestSeed.
                    oMmfWriter.Write(0, m_iRandomSeed + iVersion);    //Random Seed              
                    oMmfWriter.Write(4, m_iNumberOfChoices);     //Number of Alternatives in Design
                    oMmfWriter.Write(8, m_iNumberOfSets);            //Max Number of Sets of Design
                    oMmfWriter.Write(12, 2); //Size of the Sets
                    oMmfWriter.Write(16, m_iBestSeed);

                    //write back the key indexes and the grid
                    long lStartPosition = 20; //  header of 5 integers
                    // Pairs are stored in Key1 order, so sets appear in their shuffled order, each
                    // as two item indices.
                    for (int iKeyIndex = 0; iKeyIndex < m_iNumberOfSets; iKeyIndex++)
                    {
                        oMmfWriter.Write(lStartPosition, oDesignData.Design[oDesignData.Key1[iKeyIndex]][0]);
                        oMmfWriter.Write(lStartPosition + 4, oDesignData.Design[oDesignData.Key1[iKeyIndex]][1]);
                        lStartPosition += 8;
                    }
                }

                string strConnectivityMessage = "";
                // Checked again with the version index so that any message is appended to
                // strResults; versions can fail here when m_bPermitIndeterminant is true.
                if (!CheckConnectivity(oDesignData, iVersion, ref strConnectivityMessage))
                    strResults += strConnectivityMessage;

                if (m_iNumberOfVersions >= 500 && oProgress != null && oProgress.CheckForCancel())
                    throw new Exception("The operation was canceled.");

            }
        }

        /// <summary>
        /// Fills Design with m_iNumberOfSets pairs and adds each pair to IndividualOneWay and
        /// IndividualTwoWay. Items are first arranged in SelectedItems. Pairs are then taken at
        /// distance 1 around that circular order, and afterwards at the distances from
        /// GetOrthogonalIntervalOrder, until enough sets exist or no distances remain.
        /// </summary>
        private void TwoWayComparisons(MaxDiffDesignData oDesignData)
        {
            int i, iItem, iTmp, iTmpTwoWay, iTmpCount, iMinCount, iLastCount, iInitialCountRuns;
            int[] ai;
            int jtmp, i1, i2, iIncr;

            oDesignData.SelectedItems.Clear();
            // With at least as many sets as items, the first pass uses every item twice, and items
            // are ordered by ascending IndividualOneWay count with ties shuffled.
            if (m_iNumberOfSets >= m_iNumberOfChoices)
            {
                iItem = 0;                    // Item is the index of the item being selected
                iMinCount = int.MaxValue;            // iMinCount is the current smallest count
                // iInitialCountRuns holds the count level already placed; each loop finds the
                // smallest count above it and places all items with that count. E.g. counts
                // [2,0,2,1] give item 1, then item 3, then items 0 and 2 in random order.
                iInitialCountRuns = -1;
                while (iItem < m_iNumberOfChoices)
                {
                    iTmpCount = 0;
                    iTmp = 0;

                    // Scan array to find items with minimum usage
                    for (i = 0; i < m_iNumberOfChoices; i++)
                    {
                        if (oDesignData.IndividualOneWay[i] < iMinCount && oDesignData.IndividualOneWay[i] > iInitialCountRuns)
                        {
                            iMinCount = oDesignData.IndividualOneWay[i];
                            iTmpCount = 1;
                            iTmp = i;
                        }
                        else if (oDesignData.IndividualOneWay[i] == iMinCount)
                        {
                            iTmpCount++;
                        }
                    }

                    // Randomize this group of items
                    if (iTmpCount > 1)
                    {
                        ai = new int[iTmpCount];
                        ai.Range();
                        ai.Shuffle(oDesignData.Random);

                        iTmpCount = 0;
                        for (iLastCount = 0; iLastCount < m_iNumberOfChoices; iLastCount++)
                        {
                            if (oDesignData.IndividualOneWay[iLastCount] == iMinCount)
                            {
                                // ai sends the k-th tied item to a random slot inside the block
                                // that starts at iItem.
                                oDesignData.SelectedItems[ai[iTmpCount] + iItem] = iLastCount;
                                iTmpCount++;
                            }
                        }

                        // The block just filled is then reordered by aggregate pair counts.
                        SetKeyForImprovedTwoWay(oDesignData, iTmpCount, iItem);
                    }
                    else if (iTmpCount == 1)
                    {
                        oDesignData.SelectedItems[iItem] = iTmp;
                    }

                    iItem += iTmpCount;
                    iInitialCountRuns = iMinCount;
                    iMinCount = int.MaxValue;
                }
            }
            else
            {
                // Otherwise the order is a random permutation of m_iNumberOfChoices entries.
                ai = new int[m_iNumberOfChoices];
                ai.Range();
                ai.Shuffle(oDesignData.Random);

                for (i = 0; i < m_iNumberOfChoices; i++)
                {
                    // Item i goes to position ai[i], so SelectedItems is a random permutation.
                    oDesignData.SelectedItems[ai[i]] = i;
                }
            }

            iTmpCount = 0;                     // iTmpCount is the total number of combinations
            // The first pass pairs each position with the next, wrapping the last back to the
            // first. For 4 items it gives S0-S1, S1-S2, S2-S3 and S3-S0, and it stops early once
            // m_iNumberOfSets pairs exist.
            for (iTmp = 0; iTmp < m_iNumberOfChoices && iTmpCount < m_iNumberOfSets; iTmpCount++, iTmp++)
            {
                iTmpTwoWay = iTmp + 1;
                if (iTmpTwoWay == m_iNumberOfChoices)
                    iTmpTwoWay = 0;
                oDesignData.IndividualOneWay[oDesignData.SelectedItems[iTmp]]++;
                oDesignData.IndividualOneWay[oDesignData.SelectedItems[iTmpTwoWay]]++;
                oDesignData.Design[iTmpCount][0] = oDesignData.SelectedItems[iTmp];
                oDesignData.Design[iTmpCount][1] = oDesignData.SelectedItems[iTmpTwoWay];
                UpdateTwoWay(oDesignData, 2, oDesignData.IndividualTwoWay, oDesignData.SelectedItems[iTmp], oDesignData.SelectedItems[iTmpTwoWay]);
            }

            // Distances for the later passes; for 5 items this array is [3, 2].
            int[] _oContrastOrder = new int[(m_iNumberOfChoices - 1) >> 1];
            GetOrthogonalIntervalOrder(_oContrastOrder);
            // Position order used within each pass; for 5 items it is [0, 2, 1, 3, 4].
            int[] _oContrastItemOrder = new int[m_iNumberOfChoices];
            GetOrthogonalOrder(_oContrastItemOrder);
            int iInterStart = 0;
            bool bTieBreaker = true;
            // When the set count is an even multiple of the item count, e.g. 10 sets over 5 items,
            // the first distance is skipped in every pass.
            bool bFinalPairTieBreaker = ((m_iNumberOfSets % m_iNumberOfChoices == 0) && IsNumberEven(m_iNumberOfSets)) ? true : false;

            while (iTmpCount < m_iNumberOfSets)
            {
                for (iIncr = 0; iIncr < ((m_iNumberOfChoices - 1) >> 1) && iTmpCount < m_iNumberOfSets; iIncr++)
                {
                    if (iIncr == 0 && bFinalPairTieBreaker)
                        continue;
                    jtmp = _oContrastOrder[iIncr];
                    oDesignData.Selected.Clear();
                    for (iTmp = 0; iTmp < m_iNumberOfChoices && iTmpCount < m_iNumberOfSets; iTmp++)
                    {
                        int j3 = 0;
                        int iSpread, k;

                        if (iInterStart != 0 && iTmpCount >= iInterStart)
                        {
                            j3 = -1;
                            k = iTmp;
                            iSpread = m_iNumberOfChoices >> 1;
                            if (k >= iSpread) { k -= iSpread; }
                            for (i = 0; i < iSpread; i++)
                            {
                                int iPartner = _oContrastItemOrder[iTmp + i] + jtmp;

                                if (iPartner >= m_iNumberOfChoices)
                                    iPartner -= m_iNumberOfChoices;

                                if (_oContrastItemOrder[iTmp + i] == k || iPartner == k)
                                {
                                    j3 = i;
                                    break;
                                }
                            }

                            if (j3 == -1)
                                throw new Exception("Internal wck error - jtmp = -1");
                        }

                        // i1 is the item at the chosen position, and i2 the item jtmp positions
                        // further round the circle, wrapping past the end; with 5 items, position
                        // 2 and distance 3 pair positions 2 and 0.
                        i1 = oDesignData.SelectedItems[_oContrastItemOrder[iTmp + j3]];
                        int i1tmp = _oContrastItemOrder[iTmp + j3] + jtmp;
                        if (i1tmp >= m_iNumberOfChoices)
                            i1tmp -= m_iNumberOfChoices;
                        i2 = oDesignData.SelectedItems[i1tmp];

                        // On the first distance, while bTieBreaker is true, a pair is dropped if
                        // either item was already used in this pass. For 6 items the first
                        // distance is 3, and this keeps 0-3, 1-4 and 2-5 once each instead of
                        // twice.
                        if (iIncr == 0 && ((oDesignData.Selected[i1] || oDesignData.Selected[i2]) && bTieBreaker))
                            continue;

                        oDesignData.Selected[i1] = true;
                        oDesignData.Selected[i2] = true;
                        oDesignData.IndividualOneWay[i1]++;
                        oDesignData.IndividualOneWay[i2]++;
                        oDesignData.Design[iTmpCount][0] = i1;
                        oDesignData.Design[iTmpCount][1] = i2;
                        UpdateTwoWay(oDesignData, 2, oDesignData.IndividualTwoWay, i1, i2);
                        iTmpCount++;
                    }
                }

                // All distances were used and sets are still missing. With an even item count, or
                // once the filter has already been lifted, this throws; with an odd count,
                // bTieBreaker is cleared and the next round runs without the filter.
                if (iIncr == ((m_iNumberOfChoices - 1) >> 1) && iTmpCount < m_iNumberOfSets)
                {
                    if (IsNumberEven(m_iNumberOfChoices) || bTieBreaker == false)
                    {
                        throw new Exception("Number of Pairs requested is greater than the number of possibilities!");
                    }
                    else
                    {
                        bTieBreaker = false;
                    }
                }
            }
        }

        /// <summary>
        /// Fills aiIntervalOrder, which must have length (n - 1) &gt;&gt; 1, from a spread order of
        /// n - 1 entries: entries at positions 1 through n - 3 that are below (n + 1) &gt;&gt; 1
        /// are kept and increased by 1. With three items the loop is empty, so distance 2 is added
        /// directly; any other count throws.
        /// </summary>
        private void GetOrthogonalIntervalOrder(int[] aiIntervalOrder)
        {
            int[] aiOrder = new int[m_iNumberOfChoices - 1];
            GetOrthogonalOrder(aiOrder);
            int iCnt = 0;
            for (int i0 = 1; i0 < m_iNumberOfChoices - 2; i0++)
            {
                if (aiOrder[i0] < ((m_iNumberOfChoices + 1) >> 1))
                {
                    aiIntervalOrder[iCnt++] = (aiOrder[i0] + 1);
                }
            }

            if (m_iNumberOfChoices == 3)
            {
                aiIntervalOrder[iCnt++] = 2;
            }

            if (iCnt != ((m_iNumberOfChoices - 1) >> 1))
            {
                throw new Exception("Internal error in GetOrthogonalIntervalOrder() wck 1");
            }
        }

        /// <summary>
        /// Fills aiOrder with each index below its length exactly once, visiting halves, then
        /// quarters, then eighths; for length 4 the result is [0, 2, 1, 3]. i1 is the number of
        /// rounds, the floor of log2 of the length plus one. Indices already flagged are skipped,
        /// and the final check throws if any was missed.
        /// </summary>
        private void GetOrthogonalOrder(int[] aiOrder)
        {
            bool[] abFlag = new bool[aiOrder.Length];
            int iCnt = aiOrder.Length;
            int i1 = 1;
            while ((iCnt >>= 1) > 0)
            {
                i1 = i1 + 1;
            }

            int i0 = 0;
            aiOrder[i0++] = 0;
            abFlag[0] = true;
            int i2 = 2;
            for (int i4 = 0; i4 < i1; i4++)
            {
                for (int i3 = 1; i3 < i2; i3 += 2)
                {
                    // i5 is the index at fraction i3 / 2^(i4+1) of the length, rounded down.
                    int i5 = (i3 * aiOrder.Length) >> (i4 + 1);
                    if (!abFlag[i5])
                    {
                        aiOrder[i0++] = i5;
                        abFlag[i5] = true;
                    }
                }
                i2 <<= 1;
            }

            if (i0 != aiOrder.Length)
            {
                throw new Exception("Internal error in GetOrthogonalOrder() wck 1");
            }
        }
        /*
        Instead of swapping among the first jumper, we go one to the right
        and check for the "best" solution. We then go out another iteration
        and check for the next best, and so on.
        */
        private void SetKeyForImprovedTwoWay(MaxDiffDesignData oDesignData, int iTmpCnt, int iCnt)
        {
            // Greedy reorder of the SelectedItems block of iTmpCnt entries starting at iCnt. A
            // block not at 0 is widened one slot to the left, so the item placed before it stays
            // fixed while its neighbour is also chosen. For each slot, a later entry is swapped in
            // next to the slot's item when its AggregateTwoWay count with that item is lower than
            // the best so far; e.g. with a-b at 4 and a-c at 1, [a, b, c] becomes [a, c, b].
            int iBestValueAggregate;

            if (iCnt != 0)
            {
                iCnt--;
                iTmpCnt++;
            }

            for (int i = 0; i < (iTmpCnt - 1); i++)
            {
                // Adjacent entries become pairs in the first pass of TwoWayComparisons, which is
                // why the neighbour slot is the one chosen.
                iBestValueAggregate = oDesignData.AggregateTwoWay[oDesignData.SelectedItems[i + iCnt]][oDesignData.SelectedItems[i + iCnt + 1]];

                for (int j = (i + 2); j < iTmpCnt; j++)
                {
                    int iJ_AggregateTwoWayValue = oDesignData.AggregateTwoWay[oDesignData.SelectedItems[i + iCnt]][oDesignData.SelectedItems[j + iCnt]];
                    if (iJ_AggregateTwoWayValue < iBestValueAggregate)
                    {
                        iBestValueAggregate = iJ_AggregateTwoWayValue;
                        oDesignData.SelectedItems.Swap(i + iCnt + 1, j + iCnt);
                    }
                }
            }
        }
    }
}
