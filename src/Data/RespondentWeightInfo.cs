using System;
using System.Linq;

using BRASATEC.Application;

namespace BRASATEC.Data
{
    /// <summary>
    /// This is the actual default implementation of the information
    /// required for a respondent weight view.
    /// </summary>
    public class RespondentWeightInfo : IRespondentWeightInfo, ISupportDirtyEvents
    {

        /// <summary>
        /// Set by SetDirty and cleared only by ClearDirty.
        /// </summary>
        private bool bIsDirty;


        #region Setters and Getters




        /// <summary>
        /// The single weighting variable.
        /// 
        /// 0 = no weighting, 1 to NumVars are valid entries.
        /// </summary>
        public int WeightingVariable { get; set; }


        #endregion

        /// <summary>
        /// Initialize a weightings setting with default values.
        /// </summary>
        public RespondentWeightInfo()
        {
            // Turns off weighting
            this.WeightingVariable = 0;
        }


        #region IRespondentWeightInfo Members

        public int GetRespondentWeightingVariable()
        {
            return WeightingVariable;
        }

        /// <summary>
        /// Sets the weight for respondents.
        /// </summary>
        /// <param name="iVariable">0 for no weighting, 1 to num variables</param>
        /// <returns>Returns the dirty state</returns>
        public bool SetRespondentWeightingVariable(int iVariable)
        {
            // Only a changed value marks the object dirty; setting the same value leaves the flag
            // alone. The result is the overall dirty state, so it can be true from an earlier
            // change. The range is not checked here.
            if (this.WeightingVariable != iVariable)
            {
                this.WeightingVariable = iVariable;
                ((ISupportDirtyEvents)this).SetDirty();
            }

            return bIsDirty;
        }

        public double GetRespondentWeight(double[] adVariables)
        {
            if (this.WeightingVariable == 0)
            {
                // return unweighted
                return 1.0;
            }
            else if (this.WeightingVariable < 0 || this.WeightingVariable > adVariables.Length)
            {
                throw new ArgumentException();
            }

            // Return the weight for the one covariate, but check for NaN.
            double d = adVariables[this.WeightingVariable - 1];
            // A NaN value gives weight 0 rather than NaN.
            if (double.IsNaN(d))
                return 0.0;
            
            return d;
        }

        #endregion

        #region ISupportDirtyEvents Members

        private event DirtyEventHandler eventDirtyChanged;

        event DirtyEventHandler ISupportDirtyEvents.DirtyChanged
        {
            add
            {
                // A handler that is already subscribed is not added again, so it runs at most once
                // per change.
                if ((eventDirtyChanged == null) || (!eventDirtyChanged.GetInvocationList().Contains(value)))
                {
                    eventDirtyChanged += value;
                }
            }
            remove
            {
                eventDirtyChanged -= value;
            }
        }

        bool ISupportDirtyEvents.IsDirty
        {
            get { return bIsDirty; }
        }

        void ISupportDirtyEvents.SetDirty()
        {
            bIsDirty = true;
            if (eventDirtyChanged != null) 
            {
                // bIsDirty is always true at this point, so Dirty is always raised.
                eventDirtyChanged(this, bIsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
            }
        }

        void ISupportDirtyEvents.ClearDirty()
        {
            bIsDirty = false;
            if (eventDirtyChanged != null)
            {
                eventDirtyChanged(this, bIsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
            }
        }

        #endregion
    }
}
