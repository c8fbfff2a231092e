using System;

namespace BRASATEC.Data.MBC
{
	public class VariableDependency
	{
		public int Variable1 { get; set; }		// 0-based
		public int Variable2 { get; set; }		// 0-based
		public int[] Categories { get; set; }	// 0-based, first is the independent variable, second is the dependent variable

		/// <summary>
		/// Compares the two variable indices and then the category arrays element by element. A
		/// null argument or null Categories throws.
		/// </summary>
		public static bool Equals(VariableDependency vd1, VariableDependency vd2)
		{
			if (vd1.Variable1 != vd2.Variable1)
				return false;
			if (vd1.Variable2 != vd2.Variable2)
				return false;
			if (vd1.Categories.Length != vd2.Categories.Length)
				return false;
			for (int i = 0; i < vd1.Categories.Length; i++)
				if (vd1.Categories[i] != vd2.Categories[i])
					return false;

			return true;
		}

		public override bool Equals(object o)
		{
			// A cast that fails throws instead of returning false, and a null argument throws
			// inside the static Equals.
			return VariableDependency.Equals(this, (VariableDependency)o);
		}

		public override int GetHashCode()
		{
 			// The hash comes from the variable indices and the category values, so two instances
 			// that are Equal have the same hash code.
 			unchecked
 			{
 				int hash = this.Variable1 * 31 + this.Variable2;
 				if (this.Categories != null)
 					foreach (int c in this.Categories)
 						hash = hash * 31 + c;
 				return hash;
 			}
		}

		public static bool operator ==(VariableDependency vd1, VariableDependency vd2)
		{
			if (object.ReferenceEquals(vd1, vd2))
				return true;
			if (object.ReferenceEquals(vd1, null) || object.ReferenceEquals(vd2, null))
				return false;
			return VariableDependency.Equals(vd1, vd2);
		}

		public static bool operator !=(VariableDependency vd1, VariableDependency vd2)
		{
			return !(vd1 == vd2);
		}

		public VariableDependency() { }

		public VariableDependency(int iVar1, int iVar2, int[] aiCategories)
		{
			this.Variable1 = iVar1;
			this.Variable2 = iVar2;
			this.Categories = aiCategories;
		}
	};
}
