/*
 * Holds the HB estimation settings and an alpha matrix. Each setting has its own default, minimum
 * and maximum. The properties mark the object dirty when a value changes. Dirty-change subscribers
 * are also attached to the alpha matrix, so they hear changes from either. QueryErrors gathers one
 * message for each invalid setting and each alpha matrix error, all prefixed with the model name.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using BRASATEC.Application;
using BRASATEC.Data.HB;

namespace BRASATEC.MBC.HB
{
	public class HBProjectSettings : IHBProjectSettings, ISupportDirtyEvents, ISupportErrorQueries
	{
		/// <summary>
		/// Each setting keeps its default and allowed range, and QueryErrors checks it through
		/// IsValid.
		/// </summary>
		private IntegerSetting iNumBurnInIterations = new IntegerSetting(Defaults: 20000, MinValue: 0, MaxValue: 1000000);
		private IntegerSetting iNumSavedDraws = new IntegerSetting(Defaults: 200, MinValue: 1, MaxValue: 1000000);
		private IntegerSetting iSkipDraw = new IntegerSetting(Defaults: 100, MinValue: 1, MaxValue: 1000);
		private IntegerSetting iSkipGraph = new IntegerSetting(Defaults: 10, MinValue: 1, MaxValue: 1000);
		private IntegerSetting iSkipLog = new IntegerSetting(Defaults: 100, MinValue: 1, MaxValue: 100000);
		private IntegerSetting iPriorDegreesOfFreedom = new IntegerSetting(Defaults: 5, MinValue: 2, MaxValue: 100000);
		private DoubleSetting dPriorVariance = new DoubleSetting(Defaults: 1.0, MinValue: 0.1, MaxValue: 100.0);
		private DoubleSetting dTargetAcceptance = new DoubleSetting(Defaults: 0.3, MinValue: 0.01, MaxValue: 0.99);
		private IntegerSetting iRandomSeed = new IntegerSetting(Defaults: 0, MinValue: 0, MaxValue: 10000);
		private AlphaMatrix oAlphaMatrix = new AlphaMatrix();
		private bool bIsDirty;

		/// <summary>
		/// This is public so that XML serialization writes and reads the alpha matrix under the
		/// AlphaMatrix element.
		/// </summary>
		[XmlElement("AlphaMatrix")]
		public AlphaMatrix XmlAlphaMatrix
		{
			get { return this.oAlphaMatrix; }
			set { this.oAlphaMatrix = value; }
		}

		#region IHBProjectSettings Members

		/// <summary>
		/// This is the same object as XmlAlphaMatrix, exposed only through the read-only
		/// IAlphaMatrixInfo view.
		/// </summary>
		public IAlphaMatrixInfo AlphaMatrixInfo
		{
			get { return this.oAlphaMatrix; }
		}

		public Int32 BurnInIterations
		{
			get { return this.iNumBurnInIterations; }
			// The value is stored and the object marked dirty only when the value differs, so
			// assigning the current value leaves the dirty state alone; every setter below follows
			// this pattern.
			set { if (this.iNumBurnInIterations != value) { this.iNumBurnInIterations.Value = value; this.SetDirty(); } }
		}

		public SettingDefaults<Int32> BurnInIterationsDefaults
		{
			get { return this.iNumBurnInIterations.Defaults; }
		}

		public Int32 SavedDraws
		{
			get { return this.iNumSavedDraws; }
			set { if (this.iNumSavedDraws != value) { this.iNumSavedDraws.Value = value; this.SetDirty(); } }
		}

		public SettingDefaults<Int32> SavedDrawsDefaults
		{
			get { return this.iNumSavedDraws.Defaults; }
		}

		public Int32 SkipDraws
		{
			get { return this.iSkipDraw; }
			set { if (this.iSkipDraw != value) { this.iSkipDraw.Value = value; this.SetDirty(); } }
		}

		public SettingDefaults<Int32> SkipDrawsDefaults
		{
			get { return this.iSkipDraw.Defaults; }
		}

		public Int32 SkipGraph
		{
			get { return this.iSkipGraph; }
			set { if (this.iSkipGraph != value) { this.iSkipGraph.Value = value; this.SetDirty(); } }
		}

		public SettingDefaults<Int32> SkipGraphDefaults
		{
			get { return this.iSkipGraph.Defaults; }
		}

		public Int32 SkipLog
		{
			get { return this.iSkipLog; }
			set { if (this.iSkipLog != value) { this.iSkipLog.Value = value; this.SetDirty(); } }
		}

		public SettingDefaults<Int32> SkipLogDefaults
		{
			get { return this.iSkipLog.Defaults; }
		}

		public Int32 PriorDegreesOfFreedom
		{
			get { return this.iPriorDegreesOfFreedom; }
			set { if (this.iPriorDegreesOfFreedom != value) { this.iPriorDegreesOfFreedom.Value = value; this.SetDirty(); } }
		}

		public SettingDefaults<Int32> PriorDegreesOfFreedomDefaults
		{
			get { return this.iPriorDegreesOfFreedom.Defaults; }
		}

		public Double PriorVariance
		{
			get { return this.dPriorVariance; }
			set { if (this.dPriorVariance != value) { this.dPriorVariance.Value = value; this.SetDirty(); } }
		}

		public SettingDefaults<Double> PriorVarianceDefaults
		{
			get { return this.dPriorVariance.Defaults; }
		}

		public Double TargetAcceptance
		{
			get { return this.dTargetAcceptance; }
			set { if (this.dTargetAcceptance != value) { this.dTargetAcceptance.Value = value; this.SetDirty(); } }
		}

		public SettingDefaults<Double> TargetAcceptanceDefaults
		{
			get { return this.dTargetAcceptance.Defaults; }
		}

		public Int32 RandomSeed
		{
			get { return this.iRandomSeed; }
			set { if (this.iRandomSeed != value) { this.iRandomSeed.Value = value; this.SetDirty(); } }
		}

		public SettingDefaults<Int32> RandomSeedDefaults
		{
			get { return this.iRandomSeed.Defaults; }
		}

		#endregion

		#region ISupportDirtyEvents Members

		private event DirtyEventHandler eventDirtyChanged;

		/// <summary>
		/// Each handler is added to both this object's event and the alpha matrix's, so one
		/// subscription covers changes in either. Remove must mirror add so the handler is detached
		/// from both.
		/// </summary>
		public event DirtyEventHandler DirtyChanged
		{
			add
			{
				this.eventDirtyChanged += value;
				((ISupportDirtyEvents)this.oAlphaMatrix).DirtyChanged += value;
			}
			remove
			{
				this.eventDirtyChanged -= value;
				((ISupportDirtyEvents)this.oAlphaMatrix).DirtyChanged -= value;
			}
		}

		/// <summary>
		/// The dirty flag is runtime state and is kept out of the XML.
		/// </summary>
		[XmlIgnore]
		public bool IsDirty
		{
			get { return this.bIsDirty; }
		}

		/// <summary>
		/// This sets the flag and raises the event on every call, even when the object is already
		/// dirty, so the args are always Dirty.
		/// </summary>
		public void SetDirty()
		{
			Boolean bNowDirty = true;
			this.bIsDirty |= bNowDirty;
			if (this.eventDirtyChanged != null)
				this.eventDirtyChanged.Invoke(this, this.bIsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
		}

		/// <summary>
		/// This always raises NotDirty, even if nothing was dirty. It does not touch the alpha
		/// matrix.
		/// </summary>
		public void ClearDirty()
		{
			this.bIsDirty = false;
			if (this.eventDirtyChanged != null)
				this.eventDirtyChanged.Invoke(this, this.bIsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
		}

		#endregion

		#region ISupportErrorQueries Members

		public IEnumerable<ErrorQueryInfo> QueryErrors(Object obj = null)
		{
			// The argument must be a string or null and only supplies the model name for the
			// messages; any other type throws InvalidCastException.
			String strModel = (String)obj;
			ErrorQueryList errors = new ErrorQueryList();

			if (!this.iNumBurnInIterations.IsValid) errors.Add("Model '{0}': The 'Number of iterations before using results' is invalid.", strModel);
			if (!this.iNumSavedDraws.IsValid) errors.Add("Model '{0}': The 'Number of draws to be used for each respondent' is invalid.", strModel);
			if (!this.iSkipDraw.IsValid) errors.Add("Model '{0}': The 'Skip factor for saving random draws' is invalid.", strModel);
			if (!this.iSkipGraph.IsValid) errors.Add("Model '{0}': The 'Skip factor for displaying in graph' is invalid.", strModel);
			if (!this.iSkipLog.IsValid) errors.Add("Model '{0}': The 'Skip factor for printing in log file' is invalid.", strModel);
			if (!this.iPriorDegreesOfFreedom.IsValid) errors.Add("Model '{0}': The 'Prior degrees of freedom' is invalid.", strModel);
			if (!this.dPriorVariance.IsValid) errors.Add("Model '{0}': The 'Prior variance' is invalid.", strModel);
			if (!this.dTargetAcceptance.IsValid) errors.Add("Model '{0}': The 'Target acceptance' is invalid.", strModel);
			if (!this.iRandomSeed.IsValid) errors.Add("Model '{0}': The 'Starting seed' is invalid.", strModel);
			// Alpha matrix errors are rewrapped so they carry the same model prefix as the setting
			// errors.
			foreach (ErrorQueryInfo alphaError in ((ISupportErrorQueries)this.oAlphaMatrix).QueryErrors(null))
			{
				errors.Add("Model '{0}': {1}", strModel, alphaError.Text);
			}

			// An empty list means every setting and the alpha matrix passed their checks.
			return errors;
		}

		#endregion
	}
}
