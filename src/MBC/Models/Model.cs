/*
 * Stores the model for one dependent variable: an ordered list of variable specifications, a
 * constraint list, logit and HB settings, and a flag for an alternative-specific constant, all
 * round-tripped through XML by the public properties. Each mutator edits the spec list, then calls
 * SetDirty and raises ModelChanged. The nested settings objects feed their own dirty events into
 * SetDirty through handlers attached in the constructor and again in each property setter. A spec
 * is either plain (one independent variable predicting a list of dependent categories) or a group
 * (several variables, each mapped to one category), and index-based accessors throw when used on
 * the wrong kind. Collapse and uncollapse convert between the two kinds, the Dependencies region
 * reacts to variable changes made elsewhere, and HtmlReport and QueryErrors read the resulting
 * state.
 */
using System;
using System.Runtime.InteropServices;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.Win32;
using System.Collections.Generic;
using BRASATEC.Data.MBC;
using BRASATEC.Data.Conjoint;
using BRASATEC.Data.HB;
using BRASATEC.Data;
using BRASATEC.MBC.Build;
using BRASATEC.MBC.HB;
using BRASATEC.MBC.Logit;
using BRASATEC.Application;

namespace BRASATEC.MBC.Models
{
    /// <summary>
    /// Index-based members address specs by their position in lstVariables, which shifts on
    /// removal, collapsing and uncollapsing. ID-based members find a spec by its GUID string, which
    /// survives swaps but not the replacements made by SetVariableSpec, CollapseVariables or
    /// UncollapseVariables, because these build new specs with fresh IDs.
    /// </summary>
    public class Model : IModel, IConstraintDataProvider, IBuildModelInfoProvider, ISupportDirtyEvents, ISupportErrorQueries
    {
        /// <summary>
        /// One row of the model. Whether it is a group is derived only from how many independent
        /// variables it holds, so a labelled spec holding a single variable behaves as a plain spec
        /// everywhere. The same list stores a plain spec's predicted categories and a group's
        /// per-variable mapping.
        /// </summary>
        public class VariableSpec : IEqualityComparer<VariableSpec>
        {
            public string ID { get; set; }
            public string Label { get; set; }
            public AttributeCodingMethod Coding { get; set; }
            /// <summary>
            /// More than one independent variable makes a group; zero or one makes a plain spec,
            /// including the empty placeholder.
            /// </summary>
            public bool IsGroup { get { return lstIVs.Count > 1; } }

            /// <summary>
            /// Plain-spec view of the variable list. The getter reads element 0, so it throws on a
            /// spec whose list is empty, such as one made by the parameterless constructor before
            /// anything is assigned. The setter replaces the whole list, which turns a group back
            /// into a plain spec.
            /// </summary>
            [XmlIgnore]
            public int IndependentVariable
            {
                get { return lstIVs[0]; }
                set
                {
                    lstIVs.Clear();
                    lstIVs.Add(value);
                }
            }

            /// <summary>
            /// Serialized as one repeated element per variable; a null value from the serializer or
            /// a caller leaves the list empty. The getter returns a fresh array, so editing it does
            /// not change the spec.
            /// </summary>
            [XmlElement("IndependentVariable")]
            public int[] IndependentVariables
            {
                get { return lstIVs.ToArray(); }
                set 
                { 
                    lstIVs.Clear(); 
                    if (value != null) lstIVs.AddRange(value); 
                }
            }

            /// <summary>
            /// For a plain spec these are indexes of the dependent-variable categories it predicts;
            /// for a group, element j is the category paired with IndependentVariables[j]. The
            /// getter returns a copy and a null value is stored as empty.
            /// </summary>
            [XmlElement("DependentCategory")]
            public int[] DependentCategories
            {
                get { return lstDVCats.ToArray(); }
                set 
                { 
                    lstDVCats.Clear(); 
                    if (value != null) lstDVCats.AddRange(value); 
                }
            }

            /// <summary>
            /// Same storage as DependentCategories under its group name; it is excluded from XML so
            /// the values are written only once.
            /// </summary>
            [XmlIgnore]
            public int[] CategoryMapping
            {
                get { return DependentCategories; }
                set { DependentCategories = value; }
            }

            private List<int> lstIVs = new List<int>();
            private List<int> lstDVCats = new List<int>();

            /// <summary>
            /// XmlSerializer needs a public parameterless constructor; a deserialized ID element
            /// overwrites the GUID assigned here. The spec starts with no variables, so
            /// IndependentVariable cannot be read until one is set.
            /// </summary>
            public VariableSpec()
            {
                ID = Guid.NewGuid().ToString();
                Label = string.Empty;
                Coding = AttributeCodingMethod.Linear;                
            }

            /// <summary>
            /// Builds a plain spec. AddVariableSpec(int) passes -1 and null to create the empty
            /// placeholder that XmlVariableSpecs, RemoveEmptyVariableSpecs and QueryErrors
            /// recognise.
            /// </summary>
            public VariableSpec(int var, AttributeCodingMethod coding, int[] categories)
            {
                ID = Guid.NewGuid().ToString();
                Label = string.Empty;
                IndependentVariable = var;
                Coding = coding;
                DependentCategories = categories;
            }

            /// <summary>
            /// Builds a group; the mapping is stored through CategoryMapping so it pairs
            /// positionally with vars. Passing a single variable yields a plain spec despite the
            /// label.
            /// </summary>
            public VariableSpec(string label, int[] vars, AttributeCodingMethod coding, int[] mapping)
            {
                ID = Guid.NewGuid().ToString();
                Label = label;
                IndependentVariables = vars;
                Coding = coding;
                CategoryMapping = mapping;
            }

            /// <summary>
            /// The ID takes part in the comparison, so two specs with identical content but
            /// separately generated GUIDs are not equal.
            /// </summary>
            public bool Equals(VariableSpec x, VariableSpec y)
            {
                if (string.Compare(x.ID, y.ID) != 0) return false;
                if (string.Compare(x.Label, y.Label) != 0) return false;
                if (x.Coding != y.Coding) return false;
                if (!x.lstIVs.Compare(y.lstIVs)) return false;
                if (!x.lstDVCats.Compare(y.lstDVCats)) return false;
                return true;
            }

            public int GetHashCode(VariableSpec obj)
            {
                return obj.GetHashCode();
            }
        }
        
        /// <summary>
        /// Placeholders are dropped when saving: any spec with no variables or with a -1 among them
        /// is filtered out. For example, a list of [IV 3 predicting {0}, placeholder -1] writes
        /// only the first spec. The setter replaces the whole list without raising dirty or change
        /// events.
        /// </summary>
        [XmlElement("VariableSpec")]
        public VariableSpec[] XmlVariableSpecs
        {
            get { return lstVariables.Where(v => v.IndependentVariables.Length > 0 && !v.IndependentVariables.Contains(-1)).ToArray(); }
            set
            {
                lstVariables.Clear();
                if (value != null) lstVariables.AddRange(value);
            }
        }

        /// <summary>
        /// The serializer assigns a new ConstraintInfo here, and the handler attached in the
        /// constructor stays on the old object, so the dirty handler is attached again to the new
        /// one. A null value is replaced by an empty ConstraintInfo. Only transitions to dirty are
        /// forwarded; a child becoming clean does not clear this model.
        /// </summary>
        [XmlElement("Constraints")]
        public ConstraintInfo XmlConstraints
        {
            get { return oConstraintList; }
            set 
            { 
                if (value != null) oConstraintList = value; else oConstraintList = new ConstraintInfo();
                oConstraintList.DirtyChanged += (sender, e) => { if (e.IsDirty) SetDirty(); };
            }
        }

        /// <summary>
        /// Attaches the dirty forwarder to each assigned object; a null value throws when the
        /// handler is attached. The object previously held keeps its handler.
        /// </summary>
        public LogitProjectSettings LogitSettings
        {
            get { return oLogitSettings; }
            set
            {
                oLogitSettings = value;
                oLogitSettings.DirtyChanged += (sender, e) => { if (e.IsDirty) SetDirty(); };
            }
        }

        /// <summary>
        /// Works like LogitSettings: the new object's dirty transitions mark this model dirty, and
        /// null throws on subscription.
        /// </summary>
        public HBProjectSettings HBSettings
        {
            get { return oHBSettings; }
            set
            {
                oHBSettings = value;
                oHBSettings.DirtyChanged += (sender, e) => { if (e.IsDirty) SetDirty(); };
            }
        }
        
        /// <summary>
        /// Spec order matters: positions here are the indexes that every index-based method,
        /// SwapVariableSpec and the aiVariables arguments of the collapse methods refer to.
        /// </summary>
        private List<VariableSpec> lstVariables = new List<VariableSpec>();
        private ConstraintInfo oConstraintList = new ConstraintInfo();
        private LogitProjectSettings oLogitSettings = new LogitProjectSettings();
        private HBProjectSettings oHBSettings = new HBProjectSettings();

        /// <summary>
        /// Because the backing field starts false, assigning true goes through SetDirty, so a newly
        /// built Model reports IsDirty true until ClearDirty is called; no DirtyChanged handler can
        /// be attached yet to hear it.
        /// </summary>
        public Model()
        {
            IncludeAlternativeSpecificConstant = true;
            
            // Forwards dirty transitions from the default child objects; objects assigned later
            // through the properties get their own handler there.
            oConstraintList.DirtyChanged += (sender, e) => { if (e.IsDirty) SetDirty(); };
            oLogitSettings.DirtyChanged += (sender, e) => { if (e.IsDirty) SetDirty(); };
            oHBSettings.DirtyChanged += (sender, e) => { if (e.IsDirty) SetDirty(); };
        }

        /// <summary>
        /// Index of the dependent variable. It selects which offstate changes are honoured, which
        /// variable's category labels HtmlReport uses, and the label in every QueryErrors message.
        /// </summary>
        public int DependentVariable { get; set; }
        /// <summary>
        /// A change marks the model dirty, so the project sees the General tab's check box.
        /// </summary>
        public bool IncludeAlternativeSpecificConstant
        {
            get { return bIncludeAlternativeSpecificConstant; }
            // Only an actual change of value marks the model dirty, so repeated assignments of the
            // same value raise no events.
            set { if (bIncludeAlternativeSpecificConstant != value) { bIncludeAlternativeSpecificConstant = value; SetDirty(); } }
        }
        private bool bIncludeAlternativeSpecificConstant;
        /// <summary>
        /// Counts placeholders and groups alike, one per list entry.
        /// </summary>
        public int NumVariableSpecs { get { return lstVariables.Count; } }                

        /// <summary>
        /// Appends iNumToAdd empty placeholders, raising DirtyChanged and ModelChanged once per
        /// placeholder rather than once per call. Zero or a negative count adds nothing and returns
        /// whatever IsDirty already was; otherwise the result is always true.
        /// </summary>
        public bool AddVariableSpec(int iNumToAdd)
        {
            for (int i = 0; i < iNumToAdd; i++)
            {
                lstVariables.Add(new VariableSpec(-1, AttributeCodingMethod.Linear, null));
                SetDirty();
                if (eventModelChanged != null) eventModelChanged(this, EventArgs.Empty);
            }
            return IsDirty;
        }

        /// <summary>
        /// Appends a plain spec at the end without checking the variable index or the categories
        /// against any variable information.
        /// </summary>
        public bool AddVariableSpec(int iIndependentVariable, AttributeCodingMethod enumCoding, int[] aiCategories)
        {
            lstVariables.Add(new VariableSpec(iIndependentVariable, enumCoding, aiCategories));
            SetDirty();
            if (eventModelChanged != null) eventModelChanged(this, EventArgs.Empty);
            return IsDirty;            
        }

        /// <summary>
        /// Appends a group at the end; no label uniqueness or coding check is made here, unlike
        /// CollapseVariables.
        /// </summary>
        public bool AddVariableSpec(string strLabel, int[] aiIndependentVariables, AttributeCodingMethod enumCoding, int[] aiMapping)
        {
            lstVariables.Add(new VariableSpec(strLabel, aiIndependentVariables, enumCoding, aiMapping));
            SetDirty();
            if (eventModelChanged != null) eventModelChanged(this, EventArgs.Empty);
            return IsDirty;
        }

        /// <summary>
        /// Specs after idx move down one position, so index-based references held by callers shift.
        /// </summary>
        public bool RemoveVariableSpec(int idx)
        {
            if (idx < 0 || idx >= lstVariables.Count) throw new ArgumentException();
            lstVariables.RemoveAt(idx);
            SetDirty();
            if (eventModelChanged != null) eventModelChanged(this, EventArgs.Empty);
            return IsDirty;
        }

        /// <summary>
        /// Uses the inverse of the XmlVariableSpecs filter. Dirty and change events are raised even
        /// when nothing was removed.
        /// </summary>
        public bool RemoveEmptyVariableSpecs()
        {
            lstVariables.RemoveAll(v => v.IndependentVariables.Length == 0 || v.IndependentVariables.Contains(-1));
            SetDirty();
            if (eventModelChanged != null) eventModelChanged(this, EventArgs.Empty);
            return IsDirty;
        }

        /// <summary>
        /// Marks the model dirty and raises ModelChanged even when a equals b.
        /// </summary>
        public bool SwapVariableSpec(int a, int b)
        {
            if (a < 0 || a >= lstVariables.Count) throw new ArgumentException();
            if (b < 0 || b >= lstVariables.Count) throw new ArgumentException();
            VariableSpec v = lstVariables[a];
            lstVariables[a] = lstVariables[b];
            lstVariables[b] = v;
            SetDirty();
            if (eventModelChanged != null) eventModelChanged(this, EventArgs.Empty);
            return IsDirty;
        }

        public bool IsGroup(int idx)
        {
            if (idx < 0 || idx >= lstVariables.Count) throw new ArgumentException();
            return lstVariables[idx].IsGroup;
        }

        /// <summary>
        /// Returns copies of the arrays through the ref parameters; editing them does not change
        /// the spec. Calling this on a group throws instead of truncating it to its first variable.
        /// </summary>
        public void GetVariableSpec(int idx, 
            ref int iIndependentVariable, ref AttributeCodingMethod enumCoding, ref int[] aiCategories)
        {
            if (idx < 0 || idx >= lstVariables.Count) throw new ArgumentException();
            if (lstVariables[idx].IsGroup) throw new Exception("Attempted to get variable spec for a group as a non-group.  Please contact Contoso Research.");
            iIndependentVariable = lstVariables[idx].IndependentVariable;
            enumCoding = lstVariables[idx].Coding;
            aiCategories = lstVariables[idx].DependentCategories;
        }

        /// <summary>
        /// Group counterpart of the plain getter; the mapping and variable arrays are copies
        /// aligned by position.
        /// </summary>
        public void GetVariableSpec(int idx,
            ref string strLabel, ref int[] aiIndependentVariables, ref AttributeCodingMethod enumCoding, ref int[] aiMapping)
        {
            if (idx < 0 || idx >= lstVariables.Count) throw new ArgumentException();
            if (!lstVariables[idx].IsGroup) throw new Exception("Attempted to get variable spec for a non-group as a group.  Please contact Contoso Research.");
            strLabel = lstVariables[idx].Label;
            aiIndependentVariables = lstVariables[idx].IndependentVariables;
            enumCoding = lstVariables[idx].Coding;
            aiMapping = lstVariables[idx].CategoryMapping;
        }

        /// <summary>
        /// Plain specs also carry a label, usually empty, but it can be read only through
        /// GetVariableSpecLabels.
        /// </summary>
        public string GetVariableSpecLabel(int idx)
        {
            if (idx < 0 || idx >= lstVariables.Count) throw new ArgumentException();
            if (!lstVariables[idx].IsGroup) throw new Exception("Attempted to get variable spec for a non-group as a group.  Please contact Contoso Research.");
            return lstVariables[idx].Label;
        }

        /// <summary>
        /// Requires a plain spec with a variable set; a spec with an empty variable list throws
        /// from the IndependentVariable getter.
        /// </summary>
        public int GetVariableSpecVariable(int idx)
        {
            if (idx < 0 || idx >= lstVariables.Count) throw new ArgumentException();
            if (lstVariables[idx].IsGroup) throw new Exception("Attempted to get variable spec for a group as a non-group.  Please contact Contoso Research.");
            return lstVariables[idx].IndependentVariable;
        }

        public int[] GetVariableSpecVariables(int idx)
        {
            if (idx < 0 || idx >= lstVariables.Count) throw new ArgumentException();
            if (!lstVariables[idx].IsGroup) throw new Exception("Attempted to get variable spec for a non-group as a group.  Please contact Contoso Research.");
            return lstVariables[idx].IndependentVariables;
        }

        /// <summary>
        /// Valid for both plain specs and groups.
        /// </summary>
        public AttributeCodingMethod GetVariableSpecCoding(int idx)
        {
            if (idx < 0 || idx >= lstVariables.Count) throw new ArgumentException();
            return lstVariables[idx].Coding; 
        }

        public int[] GetVariableSpecCategories(int idx)
        {
            if (idx < 0 || idx >= lstVariables.Count) throw new ArgumentException();
            if (lstVariables[idx].IsGroup) throw new Exception("Attempted to get variable spec for a group as a non-group.  Please contact Contoso Research.");
            return lstVariables[idx].DependentCategories;
        }

        public int[] GetVariableSpecMapping(int idx)
        {
            if (idx < 0 || idx >= lstVariables.Count) throw new ArgumentException();
            if (!lstVariables[idx].IsGroup) throw new Exception("Attempted to get variable spec for a non-group as a group.  Please contact Contoso Research.");
            return lstVariables[idx].CategoryMapping;
        }

        /// <summary>
        /// When the spec at idx is a group, it is replaced outright by a new plain spec with a new
        /// GUID, so ID-based lookups on the old ID stop finding it. Otherwise each field is
        /// compared and updated separately, so one call can raise up to three ModelChanged events.
        /// </summary>
        public bool SetVariableSpec(int idx,
            int iIndependentVariable, AttributeCodingMethod enumCoding, int[] aiCategories)
        {
            if (idx < 0 || idx >= lstVariables.Count) throw new ArgumentException();
            if (lstVariables[idx].IsGroup)
            {
                lstVariables[idx] = new VariableSpec(iIndependentVariable, enumCoding, aiCategories);
                SetDirty();
                if (eventModelChanged != null) eventModelChanged(this, EventArgs.Empty);
            }
            else
            {                
                if (iIndependentVariable != lstVariables[idx].IndependentVariable)
                {
                    lstVariables[idx].IndependentVariable = iIndependentVariable;
                    SetDirty();
                    if (eventModelChanged != null) eventModelChanged(this, EventArgs.Empty);
                }
                if (enumCoding != lstVariables[idx].Coding)
                {
                    lstVariables[idx].Coding = enumCoding;
                    SetDirty();
                    if (eventModelChanged != null) eventModelChanged(this, EventArgs.Empty);
                }
                if (!aiCategories.Compare(lstVariables[idx].DependentCategories))
                {
                    lstVariables[idx].DependentCategories = aiCategories;
                    SetDirty();
                    if (eventModelChanged != null) eventModelChanged(this, EventArgs.Empty);
                }
            }
            return IsDirty;
        }

        /// <summary>
        /// Mirror of the plain setter: a plain spec is replaced by a new group with a new GUID,
        /// while an existing group is updated field by field with one event per changed field.
        /// </summary>
        public bool SetVariableSpec(int idx,
            string strLabel, int[] aiIndependentVariables, AttributeCodingMethod enumCoding, int[] aiMapping)
        {
            if (idx < 0 || idx >= lstVariables.Count) throw new ArgumentException();
            if (!lstVariables[idx].IsGroup)
            {
                lstVariables[idx] = new VariableSpec(strLabel, aiIndependentVariables, enumCoding, aiMapping);
                SetDirty();
                if (eventModelChanged != null) eventModelChanged(this, EventArgs.Empty);
            }
            else
            {
                if (strLabel != lstVariables[idx].Label)
                {
                    lstVariables[idx].Label = strLabel;
                    SetDirty();
                    if (eventModelChanged != null) eventModelChanged(this, EventArgs.Empty);
                }
                if (!aiIndependentVariables.Compare(lstVariables[idx].IndependentVariables))
                {
                    // If the new array holds a single variable, IsGroup becomes false and the spec
                    // is treated as plain from then on, keeping its label and mapping.
                    lstVariables[idx].IndependentVariables = aiIndependentVariables;
                    SetDirty();
                    if (eventModelChanged != null) eventModelChanged(this, EventArgs.Empty);
                }
                if (enumCoding != lstVariables[idx].Coding)
                {
                    lstVariables[idx].Coding = enumCoding;
                    SetDirty();
                    if (eventModelChanged != null) eventModelChanged(this, EventArgs.Empty);
                }
                if (!aiMapping.Compare(lstVariables[idx].CategoryMapping))
                {
                    lstVariables[idx].CategoryMapping = aiMapping;
                    SetDirty();
                    if (eventModelChanged != null) eventModelChanged(this, EventArgs.Empty);
                }
            }
            return IsDirty;
        }

        /// <summary>
        /// Plain-spec-only setter for the variable; the coding and predicted categories are left as
        /// they are.
        /// </summary>
        public bool SetVariableSpecVariable(int idx, int iIndependentVariable)
        {
            if (idx < 0 || idx >= lstVariables.Count) throw new ArgumentException();
            if (lstVariables[idx].IsGroup) throw new Exception("Attempted to get variable spec for a group as a non-group.  Please contact Contoso Research.");
            if (iIndependentVariable != lstVariables[idx].IndependentVariable)
            {
                lstVariables[idx].IndependentVariable = iIndependentVariable;
                SetDirty();
                if (eventModelChanged != null) eventModelChanged(this, EventArgs.Empty);
            }
            return IsDirty;
        }

        /// <summary>
        /// Group-only setter; the mapping is not resized, so callers must keep it aligned with the
        /// new variable list.
        /// </summary>
        public bool SetVariableSpecVariable(int idx, int[] aiIndependentVariables)
        {
            if (idx < 0 || idx >= lstVariables.Count) throw new ArgumentException();
            if (!lstVariables[idx].IsGroup) throw new Exception("Attempted to get variable spec for a non-group as a group.  Please contact Contoso Research.");
            if (!aiIndependentVariables.Compare(lstVariables[idx].IndependentVariables))
            {
                lstVariables[idx].IndependentVariables = aiIndependentVariables;
                SetDirty();
                if (eventModelChanged != null) eventModelChanged(this, EventArgs.Empty);
            }
            return IsDirty;
        }

        /// <summary>
        /// Updates variable and coding independently, so one call can raise two change events.
        /// </summary>
        public bool SetVariableSpecVariable(int idx, int iIndependentVariable, AttributeCodingMethod enumCoding)
        {
            if (idx < 0 || idx >= lstVariables.Count) throw new ArgumentException();
            if (lstVariables[idx].IsGroup) throw new Exception("Attempted to get variable spec for a group as a non-group.  Please contact Contoso Research.");
            if (iIndependentVariable != lstVariables[idx].IndependentVariable)
            {
                lstVariables[idx].IndependentVariable = iIndependentVariable;
                SetDirty();
                if (eventModelChanged != null) eventModelChanged(this, EventArgs.Empty);
            }
            if (enumCoding != lstVariables[idx].Coding)
            {
                lstVariables[idx].Coding = enumCoding;
                SetDirty();
                if (eventModelChanged != null) eventModelChanged(this, EventArgs.Empty);
            }
            return IsDirty;
        }

        /// <summary>
        /// Group form of the variable-and-coding setter; each changed field raises its own event.
        /// </summary>
        public bool SetVariableSpecVariable(int idx, int[] aiIndependentVariables, AttributeCodingMethod enumCoding)
        {
            if (idx < 0 || idx >= lstVariables.Count) throw new ArgumentException();
            if (!lstVariables[idx].IsGroup) throw new Exception("Attempted to get variable spec for a non-group as a group.  Please contact Contoso Research.");
            if (!aiIndependentVariables.Compare(lstVariables[idx].IndependentVariables))
            {
                lstVariables[idx].IndependentVariables = aiIndependentVariables;
                SetDirty();
                if (eventModelChanged != null) eventModelChanged(this, EventArgs.Empty);
            }
            if (enumCoding != lstVariables[idx].Coding)
            {
                lstVariables[idx].Coding = enumCoding;
                SetDirty();
                if (eventModelChanged != null) eventModelChanged(this, EventArgs.Empty);
            }
            return IsDirty;
        }

        /// <summary>
        /// Applies to both spec kinds without any compatibility check; for groups, callers use
        /// CanChangeCollapsedCoding first.
        /// </summary>
        public bool SetVariableSpecCoding(int idx, AttributeCodingMethod enumCoding)
        {
            if (idx < 0 || idx >= lstVariables.Count) throw new ArgumentException();
            if (enumCoding != lstVariables[idx].Coding)
            {
                lstVariables[idx].Coding = enumCoding;
                SetDirty();
                if (eventModelChanged != null) eventModelChanged(this, EventArgs.Empty);
            }
            return IsDirty;
        }

        /// <summary>
        /// Plain-spec-only; groups must use SetVariableSpecMapping.
        /// </summary>
        public bool SetVariableSpecCategories(int idx, int[] aiCategories)
        {
            if (idx < 0 || idx >= lstVariables.Count) throw new ArgumentException();
            if (lstVariables[idx].IsGroup) throw new Exception("Attempted to get variable spec for a group as a non-group.  Please contact Contoso Research.");
            if (!aiCategories.Compare(lstVariables[idx].DependentCategories))
            {
                lstVariables[idx].DependentCategories = aiCategories;
                SetDirty();
                if (eventModelChanged != null) eventModelChanged(this, EventArgs.Empty);
            }
            return IsDirty;
        }

        /// <summary>
        /// Group-only; the array is stored as given, without checking its length against the
        /// group's variables.
        /// </summary>
        public bool SetVariableSpecMapping(int idx, int[] aiMapping)
        {
            if (idx < 0 || idx >= lstVariables.Count) throw new ArgumentException();
            if (!lstVariables[idx].IsGroup) throw new Exception("Attempted to get variable spec for a non-group as a group.  Please contact Contoso Research.");
            if (!aiMapping.Compare(lstVariables[idx].CategoryMapping))
            {
                lstVariables[idx].CategoryMapping = aiMapping;
                SetDirty();
                if (eventModelChanged != null) eventModelChanged(this, EventArgs.Empty);
            }
            return IsDirty;
        }

        /// <summary>
        /// The query is lazy and is bound to the list instance current at call time.
        /// CollapseVariables swaps in a new list, so an enumerable obtained before a collapse keeps
        /// reading the old one.
        /// </summary>
        public IEnumerable<string> GetVariableSpecLabels(bool bIncludeNonGroups)
        {
            if (bIncludeNonGroups)
            {
                return lstVariables.Select(v => v.Label);
            }
            else
            {
                return lstVariables.Where(v => v.IsGroup).Select(v => v.Label);
            }
        }

        /// <summary>
        /// The label check runs over every spec, and plain specs usually have an empty label, so an
        /// empty strLabel is rejected whenever any such spec exists. An unused label falls through
        /// to the structural checks.
        /// </summary>
        public string CanCollapseVariables(IVariableInfo varinfo, string strLabel, params int[] aiVariables)
        {
            if (lstVariables.Where(g => g.Label == strLabel).Count() > 0)
                return "A group with this label already exists.";
            else return CanCollapseVariables(varinfo, aiVariables);
        }

        public string CanCollapseVariables(IVariableInfo varinfo, params int[] aiVariables)
        {
            // aiVariables holds list positions, not variable numbers; positions that match no spec
            // are ignored, and matches are sorted by variable number. If nothing matches, the
            // coding check below sees zero distinct codings and rejects the request. Sorting reads
            // IndependentVariable, which throws for a spec with an empty variable list.
            VariableSpec[] v = lstVariables.Where((s, i) => aiVariables.Contains(i)).OrderBy(s => s.IndependentVariable).ToArray();

            if (v.Select(s => s.Coding).Distinct().Count() != 1)
                return "All variables in the group must have the same coding.";
            
            // Category counts matter only for PartWorth coding; other codings allow variables with
            // different numbers of categories.
            if (v[0].Coding == AttributeCodingMethod.PartWorth && v.Select(s => varinfo.GetVariableCategoryCount(s.IndependentVariable)).Distinct().Count() != 1)
                return "All variables in the group must have the same number of categories.";
            
            // Each member must predict exactly one category, because that single category becomes
            // its entry in the group mapping.
            if (v.Where(s => s.DependentCategories.Length != 1).Count() > 0)
                return "All variables must predict a single category.";

            // Categories must also differ. For example, specs at positions 0 and 2 with variables
            // 5 and 3, both Linear, predicting {1} and {2}, pass every check and the method
            // returns an empty string.
            if (v.Select(s => s.DependentCategories[0]).Distinct().Count() != v.Length)
                return "Variables in the group cannot predict the same categories.";

            return string.Empty;
        }

        /// <summary>
        /// Only a change to PartWorth can be refused, and only when the group's variables have
        /// different category counts according to varinfo. Every other coding is accepted.
        /// </summary>
        public bool CanChangeCollapsedCoding(IVariableInfo varinfo, int idx, AttributeCodingMethod coding)
        {
            if (idx < 0 || idx >= lstVariables.Count) throw new ArgumentException();
            if (!lstVariables[idx].IsGroup) throw new Exception("Attempted to get variable spec for a non-group as a group.  Please contact Contoso Research.");

            // all variables in the group must have the same count if converting to part-worth
            if (coding == AttributeCodingMethod.PartWorth && lstVariables[idx].IndependentVariables.Select(v => varinfo.GetVariableCategoryCount(v)).Distinct().Count() != 1)
                return false;

            return true;
        }

        /// <summary>
        /// Runs the same checks as CanCollapseVariables and throws their message as an exception,
        /// so callers can test first to avoid the throw.
        /// </summary>
        public bool CollapseVariables(IVariableInfo varinfo, string strLabel, params int[] aiVariables)
        {
            string str = CanCollapseVariables(varinfo, strLabel, aiVariables);
            if (!string.IsNullOrEmpty(str)) throw new Exception(str);
            // Repeats the selection and ordering used by the check, so the group's variables are
            // in ascending variable order. With the example pair this gives variables [3,5] and
            // mapping [2,1].
            VariableSpec[] v = lstVariables.Where((s, i) => aiVariables.Contains(i)).OrderBy(s => s.IndependentVariable).ToArray();
            int[] mapping = new int[v.Length];
            for (int i = 0; i < mapping.Length; i++)
                mapping[i] = v[i].DependentCategories[0];
            VariableSpec vs = new VariableSpec(strLabel, v.Select(s => s.IndependentVariable).ToArray(), v[0].Coding, mapping);
            // Removal is by position and builds a new list instance, so the remaining specs close
            // up and the new group is appended at the end with a new GUID.
            lstVariables = lstVariables.Where((s, i) => !aiVariables.Contains(i)).ToList();
            lstVariables.Add(vs);
            SetDirty();
            if (eventModelChanged != null) eventModelChanged(this, EventArgs.Empty);
            return IsDirty;
        }

        /// <summary>
        /// The label is matched against every spec, not only groups, so an empty label usually
        /// matches several plain specs and throws. Each member becomes a new plain spec appended at
        /// the end, with a new GUID, an empty label, the group's coding and its one mapped
        /// category; the group itself is then removed. The mapping must be at least as long as the
        /// variable list, or indexing it throws.
        /// </summary>
        public bool UncollapseVariables(string strLabel)
        {
            List<VariableSpec> lstGroup = lstVariables.Where(v => v.Label == strLabel).ToList();
            if (lstGroup.Count == 0) throw new ArgumentException();
            if (lstGroup.Count > 1) throw new Exception("There are two grouped variable specifications with the same label.");
            for (int i = 0; i < lstGroup[0].IndependentVariables.Length; i++)
            {
                VariableSpec v = new VariableSpec();
                v.IndependentVariable = lstGroup[0].IndependentVariables[i];
                v.Coding = lstGroup[0].Coding;
                v.DependentCategories = new int[] { lstGroup[0].CategoryMapping[i] };
                lstVariables.Add(v);
            }
            lstVariables.Remove(lstGroup[0]);
            SetDirty();
            if (eventModelChanged != null) eventModelChanged(this, EventArgs.Empty);
            return IsDirty;
        }

        /// <summary>
        /// The same object exposed by XmlConstraints, typed to the interface other components read.
        /// </summary>
        public IConstraintInfo ConstraintInfo { get { return oConstraintList; } }
        
        [XmlIgnore]
        ILogitProjectSettings IModel.LogitSettings { get { return LogitSettings; } }

        [XmlIgnore]
        IHBProjectSettings IModel.HBSettings { get { return oHBSettings; } }
        
        #region IModel Members

        /// <summary>
        /// Saving goes through XmlVariableSpecs, so empty placeholders are not part of the produced
        /// string.
        /// </summary>
        string IModel.SerializeModel()
        {
            return XmlSerializer<Model>.WriteToString(this);
        }

        /// <summary>
        /// Backing delegate, raised directly by every mutator once it is non-null.
        /// </summary>
        event EventHandler eventModelChanged;
        public event EventHandler ModelChanged
        {
            // A handler already in the invocation list is not added again, so subscribing twice
            // with the same delegate still delivers one call per change.
            add { if (eventModelChanged == null || !eventModelChanged.GetInvocationList().Contains(value)) eventModelChanged += value; }
            remove { eventModelChanged -= value; }
        }
        
        /// <summary>
        /// Looks up by GUID with a linear scan; an unknown ID throws, and if IDs repeat the first
        /// match wins.
        /// </summary>
        public bool IsGroup(string id)
        {
            IEnumerable<VariableSpec> iter = lstVariables.Where(s => s.ID == id);
            if (iter.Count() == 0) throw new Exception("Could not find variable specification.");
            return iter.Select(s => s.IsGroup).First();
        }

        /// <summary>
        /// ID-based plain getter with the same kind check as its index-based form.
        /// </summary>
        public void GetVariableSpec(string id, 
            ref int iIndependentVariable, ref AttributeCodingMethod enumCoding, ref int[] aiCategories)
        {
            IEnumerable<VariableSpec> iter = lstVariables.Where(s => s.ID == id);
            if (iter.Count() == 0) throw new Exception("Could not find variable specification.");
            VariableSpec v = iter.First();
            if (v.IsGroup) throw new Exception("Attempted to get variable spec for a group as a non-group.  Please contact Contoso Research.");
            iIndependentVariable = v.IndependentVariable;
            enumCoding = v.Coding;
            aiCategories = v.DependentCategories;
        }

        /// <summary>
        /// ID-based group getter; arrays are returned as copies.
        /// </summary>
        public void GetVariableSpec(string id, 
            ref string strLabel, ref int[] aiIndependentVariables, ref AttributeCodingMethod enumCoding, ref int[] aiMapping)
        {
            IEnumerable<VariableSpec> iter = lstVariables.Where(s => s.ID == id);
            if (iter.Count() == 0) throw new Exception("Could not find variable specification.");
            VariableSpec v = iter.First();
            if (!v.IsGroup) throw new Exception("Attempted to get variable spec for a non-group as a group.  Please contact Contoso Research.");
            strLabel = v.Label;
            aiIndependentVariables = v.IndependentVariables;
            enumCoding = v.Coding;
            aiMapping = v.CategoryMapping;
        }

        /// <summary>
        /// The ID lets callers keep a reference that survives swaps and removals of other specs.
        /// </summary>
        public string GetVariableSpecID(int idx)
        {
            if (idx < 0 || idx >= lstVariables.Count) throw new ArgumentException();
            return lstVariables[idx].ID;
        }

        /// <summary>
        /// Works for both kinds; an unknown ID throws.
        /// </summary>
        public AttributeCodingMethod GetVariableSpecCoding(string id)
        {
            IEnumerable<VariableSpec> iter = lstVariables.Where(s => s.ID == id);
            if (iter.Count() == 0) throw new Exception("Could not find variable specification.");
            return iter.Select(s => s.Coding).First();
        }

        /// <summary>
        /// Returns false instead of throwing for an unknown ID, so callers can test before using
        /// the ID-based accessors.
        /// </summary>
        public bool ContainsVariableSpec(string id)
        {
            return lstVariables.Where(s => s.ID == id).Count() > 0;
        }

        #endregion

        #region ISupportDirtyEvents Members

        /// <summary>
        /// Raised on every SetDirty and ClearDirty call, not only on actual transitions.
        /// </summary>
        public event DirtyEventHandler DirtyChanged;

        private bool bIsDirty = false;
        [XmlIgnore]
        public bool IsDirty { get { return bIsDirty; } }
        
        /// <summary>
        /// The flag is only ever set here, never cleared, and DirtyChanged fires with Dirty on
        /// every call, even when the model was already dirty.
        /// </summary>
        public void SetDirty()
        {
            bool bIsDirty = (true);

            this.bIsDirty |= bIsDirty;

            if (DirtyChanged != null)
                DirtyChanged(this, bIsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
        }

        /// <summary>
        /// Clears only this model's flag; the constraint list and settings objects keep their own
        /// dirty state.
        /// </summary>
        public void ClearDirty()
        {
            bIsDirty = false;
            if (DirtyChanged != null)
                DirtyChanged(this, bIsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
        }
        
        #endregion

        #region Dependencies

        /// <summary>
        /// Only offstating a category of the dependent variable has an effect; restoring it does
        /// nothing. The category is removed from plain specs only, for example [0,2,3] with
        /// category 2 offstated becomes [0,3]. Group mappings are left untouched, and no dirty flag
        /// or change event is raised.
        /// </summary>
        public void VariableOffstateChanged(int iVariable, int iCategory, bool bOffstate)
        {
            // if a dependent variable category was offstated, remove it from all the lists
            if (iVariable == DependentVariable && bOffstate)
            {
                for (int i = 0; i < lstVariables.Count; i++)
                {
                    if (!lstVariables[i].IsGroup)
                    {
                        lstVariables[i].DependentCategories = lstVariables[i].DependentCategories.Where(c => c != iCategory).ToArray();
                    }
                }                
            }
        }

        public void VariableTypeChanged(int iVariable, VariableType enumType)
        {
            // Tracks changes made by direct coding assignment, which bypass the events.
            // UncollapseVariables and RemoveVariableSpec raise their own dirty and change events
            // as they run, so subscribers can be notified several times for one type change.
            bool bModified = false;
            // if dependent, remove from groups, as appropriate
            switch (enumType)
            {
                case VariableType.Dependent:
                    // Loops run backwards because UncollapseVariables and RemoveVariableSpec
                    // change the list while it is being walked. Specs added at the end by
                    // uncollapsing have already been passed, so each dependent variable is handled
                    // by the second loop.
                    for (int i = lstVariables.Count - 1; i >= 0; i--)
                    {
                        if (lstVariables[i].IsGroup && lstVariables[i].IndependentVariables.Contains(iVariable))
                        {
                            // The group is found again by its label, so this relies on group
                            // labels being unique among all specs.
                            UncollapseVariables(lstVariables[i].Label);
                            bModified = true;
                        }
                    }
                    // Once the groups are broken up, every plain spec for the dependent variable is
                    // removed.
                    for (int i = lstVariables.Count - 1; i >= 0; i--)
                    {
                        if (!lstVariables[i].IsGroup && lstVariables[i].IndependentVariable == iVariable)
                        {
                            RemoveVariableSpec(i);
                            bModified = true;
                        }
                    }
                    break;
                case VariableType.Independent:
                    // Only groups with UserSpecified coding that contain the variable are split;
                    // groups with other codings keep the variable.
                    for (int i = lstVariables.Count - 1; i >= 0; i--)
                    {
                        if (lstVariables[i].IsGroup && lstVariables[i].IndependentVariables.Contains(iVariable) &&
                            lstVariables[i].Coding == AttributeCodingMethod.UserSpecified)
                        {
                            UncollapseVariables(lstVariables[i].Label);
                            bModified = true;
                        }
                    }
                    // Categorical variables cannot keep UserSpecified coding, so such groups are broken
                    // up and plain specs fall back to Linear.
                    for (int i = 0; i < lstVariables.Count; i++)
                    {
                        if (!lstVariables[i].IsGroup && lstVariables[i].IndependentVariable == iVariable &&
                            lstVariables[i].Coding == AttributeCodingMethod.UserSpecified)
                        {
                            // Assigned directly rather than through SetVariableSpecCoding, so the
                            // single notification happens at the end through bModified.
                            lstVariables[i].Coding = AttributeCodingMethod.Linear;
                            bModified = true;
                        }
                    }
                    break;
                case VariableType.IndependentContinuous:
                    for (int i = lstVariables.Count - 1; i >= 0; i--)
                    {
                        if (lstVariables[i].IsGroup && lstVariables[i].IndependentVariables.Contains(iVariable) &&
                            lstVariables[i].Coding != AttributeCodingMethod.UserSpecified)
                        {
                            UncollapseVariables(lstVariables[i].Label);
                            bModified = true;
                        }
                    }
                    // Continuous variables are forced to UserSpecified coding: groups with any other coding are
                    // broken up, and plain specs are recoded.
                    for (int i = 0; i < lstVariables.Count; i++)
                    {
                        if (!lstVariables[i].IsGroup && lstVariables[i].IndependentVariable == iVariable &&
                            lstVariables[i].Coding != AttributeCodingMethod.UserSpecified)
                        {
                            lstVariables[i].Coding = AttributeCodingMethod.UserSpecified;
                            bModified = true;
                        }
                    }
                    break;
            }
            // Type values other than the three handled leave the model unchanged and raise
            // nothing.
            if (bModified)
            {
                SetDirty();
                if (eventModelChanged != null) eventModelChanged(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Reporting
        /// <summary>
        /// Without the header the output is an HTML fragment that can be embedded in a larger page;
        /// with it, a complete document including style rules. Labels and settings are written into
        /// the markup as they are.
        /// </summary>
        public string HtmlReport(bool bIncludeHeader, string strProject, string strArchive, string strGenerator,
            DateTime dtCreated, IVariableInfo varinfo)
        {
            System.Text.StringBuilder s = new System.Text.StringBuilder();
            if (bIncludeHeader)
            {
                s.AppendLine("<html>");
                s.AppendLine("<head>");
                s.AppendLine("<style type=\"text/css\">");
                s.AppendLine("   body {font-family:arial; font-size:10pt;}");
                s.AppendLine("   h1 {font-size:14pt; margin-bottom:3px;}");
                s.AppendLine("   p.subtitle {margin-left:10px; margin-top:0px;}");
                s.AppendLine("   table {margin-left:10px; margin-top:0px;border-collapse: collapse;}");
                s.AppendLine("   th,td {font-size:10pt;vertical-align:text-top;padding:3px;}");
                s.AppendLine("   table,th,td {border: 1px solid black;}");
                s.AppendLine("</style>");
                s.AppendLine("</head>");
                s.AppendLine("<body>");
            }

            s.AppendLine("<h1>{0}</h1>", strArchive);
            s.AppendLine("<p class=\"subtitle\">Created {0} with {1}</p>", dtCreated.ToString("f"), strGenerator);
                        
            s.AppendLine("<h1>Dependent Variable: {0}</h1>", varinfo.GetVariableLabel(this.DependentVariable));
            // Spec categories are indexes into this array of the dependent variable's category
            // labels.
            string[] strDVCategories = varinfo.GetVariableCategoryLabels(DependentVariable).ToArray();

            s.AppendLine("<h1>Variables</h1>");
            s.AppendLine("<table><tr><th>Independent Variable</th><th>Coding</th><th>Dependent Variable Categories Predicted</th></tr>");
            foreach (VariableSpec spec in lstVariables)
            {
                if (!spec.IsGroup)
                {
                    s.Append("<tr>");
                    s.AppendFormat("<td>{0}</td>", varinfo.GetVariableLabel(spec.IndependentVariable));
                    s.AppendFormat("<td>{0}</td>", spec.Coding.ToDescription());
                    // Labels are chosen by their position in the category list, so they appear in
                    // label order rather than spec order: labels [A,B,C] with categories [2,0]
                    // print "A,C".
                    s.AppendFormat("<td>{0}</td>", string.Join(",", strDVCategories.Where((str, i) => spec.DependentCategories.Contains(i))));
                    s.AppendLine("</tr>");
                }
                else
                {
                    s.Append("<tr>");
                    s.AppendFormat("<td>{0}</td>", spec.Label);
                    s.AppendFormat("<td>{0}</td>", spec.Coding.ToDescription());
                    s.Append("<td>");
                    // One line per mapping entry, pairing the j-th group variable with its mapped
                    // category label; this assumes the mapping is no longer than the variable
                    // list.
                    for (int j = 0; j < spec.CategoryMapping.Length; j++)
                        s.AppendFormat("{0} => {1}<br>", varinfo.GetVariableLabel(spec.IndependentVariables[j]), strDVCategories[spec.CategoryMapping[j]]);
                    s.Append("</td>");
                    s.AppendLine("</tr>");
                }
            }
            s.AppendLine("</table>");

            s.AppendLine("<h1>General Settings</h1>");
            if (IncludeAlternativeSpecificConstant)
                s.AppendLine("<p class=\"subtitle\">Alternative-specific constant included</p>");
            else s.AppendLine("<p class=\"subtitle\">No alternative-specific constant</p>");

            // The constraints section appears only when constraints are enabled, matching how
            // QueryErrors skips cycle checks for disabled lists.
            if (ConstraintInfo.Enabled)
            {
                s.AppendLine("<h1>Constraints</h1>");
                s.AppendLine("<p class=\"subtitle\">");
                foreach (Constraint c in oConstraintList.Constraints)
                    s.AppendLine("{0}<br>", c.ToString(varinfo, this));
                s.AppendLine("</p>");
            }

            // The generator string selects the settings section; any value other than "Logit" or
            // "HB" prints neither section.
            if (strGenerator == "Logit")
            {
                s.AppendLine("<h1>Logit Settings</h1>");
                s.AppendLine("<p class=\"subtitle\">");
                // F10 followed by trimming drops trailing zeros and then a bare point: 0.1 gives
                // "0.1000000000" and then "0.1", and 1 gives "1.0000000000", "1." and finally "1".
                s.AppendLine("Step value: {0}<br>", LogitSettings.StepValue.ToString("F10").TrimEnd('0').TrimEnd('.'));
                s.AppendLine("Max iterations: {0}<br>", LogitSettings.MaxIterations);
                s.AppendLine("Convergence limit: {0}<br>", LogitSettings.ConvergenceLimit.ToString("F10").TrimEnd('0').TrimEnd('.'));
                s.AppendLine("Use respondent weights: {0}<br>", LogitSettings.UseRespondentWeights);
                s.AppendLine("</p>");
            }

            if (strGenerator == "HB")
            {
                s.AppendLine("<h1>HB Settings</h1>");
                s.AppendLine("<p class=\"subtitle\">");
                s.AppendLine("Number of iterations before using results: {0}<br>", HBSettings.BurnInIterations);
                s.AppendLine("Number of draws to be used for each respondent: {0}<br>", HBSettings.SavedDraws);
                s.AppendLine("Skip factor for saving random draws: {0}<br>", HBSettings.SkipDraws);
                s.AppendLine("Skip factor for printing in log file: {0}<br>", HBSettings.SkipLog);
                s.AppendLine("</p>");
                s.AppendLine("<p class=\"subtitle\">");
                s.AppendLine("Prior degrees of freedom: {0}<br>", HBSettings.PriorDegreesOfFreedom);
                s.AppendLine("Prior variance: {0}<br>", HBSettings.PriorVariance.ToString("F10").TrimEnd('0').TrimEnd('.'));
                s.AppendLine("Target acceptance: {0}<br>", HBSettings.TargetAcceptance.ToString("F10").TrimEnd('0').TrimEnd('.'));
                s.AppendLine("Starting seed (0 = use random): {0}<br>", HBSettings.RandomSeed);
                s.AppendLine("</p>");
                s.AppendLine("<p class=\"subtitle\">");
                // Only covariates marked Include are listed, each with its label and type.
                if (HBSettings.AlphaMatrixInfo.Type == AlphaMatrixType.Covariates)
                {
                    s.AppendLine("Using alpha matrix with the following covariates:<br>");
                    foreach (CovariateVariableInfo cv in HBSettings.AlphaMatrixInfo.CovariateInfo)
                    {
                        if (cv.Include) s.AppendLine("&nbsp;&nbsp;{0} [{1}]<br>", cv.Label, cv.Type);
                    }
                }
                else s.AppendLine("Using alpha matrix with no covariates");
                s.AppendLine("</p>");
            }

            if (bIncludeHeader)
            {
                s.AppendLine("</body>");
                s.AppendLine("</html>");
            }

            return s.ToString();
        }
        #endregion
        
        #region Error Handling

        /// <summary>
        /// Constraints arrive normalised so that each reads Category1 &gt; Category2 within
        /// variable var. Starting from the edge a &gt; b, every edge leaving b is followed, and
        /// reaching a proves a cycle. Each recursion drops the edge it just took, so the set
        /// shrinks and the search ends. Example: edges 1&gt;2, 2&gt;3 and 3&gt;1; from a=1, b=2 the
        /// edge 2&gt;3 leads to b=3, whose edge 3&gt;1 returns to 1. An edge with equal categories
        /// is reported as a cycle at once.
        /// </summary>
        private bool PartWorthConstraintCycleCheck(IEnumerable<PartWorthConstraint> constraints, string var, int a, int b)
        {
            foreach (PartWorthConstraint x in constraints.Where(x => x.Variable == var && x.Category1 == b))
            {
                if (x.Category2 == a) // cycle found
                    return true;
                if (PartWorthConstraintCycleCheck(constraints.Where(y => y != x), var, a, x.Category2)) // cycle found
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Same depth-first search as the part-worth check, over edges Variable1 &gt; Variable2
        /// keyed by variable identifiers.
        /// </summary>
        private bool LinearConstraintCycleCheck(IEnumerable<TwoLinearsConstraint> constraints, string a, string b)
        {
            foreach (TwoLinearsConstraint x in constraints.Where(x => x.Variable1 == b))
            {
                if (x.Variable2 == a) // cycle found
                    return true;
                if (LinearConstraintCycleCheck(constraints.Where(y => y != x), a, x.Variable2)) // cycle found
                    return true;
            }
            return false;
        }

        /// <summary>
        /// With no specs the result is empty and the settings are not checked. Otherwise obj must
        /// be an IVariableInfo, because the logit and HB checks always fetch the dependent
        /// variable's label from it and a failed cast leaves mbcinfo null.
        /// </summary>
        public IEnumerable<ErrorQueryInfo> QueryErrors(object obj = null)
        {
            ErrorQueryList lst = new ErrorQueryList();
            if (NumVariableSpecs > 0)
            {
                IVariableInfo mbcinfo = obj as IVariableInfo;

                // does the model have independent variables?
                bool bHasIVs = false;
                // A group counts if any of its variables is non-negative; a plain spec counts
                // unless it is the -1 placeholder. The loop stops at the first spec that counts.
                for (int i = 0; i < NumVariableSpecs && !bHasIVs; i++)
                {
                    if (IsGroup(i)) bHasIVs |= GetVariableSpecVariables(i).Where(iv => iv >= 0).Count() > 0;
                    else bHasIVs |= GetVariableSpecVariable(i) != -1;
                }
                if (!bHasIVs)
                {
                    // A model made only of the single untouched placeholder, with variable -1 and
                    // no categories, is treated as not started and reports nothing.
                    if (NumVariableSpecs != 1 || GetVariableSpecVariable(0) != -1 || GetVariableSpecCategories(0).Length != 0)
                        lst.Add(string.Format("The model for '{0}' does not have an independent variable chosen.", mbcinfo.GetVariableLabel(DependentVariable)));
                }

                // do any independent variables have categories chosen
                if (bHasIVs)
                {
                    bool bMissingIVCats = false;
                    for (int i = 0; i < NumVariableSpecs && !bMissingIVCats; i++)
                    {
                        // Specs with Excluded coding are skipped because they need no predicted
                        // categories.
                        if (GetVariableSpecCoding(i) != AttributeCodingMethod.Excluded) // Excluded coding does not need categories
                        {
                            // A group is missing categories when it has a real variable but an
                            // empty mapping; a plain spec, when it has a real variable but no
                            // predicted categories. The loop stops at the first offender.
                            if (IsGroup(i)) bMissingIVCats |= GetVariableSpecVariables(i).Where(iv => iv >= 0).Count() > 0 && GetVariableSpecMapping(i).Length == 0;
                            else bMissingIVCats |= GetVariableSpecVariable(i) != -1 && GetVariableSpecCategories(i).Length == 0;
                        }
                    }
                    if (bMissingIVCats)
                        lst.Add(string.Format("The model for '{0}' has an independent variable with no predicting categories chosen.", mbcinfo.GetVariableLabel(DependentVariable)));
                }

                // do any constraints have cyclical logic
                if (oConstraintList.Enabled)
                {
                    // Every part-worth constraint is rewritten so that Category1 > Category2: a
                    // LessThan constraint swaps its categories, for example 2 < 5 becomes 5 > 2,
                    // and any other comparator is taken as GreaterThan unchanged. This gives the
                    // cycle search one edge direction.
                    List<PartWorthConstraint> partworth = new List<PartWorthConstraint>();
                    foreach (PartWorthConstraint x in oConstraintList.Constraints.Where(c => c is PartWorthConstraint).Cast<PartWorthConstraint>())
                    {
                        if (x.Comparator == ConstraintComparator.LessThan)
                            partworth.Add(new PartWorthConstraint() { Variable = x.Variable, Comparator = ConstraintComparator.GreaterThan,
                                                                      Category1 = x.Category2, Category2 = x.Category1, });
                        else partworth.Add(new PartWorthConstraint() { Variable = x.Variable, Comparator = ConstraintComparator.GreaterThan, 
                                                                       Category1 = x.Category1, Category2 = x.Category2, });
                    }
                    // Only the first cycle found is reported for part-worth constraints; the break
                    // avoids one message for each edge of the same loop.
                    foreach (PartWorthConstraint x in partworth)
                    {
                        if (PartWorthConstraintCycleCheck(partworth, x.Variable, x.Category1, x.Category2))
                        {
                            // The message quotes the normalised constraint, so a LessThan
                            // constraint appears in its rewritten greater-than form.
                            lst.Add("The model for '{0}' has circular constraint logic involving constraint: {1}",
                                mbcinfo.GetVariableLabel(DependentVariable), x.ToString(mbcinfo, this));
                            break;
                        }
                    }

                    // Linear pairs are normalised in the same way, swapping the variables of
                    // LessThan constraints, and again at most one cycle message is added.
                    List<TwoLinearsConstraint> linear = new List<TwoLinearsConstraint>();
                    foreach (TwoLinearsConstraint x in oConstraintList.Constraints.Where(c => c is TwoLinearsConstraint).Cast<TwoLinearsConstraint>())
                    {
                        if (x.Comparator == ConstraintComparator.LessThan)
                            linear.Add(new TwoLinearsConstraint() { Variable1 = x.Variable2, Comparator = ConstraintComparator.GreaterThan, Variable2 = x.Variable1, });
                        else linear.Add(new TwoLinearsConstraint() { Variable1 = x.Variable1, Comparator = ConstraintComparator.GreaterThan, Variable2 = x.Variable2, });
                    }
                    foreach (TwoLinearsConstraint x in linear)
                    {
                        if (LinearConstraintCycleCheck(linear, x.Variable1, x.Variable2))
                        {
                            lst.Add("The model for '{0}' has circular constraint logic involving constraint: {1}",
                                mbcinfo.GetVariableLabel(DependentVariable), x.ToString(mbcinfo, this));
                            break;
                        }
                    }
                }
                
                // check logit and HB settings
                lst.AddRange(oLogitSettings.QueryErrors(mbcinfo.GetVariableLabel(DependentVariable)));
                lst.AddRange(oHBSettings.QueryErrors(mbcinfo.GetVariableLabel(DependentVariable)));
            }
            // Errors appear in check order: missing variables, missing categories, constraint
            // cycles, then logit and HB settings.
            return lst;
        }

        #endregion
    }
}
