using System;
using System.Collections.Generic;
using System.Linq;
using BRASATEC.Data.MBC;
using System.Xml.Serialization;
using BRASATEC.Data;
using BRASATEC.Application;
using BRASATEC.Data.Conjoint;
using BRASATEC.MBC.HB;
using BRASATEC.MBC.Logit;

namespace BRASATEC.MBC.Models
{
    /// <summary>
    /// Keeps one Model per dependent variable and turns any model's change into a dirty state on
    /// this manager.
    /// </summary>
    public class ModelManager : IModelManager, ISupportDirtyEvents, ISupportErrorQueries
    {
        /// <summary>
        /// stores the mapping between the target dv and the corresponding model
        /// </summary>
        Dictionary<int, Model> dicModels = new Dictionary<int, Model>();

        /// <summary>
        /// gets or sets the list of models
        /// </summary>
        /// <remarks>this property is used for serialization/deserialization</remarks>
        [XmlArray(ElementName = "Models")]
        public Model[] XmlModels
        {
            get
            {
                // Returns a new array each time, in dictionary enumeration order.
                return dicModels.Values.ToArray();
            }
            // Replaces every model and hooks its dirty event. A null array leaves the manager
            // empty. A repeated DependentVariable makes Add throw, and the models added before it
            // stay mapped.
            set
            {
                // reset the data structure
                dicModels.Clear();

                // make sure the array is not null
                if (value != null)
                {
                    // use each model in the array for the data structure
                    foreach (Model newModel in value)
                    {
                        // catch changes in the model
                        newModel.DirtyChanged += OnModelDirtyChanged;
                        
                        // map the dv with the model
                        dicModels.Add(newModel.DependentVariable, newModel);
                    }
                }
            }
        }

        /// <summary>
        /// determines if the model is valid
        /// </summary>
        /// <param name="iVariable">the dependent variable</param>
        /// <param name="varinfo">the variable info</param>
        /// <param name="astrErrors">the resulting errors of all queries</param>
        /// <returns>true if the model is valid</returns>
        public bool IsModelValid(int iVariable, IVariableInfo varinfo, ref string[] astrErrors)
        {
            astrErrors = null;
            bool bIsValid = true;

            // A missing model, a model with no specs, or a single spec with variable -1 and no
            // categories all count as "nothing specified". That case returns only this message and
            // never queries the model.
            if (!dicModels.ContainsKey(iVariable) ||
                dicModels[iVariable].NumVariableSpecs == 0 ||
                (dicModels[iVariable].NumVariableSpecs == 1 &&
                    dicModels[iVariable].GetVariableSpecVariable(0) == -1 &&
                        dicModels[iVariable].GetVariableSpecCategories(0).Length == 0))
            {
                astrErrors = new string[] { "No independent variables have been specified in the model for this dependent variable.  Please specify a model on the Specify Models tab." };
                bIsValid = false;
            }
            else
            {
                ErrorQueryList errorQueries = new ErrorQueryList(dicModels[iVariable].QueryErrors(varinfo));

                // When the model reports no errors, astrErrors is an empty array, not null.
                astrErrors = errorQueries.Select(e => e.Text).ToArray();

                if (errorQueries.Count > 0)
                {
                    bIsValid = false;
                }
            }

            return bIsValid;
        }

        /// <summary>
        /// get the model for a dependent variable
        /// </summary>
        /// <param name="iVariable">the dependent variable</param>
        /// <param name="bReadOnly">true to get a readonly copy</param>
        public IModel GetModel(int iVariable, IVariableInfo varinfo, bool bReadOnly)
        {
            // check if a copy is requested
            if (!bReadOnly)
            {   
                // The writable path returns the stored instance, so edits go straight into this
                // manager.
                Model model = null;

                if (dicModels.ContainsKey(iVariable))
                {
                    model = dicModels[iVariable];
                }
                else
                {
                    // Creating a missing model counts as an unsaved change.
                    model = new Model();
                    model.DependentVariable = iVariable;
                    dicModels[iVariable] = model;

                    SetDirty();
                }

                // These handlers are detached before being attached, so repeated calls do not stack them.
                model.DirtyChanged -= OnModelDirtyChanged;
                model.DirtyChanged += OnModelDirtyChanged;
                model.HBSettings.DirtyChanged -= OnModelDirtyChanged;
                model.HBSettings.DirtyChanged += OnModelDirtyChanged;
                model.LogitSettings.DirtyChanged -= OnModelDirtyChanged;
                model.LogitSettings.DirtyChanged += OnModelDirtyChanged;

                // Offstate and type changes in the variable info are routed to this model.
                varinfo.VariableOffstateChanged += model.VariableOffstateChanged;
                varinfo.VariableTypeChanged += model.VariableTypeChanged;

                return model;
            }
            else
            {
                if (!dicModels.ContainsKey(iVariable))
                {
                    // Unlike the writable path, a missing model is never created here.
                    throw new Exception("The model could not be found.");
                }

                // The returned model is rebuilt from serialized text, not the stored instance, and
                // has no handlers attached, so editing it never marks the manager dirty.
                return XmlSerializer<Model>.ReadFromString(XmlSerializer<Model>.WriteToString(dicModels[iVariable], ""), "");
            }
        }

        /// <summary>
        /// Replaces the specs of each dependent variable the file names with the file's rows, in
        /// file order. Each row is (dependent variable, independent variable, coding, predicted
        /// categories): 0-based variable indexes, an AttributeCodingMethod value and one flag per
        /// dependent category. The codings allowed are those the grid offers for the variable's
        /// type. A row that does not fit the project's variables throws before any model changes.
        /// </summary>
        public void ImportModels(ModelSpecificationFile file, IVariableInfo varinfo)
        {
            Tuple<int, int, int, bool[]>[] specs = file.Specifications;
            for (int i = 0; i < specs.Length; i++)
            {
                int iDV = specs[i].Item1, iIV = specs[i].Item2;
                AttributeCodingMethod eCoding = (AttributeCodingMethod)specs[i].Item3;
                bool bContinuous = iIV >= 0 && iIV < varinfo.VariableCount && varinfo.GetVariableType(iIV) == VariableType.IndependentContinuous;
                if (iDV < 0 || iDV >= varinfo.VariableCount || varinfo.GetVariableType(iDV) != VariableType.Dependent ||
                    iIV < 0 || iIV >= varinfo.VariableCount || varinfo.GetVariableType(iIV) == VariableType.Dependent ||
                    specs[i].Item4.Length > varinfo.GetVariableCategoryCount(iDV) ||
                    !(eCoding == AttributeCodingMethod.Excluded || (bContinuous ? eCoding == AttributeCodingMethod.UserSpecified :
                        eCoding == AttributeCodingMethod.PartWorth || eCoding == AttributeCodingMethod.Linear || eCoding == AttributeCodingMethod.LogLinear)))
                {
                    throw new Exception(string.Format("Specification {0} in the file does not fit the project's variables.", i + 1));
                }
            }

            foreach (int iDV in specs.Select(s => s.Item1).Distinct())
            {
                IModel model = GetModel(iDV, varinfo, false);
                while (model.NumVariableSpecs > 0)
                {
                    model.RemoveVariableSpec(model.NumVariableSpecs - 1);
                }
                foreach (Tuple<int, int, int, bool[]> spec in specs.Where(s => s.Item1 == iDV))
                {
                    model.AddVariableSpec(spec.Item2, (AttributeCodingMethod)spec.Item3, spec.Item4.Select((b, c) => b ? c : -1).Where(c => c >= 0).ToArray());
                }
            }
        }

        /// <summary>
        /// Copies the logit settings of iVariable's model to the models of the other dependent
        /// variables, creating the models that are missing.
        /// </summary>
        public void ApplyLogit(int iVariable, IVariableInfo varinfo)
        {
            foreach (int iDV in varinfo.DependentVariables.Where(v => v != iVariable).ToList())
            {
                GetModel(iDV, varinfo, false);
                dicModels[iDV].LogitSettings = XmlSerializer<LogitProjectSettings>.ReadFromString(XmlSerializer<LogitProjectSettings>.WriteToString(dicModels[iVariable].LogitSettings));
                dicModels[iDV].SetDirty();
            }
        }

        /// <summary>
        /// Copies the HB settings, alpha matrix included, of iVariable's model to the models of the
        /// other dependent variables, creating the models that are missing.
        /// </summary>
        public void ApplyHB(int iVariable, IVariableInfo varinfo)
        {
            foreach (int iDV in varinfo.DependentVariables.Where(v => v != iVariable).ToList())
            {
                GetModel(iDV, varinfo, false);
                dicModels[iDV].HBSettings = XmlSerializer<HBProjectSettings>.ReadFromString(XmlSerializer<HBProjectSettings>.WriteToString(dicModels[iVariable].HBSettings));
                dicModels[iDV].SetDirty();
            }
        }

        #region ISupportDirtyEvents Members

        /// <summary>
        /// marks this manager dirty when a model or its settings become dirty
        /// </summary>
        private void OnModelDirtyChanged(object sender, DirtyEventArgs e)
        {
            if (e.IsDirty) { SetDirty(); }
        }

        /// <summary>
        /// occurs when the state/status of a manager, class or module is set to dirty 
        /// (Something has happend that requires saving).
        /// </summary>
        public event DirtyEventHandler DirtyChanged;

        /// <summary>
        /// stores a flag that indicates if the object is dirty.
        /// </summary>
        bool bIsDirty = false;

        /// <summary>
        /// gets a value indicating whether the object has changes which 
        /// need to be saved.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public bool IsDirty
        {
            get
            {
                return bIsDirty;
            }
        }

        /// <summary>
        /// sets the object status to IsDirty = true.
        /// </summary>
        public void SetDirty()
        {
            bool isDirty = true;
            // The flag only ever moves to true here, and the event is raised on every call, even
            // if the manager was already dirty.
            bIsDirty = bIsDirty || isDirty;

            // send event to anyone who is waiting
            if (DirtyChanged != null)
            {
                DirtyChanged(this, bIsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
            }
        }

        /// <summary>
        /// clears the dirty flag.
        /// </summary>
        public void ClearDirty()
        {
            // Raises NotDirty on every call, even if the manager was already clean.
            bIsDirty = false;

            // send event to anyone who is waiting
            if (DirtyChanged != null)
            {
                DirtyChanged(this, bIsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
            }
        }

        #endregion

        #region ISupportErrorQueries Members

        /// <summary>
        /// obj is expected to be an IVariableInfo.
        /// </summary>
        public IEnumerable<ErrorQueryInfo> QueryErrors(object obj = null)
        {
            IVariableInfo varinfo = obj as IVariableInfo;
            ErrorQueryList errorList = new ErrorQueryList();

            foreach (int nDV in varinfo.DependentVariables)
            {
                // Dependent variables without a model are skipped, not reported.
                if (!dicModels.ContainsKey(nDV)) { continue; }

                errorList.AddRange(dicModels[nDV].QueryErrors(varinfo));
            }

            return errorList;
        }

        #endregion
    }
}
