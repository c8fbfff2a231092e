/*
 * Describes an analysis variable: a label, a type and an ordered list of categories, each with a
 * label, a numeric value and an Offstate flag. Categories is the XML-serialized view, while the
 * indexer and CategoryCount are excluded from serialization and work on the underlying list.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

namespace BRASATEC.Data.MBC
{
	public class VariableCategory
	{
		public string Label { get; set; }
		public double Value { get; set; }
		public bool Offstate { get; set; }

		public VariableCategory()
		{
			this.Label = string.Empty;
			this.Value = 0.0f;
			this.Offstate = false;
		}
	}

	public class Variable
	{
		public string Label { get; set; }
		public VariableType VariableType { get; set; }
		public VariableCategory[] Categories {
			// Reading returns a new array and assigning copies into a new list, so resizing either
			// side leaves the other alone; the category objects themselves are shared.
			get { return lstCategories.ToArray(); }
			set { lstCategories = new List<VariableCategory>(value); }
		}

		private List<VariableCategory> lstCategories = new List<VariableCategory>();

		[XmlIgnore]
		public VariableCategory this[int iIndex]
		{
			get { return lstCategories[iIndex]; }
			set { lstCategories[iIndex] = value; }
		}

		[XmlIgnore]
		public int CategoryCount { get { return lstCategories.Count; } }

		[XmlIgnore]
		public bool CategoryValuesInitialized
		{
			// True as soon as any category has a non-zero Value, so categories all valued 0 read
			// as uninitialized.
			get
			{
				for (int i = 0; i < CategoryCount; i++)
				{
					if (this[i].Value != 0.0f)
						return true;
				}
				return false;
			}
		}

		public Variable()
		{
			this.Label = string.Empty;
			this.VariableType = MBC.VariableType.Independent;
		}

		public Variable(string strLabel, VariableType enumVarType)
		{
			this.Label = strLabel;
			this.VariableType = enumVarType;
		}

		public Variable(string strLabel, VariableType enumVarType, List<VariableCategory> lstCategories)
		{
			this.Label = strLabel;
			this.VariableType = enumVarType;
			// The caller's list is kept rather than copied, so later changes to that list show up
			// in this variable.
			this.lstCategories = lstCategories;
		}

		public void AddCategory(VariableCategory cat)
		{
			lstCategories.Add(cat);
		}

		public void RemoveCategory(int iIndex)
		{
			lstCategories.RemoveAt(iIndex);
		}

		public void RemoveAllCategories()
		{
			lstCategories.Clear();
		}
	}
}
