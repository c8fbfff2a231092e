/*
 * Holds the project's fitting settings in setting objects and exposes them through properties that
 * write through to those objects. Only a real change of value marks the object dirty. QueryErrors
 * reports the step, iteration and convergence settings that fail their own validity check.
 */
using System.Collections.Generic;
using BRASATEC.Application;
using System.Xml.Serialization;
namespace BRASATEC.MBC.Logit
{
	public class LogitProjectSettings : ILogitProjectSettings, ISupportDirtyEvents, ISupportErrorQueries
	{
		readonly DoubleSetting dStepValue = new DoubleSetting(1, 0.01, 1);
		readonly IntegerSetting iMaxIterations = new IntegerSetting(100, 1, 100);
		readonly DoubleSetting dConvergenceLimit = new DoubleSetting(0.00001, 0.00001, 10);
		readonly BooleanSetting bUseRespondentWeights = new BooleanSetting(true);
		public double StepValue
		{
			// Assigning the value already held does nothing, so reloading identical settings
			// neither sets the dirty flag nor raises DirtyChanged; the other three setters follow
			// the same pattern.
			set { if (dStepValue.Value != value) { dStepValue.Value = value; SetDirty(); } }
			get { return dStepValue.Value; }
		}
		public SettingDefaults<double> StepValueDefaults
		{
			get { return dStepValue.Defaults; }
		}
		public int MaxIterations
		{
			set { if (iMaxIterations.Value != value) { iMaxIterations.Value = value; SetDirty(); } }
			get { return iMaxIterations.Value; }
		}
		public SettingDefaults<int> MaxIterationsDefaults
		{
			get { return iMaxIterations.Defaults; }
		}
		public double ConvergenceLimit
		{
			set { if (dConvergenceLimit.Value != value) { dConvergenceLimit.Value = value; SetDirty(); } }
			get { return dConvergenceLimit.Value; }
		}
		public SettingDefaults<double> ConvergenceLimitDefaults
		{
			get { return dConvergenceLimit.Defaults; }
		}
		public bool UseRespondentWeights
		{
			set { if (bUseRespondentWeights.Value != value) { bUseRespondentWeights.Value = value; SetDirty(); } }
			get { return bUseRespondentWeights.Value; }
		}
		public bool UseRespondentWeightsDefault
		{
			get { return bUseRespondentWeights.Default; }
		}

		#region ISupportDirty Members

		public event DirtyEventHandler DirtyChanged;

		bool bIsDirty = false;
		/// <summary>
		/// Keeps the dirty flag out of XML serialization, so a freshly deserialized instance starts
		/// with the initializer's false.
		/// </summary>
		[XmlIgnore()]
		public bool IsDirty
		{
			get { return bIsDirty; }
		}

		/// <summary>
		/// The flag can only turn true here. DirtyChanged fires on every call, even when the object
		/// was already dirty, and always carries the Dirty arguments.
		/// </summary>
		public void SetDirty()
		{
			bool b = true;
			bIsDirty |= b;
			if (DirtyChanged != null) DirtyChanged(this, bIsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
		}

		/// <summary>
		/// Resets the flag and raises DirtyChanged with NotDirty on every call, whatever the
		/// previous state.
		/// </summary>
		public void ClearDirty()
		{
			bIsDirty = false;
			if (DirtyChanged != null) DirtyChanged(this, bIsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
		}
		#endregion

		#region ISupportErrorQueries Members
		public IEnumerable<ErrorQueryInfo> QueryErrors(object obj = null)
		{
			// The argument is treated as the model name shown in each message; passing a
			// non-string object throws InvalidCastException here.
			string modName = (string)obj;
			ErrorQueryList errors = new ErrorQueryList();
			if (!dStepValue.IsValid)
				errors.Add("Model '{0}': The 'Step size' is invalid.", modName);
			if (!iMaxIterations.IsValid)
				errors.Add("Model '{0}': The 'Maximum number of iterations' is invalid.", modName);
			if (!dConvergenceLimit.IsValid)
				errors.Add("Model '{0}': The 'Convergence limit' is invalid.", modName);
			// An empty list means all three checked settings are valid.
			return errors;
		}
		#endregion
	}
}
