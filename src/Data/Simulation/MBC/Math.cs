using System;
using System.Linq;
using System.Collections.Generic;

namespace BRASATEC.Data.Simulation.MBC
{
/// <summary>
/// Various mathematical utility functions, in the form of extension methods on double arrays.
/// </summary>
public static class Math
{
	public static double[] Multiply(this double[] ad, double val)
	{
		// Returns a new array and leaves the input unchanged.
		return ad.Select(d => d * val).ToArray();
	}

	public static double[] Exp(this double[] ad)
	{
		return ad.Select(d => System.Math.Exp(d)).ToArray();
	}

	// Scale the values so that they sum to one.
	public static double[] Normalize(this double[] ad)
	{
		double dSum = ad.Sum();
		// Exp then Normalize turns utilities {0, ln 3} into shares {0.25, 0.75}. A zero sum gives
		// NaN or infinity.
		return ad.Select(d => d / dSum).ToArray();
	}

	public static int[] Round(this double[] ad)
	{
		// Halves round away from zero: 2.5 gives 3 and -2.5 gives -3.
		return ad.Select(d => Convert.ToInt32(System.Math.Round(d, MidpointRounding.AwayFromZero))).ToArray();	  
	}
	
	public static int FirstChoice(this double[] ad)
	{
		List<double> lst = new List<double>(ad);
		// Ties go to the lowest index, so {0.2, 0.5, 0.5} gives 1. An empty array throws.
		return lst.IndexOf(ad.Max());
	}
}
}
