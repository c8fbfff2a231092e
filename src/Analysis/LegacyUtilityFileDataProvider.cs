using System;
using BRASATEC.Data.Legacy;
using System.Collections.Generic;
using System.Linq;
using BRASATEC.Data.Conjoint;
using Attribute = BRASATEC.Data.Conjoint.Attribute;

namespace BRASATEC.Analysis {
    /// <summary>
    /// Loads a whole utility file into memory: attribute table from the header and one UtilityCase
    /// per respondent, keyed by ID as a string.
    /// </summary>
    public class LegacyUtilityFileDataProvider : IUtilityAttributeInfoProvider, IUtilityFileDataProvider, IIndividualUtilities, IUtilityDataProvider {

        private AttributeTable table = new AttributeTable();
        private Dictionary<string, UtilityCase> dicCases = new Dictionary<string, UtilityCase>();
        private string strDataFile;
        private bool bNoneParameter;

        private LegacyUtilityFileDataProvider() { }

        public static LegacyUtilityFileDataProvider Open(string strFile) {
            LegacyUtilityFileDataProvider provider = new LegacyUtilityFileDataProvider();
            provider.strDataFile = strFile;
            using(LegacyUtilityFileReader read = LegacyUtilityFileReader.Open(strFile)) {
                int iNumAttributes = 0;
                int[] aiNumLevels = null;
                AttributeCodingMethod[] aenumAttCodings = null;
                int[][] aaiInteractions = null;
                string[] astrLabels = null;
                bool bNoneOption = false;
                read.ReadHeader(ref iNumAttributes, ref aiNumLevels, ref aenumAttCodings, ref aaiInteractions, ref astrLabels, ref bNoneOption);
                provider.bNoneParameter = bNoneOption;

                IAttributeInfo info = provider.table;
                // iToken walks astrLabels in file order; only part-worth levels and linear
                // attributes take a label, in step with how the writer emits them.
                int iToken = 0;
                for(int i = 0; i < iNumAttributes; i++) {
                    switch(aenumAttCodings[i]) {
                        case AttributeCodingMethod.PartWorth: {
                            Attribute att = new Attribute();
                            att.Label = string.Format("Attribute{0}", i + 1);
                            att.CodingMethod = AttributeCodingMethod.PartWorth;
                            att.RankOrder = AttributeRankOrder.BestToWorst;
                            for (int j = 0; j < aiNumLevels[i]; j++)
                            {
                                AttributeLevel level = new AttributeLevel();
                                level.Label = astrLabels[iToken];
                                level.Value = j+1;
                                att.AddLevel(level);
                                iToken++;
                            }
                            info.AddAttribute(att);
                            break;
                        }
                        case AttributeCodingMethod.Linear: {
                            Attribute att = new Attribute();
                            // A linear attribute's single label becomes the attribute label, and
                            // its levels are numbered 1..n.
                            att.Label = astrLabels[iToken++];
                            att.CodingMethod = AttributeCodingMethod.Linear;
                            att.RankOrder = AttributeRankOrder.BestToWorst;
                            for (int j = 0; j < aiNumLevels[i]; j++) {
                                AttributeLevel level = new AttributeLevel();
                                level.Label = string.Format("Level{0}", j+1);
                                level.Value = j + 1;
                                att.AddLevel(level);
                            }
                            info.AddAttribute(att);
                            break;
                        }
                        case AttributeCodingMethod.Excluded: {
                            Attribute att = new Attribute();
                            att.Label = string.Format("Attribute{0}", i + 1);
                            att.CodingMethod = AttributeCodingMethod.Excluded;
                            att.RankOrder = AttributeRankOrder.BestToWorst;
                            for (int j = 0; j < aiNumLevels[i]; j++) {
                                AttributeLevel level = new AttributeLevel();
                                level.Label = string.Format("Level{0}", j + 1);
                                level.Value = j + 1;
                                att.AddLevel(level);
                            }
                            info.AddAttribute(att);
                            break;
                        }
                    }
                }
                for(int i = 0; i < aaiInteractions.RowCount(); i++) {
                    info.AddInteraction(aaiInteractions[i][0], aaiInteractions[i][1]);
                }

                int iRespID = 0;
                double dFit = 0;
                int iNumUtilities = 0;
                double[] adCodingUtilities = null;
                double[] adUtilities = null;
                // A repeated respondent ID overwrites the earlier case, so the last record with
                // that ID wins.
                while(read.ReadNextRespondent(ref iRespID, ref dFit, ref iNumUtilities, ref adCodingUtilities, ref adUtilities)) {
                    UtilityCase utility = new UtilityCase();
                    utility.ID = iRespID.ToString();
                    utility.UtilityFit = dFit;
                    // Every respondent gets weight 1; the file holds no weights.
                    utility.Weight = 1;
                    // The utilities are stored as read; adCodingUtilities is not used.
                    utility.Utilities = adUtilities;
                    provider.dicCases[utility.ID] = utility;
                }
            }
            return provider;
        }
        
        string IUtilityDataProvider.Name {
            get { return "Valletec Software HB Utilities"; }
        }

        UtilityProviderType IUtilityDataProvider.ProviderType {
            get { return UtilityProviderType.File; }
        }

        UtilityType IUtilityDataProvider.UtilityType {
            get { return UtilityType.Individual; }
        }

        bool IUtilityDataProvider.SupportsFitStatistic {
            get { return true; }
        }

        string IUtilityFileDataProvider.FileFilter {
            get { return LegacyUtilityFileReader.FileFilter; }
        }

        bool IUtilityAttributeInfoProvider.SupportsAttributeLabels {
            get { return false; }
        }

        bool IUtilityAttributeInfoProvider.SupportsLevelLabels {
            get { return true; }
        }

        bool IUtilityAttributeInfoProvider.SupportsLevelValues {
            get { return false; }
        }

        bool IUtilityAttributeInfoProvider.SupportsEffects {
            get { return true; }
        }

        bool IUtilityAttributeInfoProvider.ContainsNoneParameter {
            get { return bNoneParameter; }
        }

        string IUtilityFileDataProvider.DataFile {
            get { return strDataFile; }
        }

        IEnumerable<string> IIndividualUtilities.RespondentIDs {
            get { return dicCases.Keys; }
        }

        IAttributeInfo IUtilityAttributeInfoProvider.GetAttributeInfo() {
            return table;
        }

        int IIndividualUtilities.RespondentCount {
            get { return dicCases.Count; }
        }

        bool IIndividualUtilities.IsRespondentAvailable(string strID) {
            return dicCases.ContainsKey(strID);
        }

        UtilityCase IIndividualUtilities.GetRespondent(string strID) {
            if(dicCases.ContainsKey(strID)) {
                return dicCases[strID];
            }
            throw new Exception(string.Format("The respondent '{0}' does not exist in the utility run.", strID));
        }

        UtilityCase IIndividualUtilities.GetRespondent(int idx) {
            // The position follows the dictionary's key order; an idx out of range throws
            // IndexOutOfRangeException before the lookup.
            string strID = dicCases.Keys.ToArray()[idx];
            if(dicCases.ContainsKey(strID)) {
                return dicCases[strID];
            }
            throw new Exception(string.Format("The respondent '{0}' does not exist in the utility run.", strID));
        }

    }
}
