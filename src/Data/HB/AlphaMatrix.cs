/*
 * Holds the settings of an alpha matrix: a type, optional custom prior means and a square prior
 * variance matrix, and a list of covariate descriptions. The XmlSerializer reads and writes the
 * Xml helper properties. The rest of the program uses the explicit IAlphaMatrixInfo members, whose
 * setters raise the dirty event only after finding a difference. CodeCovariates turns one row of
 * raw covariate values into a vector that starts with an intercept and uses dummy columns for
 * categorical covariates, and NumCodedCovariates predicts that vector's length. QueryErrors checks
 * the stored settings that apply to the current type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.ComponentModel;
using System.IO;
using System.Globalization;
using System.Windows.Forms;

using LumenWorks.Framework.IO.Csv;
using BRASATEC.Data.IO;

using BRASATEC.Forms;
using BRASATEC.Forms.Controls;

using BRASATEC.Application;
using System.Collections;

//
// Data Structures
namespace BRASATEC.Data.HB
{
	//
	// CovariateVariableInfo class
	public class CovariateVariableInfo
	{
		//
		// Fields
		public bool Include { get; set; }	// include this covariate
		public string Label { get; set; }	// label
		public CovariateType Type { get; set; }	// continuous or categorical
		public int NumCategories { get; set; }	// number of categories if categorical

		//
		// Constructor
		public CovariateVariableInfo()
		{
			// Defaults describe an included categorical covariate with two categories, which codes
			// to a single dummy column.
			Include = true;
			Label = "Covariate";
			Type = CovariateType.Categorical;
			NumCategories = 2;
		}

		public CovariateVariableInfo( bool bInclude, string strLabel, CovariateType enumType, int iNumCategories )
		{
			Include = bInclude;
			Label = strLabel;
			Type = enumType;
			NumCategories = iNumCategories;
		}

		/// <summary>
		/// Returns a new instance carrying the same four values, so edits to the copy's properties
		/// leave this instance alone.
		/// </summary>
		public CovariateVariableInfo Clone()
		{
			return new CovariateVariableInfo( Include, Label.Copy(), Type, NumCategories );
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override bool Equals( object obj )
		{
			// Casts and delegates to the typed overload, so obj must be a CovariateVariableInfo or
			// the cast throws.
			return Equals( (CovariateVariableInfo)obj );
		}

		public bool Equals( CovariateVariableInfo info )
		{
			if( Include != info.Include ) { return false; }
			// Labels are compared with String.CompareTo, which is a culture-sensitive comparison.
			if( Label.CompareTo( info.Label ) != 0 ) { return false; }
			if( Type != info.Type ) { return false; }
			if( NumCategories != info.NumCategories ) { return false; }

			return true;
		}
	}

	//
	// AlphaMatrix class
	public class AlphaMatrix : IAlphaMatrixInfo, ISupportDirtyEvents, ISupportErrorQueries
	{
		//
		// Specifications
		private AlphaMatrixType enumType;
		/// <summary>
		/// Stays null until a means vector is assigned; the interface getter hands back this same
		/// array reference.
		/// </summary>
		private double[] adPriorMeans;
		/// <summary>
		/// Kept square: the XML setter builds it square and the interface setter rejects non-square
		/// input.
		/// </summary>
		private double[,] aadPriorVariances;
		private List<CovariateVariableInfo> lstCovariates = new List<CovariateVariableInfo>();

		//
		// XML Helper Properties
		[XmlElement("Type")]
		public AlphaMatrixType XmlType
		{
			get { return enumType; }
			// Unlike the interface setter, this never raises the dirty event, so deserializing
			// leaves the object clean.
			set { enumType = value; }
		}

		[XmlArray("PriorMeans")]
		public double[] XmlPriorMeans
		{
			// Returns an empty array in place of null, so serialization always has an array to
			// write.
			get { return ( adPriorMeans == null ) ? new double[0] : adPriorMeans; }
			set { adPriorMeans = value; }
		}

		[XmlArray("PriorVariances")]
		public double[][] XmlPriorVariances
		{
			// The XmlSerializer cannot handle multidimensional arrays, so the square matrix is
			// copied out row by row as a jagged array, using the row count for both dimensions.
			get
			{
				if( aadPriorVariances == null )
				{
					return new double[0][];
				}
				else
				{
					int iNumRows = aadPriorVariances.RowCount();
					double[][] aadMatrix = new double[iNumRows][];
					for( int i = 0; i < iNumRows; i++ )
					{
						aadMatrix[i] = new double[iNumRows];
						for( int j = 0; j < iNumRows; j++ )
						{
							aadMatrix[i][j] = aadPriorVariances[i, j];
						}
					}
					return aadMatrix;
				}
			}
			set
			{
				if( value == null )
				{
					aadPriorVariances = null;
				}
				else
				{
					// The size comes from the outer length alone: three rows build a 3x3 matrix
					// and read the first three entries of each row.
					int iNumRows = value.Length;
					aadPriorVariances = new double[iNumRows, iNumRows];
					for( int i = 0; i < iNumRows; i++ )
					{
						for( int j = 0; j < iNumRows; j++ )
						{
							aadPriorVariances[i, j] = value[i][j];
						}
					}
				}
			}
		}

		[XmlArray("Covariates")]
		public CovariateVariableInfo[] XmlCovariates
		{
			get { return lstCovariates.ToArray(); }
			set { lstCovariates = new List<CovariateVariableInfo>( value ); }
		}

		//
		// Constructor
		public AlphaMatrix()
		{
		}
		
		//
		// IAlphaMatrixInfo Interface

		AlphaMatrixType IAlphaMatrixInfo.Type
		{
			get { return enumType; }
			set
			{
				if( enumType != value )
				{
					enumType = value;
					((ISupportDirtyEvents)this).SetDirty();
				}
			}
		}
		AlphaMatrixType IAlphaMatrixInfo.DefaultType { get { return AlphaMatrixType.Default; } }
		double[] IAlphaMatrixInfo.CustomPriorAlphaMeans
		{
			get { return adPriorMeans; }
			set
			{
				if( value == null ) { throw new ArgumentException( "The means vector is null." ); }

				// With no stored vector or a different length, the new array is taken without
				// comparing elements. The reference itself is stored, so later edits to the
				// caller's array reach this object without a dirty event.
				if( adPriorMeans == null || adPriorMeans.Length != value.Length )
				{
					adPriorMeans = value;
					((ISupportDirtyEvents)this).SetDirty();
				}
				else
				{
					for( int i = 0; i < value.Length; i++ )
					{
						if( value[i] != adPriorMeans[i] )
						{
							adPriorMeans = value;
							((ISupportDirtyEvents)this).SetDirty();
							break;
						}
					}
				}
			}
		}
		double[,] IAlphaMatrixInfo.CustomPriorAlphaVariances
		{
			get { return aadPriorVariances; }
			set
			{
				if( value == null ) { throw new ArgumentException( "The variances matrix is null." ); }
				// Rejects null and non-square input before any comparison.
				if( value.RowCount() != value.ColumnCount() ) { throw new ArgumentException( "The matrix is not square." ); }

				if( aadPriorVariances == null || value.RowCount() != aadPriorVariances.RowCount() )
				{
					aadPriorVariances = value;
					((ISupportDirtyEvents)this).SetDirty();
				}
				else
				{
					for( int i = 0; i < value.RowCount(); i++ )
					{
						for( int j = 0; j < value.ColumnCount(); j++ )
						{
							if( value[i, j] != aadPriorVariances[i, j] )
							{
								aadPriorVariances = value;
								((ISupportDirtyEvents)this).SetDirty();
								break;
							}
						}
					}
				}
			}
		}

		int IAlphaMatrixInfo.NumCovariates { get { return lstCovariates.Count; } }
		int IAlphaMatrixInfo.NumIncludedCovariates
		{
			get
			{
				return (from c in lstCovariates where c.Include select c).Count();
			}
		}
		IEnumerable<CovariateVariableInfo> IAlphaMatrixInfo.CovariateInfo
		{
			get { return lstCovariates; }
			set
			{
				if( value == null )
				{
					// Null clears the list and marks the object dirty only if it held covariates.
					if( lstCovariates.Count != 0 )
					{
						lstCovariates.Clear();
						((ISupportDirtyEvents)this).SetDirty();
					}
				}
				else
				{
					// A different count replaces the list outright; an equal count is compared
					// pair by pair with Equals.
					if( value.Count() != lstCovariates.Count )
					{
						lstCovariates = new List<CovariateVariableInfo>( value );
						((ISupportDirtyEvents)this).SetDirty();
					}
					else
					{							
						CovariateVariableInfo[] aValues = value.ToArray();
						for( int i = 0; i < aValues.Length; i++ )
						{
							if( !aValues[i].Equals( lstCovariates[i] ) )
							{
								lstCovariates = new List<CovariateVariableInfo>( value );
								((ISupportDirtyEvents)this).SetDirty();
								break;
							}
						}
					}
				}
			}
		}
		void IAlphaMatrixInfo.SetCovariate( int idx, bool bInclude, string strLabel, CovariateType enumType, int iNumCategories )
		{
			// idx must address an existing covariate; each field that changes marks the object
			// dirty separately.
			if( idx < 0 || idx >= lstCovariates.Count ) { throw new ArgumentException(); }

			if( lstCovariates[idx].Include != bInclude )
			{
				lstCovariates[idx].Include = bInclude;
				((ISupportDirtyEvents)this).SetDirty();
			}
			if( lstCovariates[idx].Label != strLabel )
			{
				lstCovariates[idx].Label = strLabel;
				((ISupportDirtyEvents)this).SetDirty();
			}
			if( lstCovariates[idx].Type != enumType )
			{
				lstCovariates[idx].Type = enumType;
				((ISupportDirtyEvents)this).SetDirty();
			}
			if( lstCovariates[idx].NumCategories != iNumCategories )
			{
				lstCovariates[idx].NumCategories = iNumCategories;
				((ISupportDirtyEvents)this).SetDirty();
			}
		}

		int IAlphaMatrixInfo.NumCodedCovariates
		{
			get
			{
				// Example: an included categorical covariate with 3 categories, an included
				// continuous one and an excluded 4-category one give 1 + 2 + 1 = 4. This matches
				// the length CodeCovariates returns.
				int iNum = 1;	// 1 is the intercept

				foreach( CovariateVariableInfo info in this.lstCovariates )
				{
					if( info.Include )
					{
						if( info.Type == CovariateType.Categorical )
						{
							iNum += (info.NumCategories - 1);
						}
						else
						{
							iNum++;
						}
					}
				}

				return iNum;
			}
		}
		double[] IAlphaMatrixInfo.CodeCovariates( double[] adVariables )
		{
			// Excluded covariates still need a slot in adVariables, because indices line up with
			// lstCovariates.
			if( adVariables.Length != lstCovariates.Count )
			{
				throw new System.Exception( "The number of variables does not match the number of covariates." );
			}

			List<double> lstCoded = new List<double>();
			lstCoded.Add( 1.0 );	// intercept

			for( int i = 0; i < adVariables.Length; i++ )
			{
				if( lstCovariates[i].Include )
				{
					if( lstCovariates[i].Type == CovariateType.Categorical ) //categorical
					{
						// A nonzero remainder after % 1 means a fraction, so 2.5 is rejected while
						// 2.0 passes.
						if( ( adVariables[i] % 1 ) != 0 )
						{
							throw new System.Exception( "Categorical covariates must be integers." );
						}

						int iCategory = Convert.ToInt32( adVariables[i] );	// 1 ... NumCategories

						if( iCategory < 1 || iCategory > lstCovariates[i].NumCategories )
						{
							throw new System.Exception( "An invalid category for a categorical covariate was encountered." );
						}

						// 0 0 ... 0 | 1 0 ... 0, the vector must be NumCat-1 elements long 

						double[] aCoding = new double[lstCovariates[i].NumCategories - 1];
						// Example with 3 categories: category 1 codes as [1,0], 2 as [0,1] and 3
						// as [0,0]. With a continuous second covariate, values [2, 7.5] code to
						// [1, 0, 1, 7.5].
						if( iCategory < lstCovariates[i].NumCategories )
						{
							aCoding[iCategory - 1] = 1;	// the last category is all zeros
						}

						lstCoded.AddRange( aCoding );
					}
					else	// continuous
					{
						lstCoded.Add( adVariables[i] );
					}
				}
			}

			return lstCoded.ToArray();
		}

		//
		// ISupportDirtyEvents Interface
		private event DirtyEventHandler eventDirtyChanged;
		event DirtyEventHandler ISupportDirtyEvents.DirtyChanged
		{
			add
			{
				// don't add if already in the list
				if( eventDirtyChanged == null || !eventDirtyChanged.GetInvocationList().Contains( value ) )
				{
					eventDirtyChanged += value;
				}
			}
			remove
			{
				eventDirtyChanged -= value;
			}
		}

		private bool bIsDirty = false;
		bool ISupportDirtyEvents.IsDirty { get { return bIsDirty; } }
		/// <summary>
		/// Raises the event on every call, even when the object was already dirty.
		/// </summary>
		void ISupportDirtyEvents.SetDirty() { bIsDirty = true; if( eventDirtyChanged != null ) { eventDirtyChanged( this, ( (bIsDirty) ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty ) ); } }
		void ISupportDirtyEvents.ClearDirty() { bIsDirty = false; if( eventDirtyChanged != null ) { eventDirtyChanged( this, ( (bIsDirty) ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty ) ); } }

		//
		// ISupportErrorQueries Interface
		IEnumerable<ErrorQueryInfo> ISupportErrorQueries.QueryErrors( object obj )
		{
			ErrorQueryList lst = new ErrorQueryList();

			if( enumType == AlphaMatrixType.Covariates )
			{
				for( int i = 0; i < lstCovariates.Count; i++ )
				{
					// Only included categorical covariates are checked; excluded ones may hold any
					// count.
					if( lstCovariates[i].Include && lstCovariates[i].Type == CovariateType.Categorical && lstCovariates[i].NumCategories == 0 )
					{
						lst.Add( "Error: A categorical covariate has zero categories." );
					}
				}
			}
			else if( enumType == AlphaMatrixType.CustomPrior && aadPriorVariances != null )
			{
				// These flags limit each kind of error to one message, however many entries break
				// the rule.
				bool bFirstSymmetry = true;
				bool bFirstDiagonal = true;

				int iNumCovariates = aadPriorVariances.RowCount();

				for( int i = 0; i < iNumCovariates; i++ )
				{
					for( int j = 0; j < iNumCovariates; j++ )
					{
						if( i == j && bFirstDiagonal && aadPriorVariances[i, j] <= 0.0 )
						{
							bFirstDiagonal = false;
							lst.Add( "Error: The prior alpha variances matrix contains a value less than or equal to zero in the diagonal." );
						}
						else if( i != j )
						{
							// Symmetry uses exact equality, so values that differ in the last
							// digit still count as asymmetric. Each off-diagonal pair is visited
							// twice, but the flag prevents a second message.
							if( bFirstSymmetry && aadPriorVariances[i, j] != aadPriorVariances[j, i] )
							{
								bFirstSymmetry = false;
								lst.Add( "Error: The prior alpha variances matrix must be symmetric." );
							}
						}
					}
				}
			}

			return lst;
		}		
	}
}
