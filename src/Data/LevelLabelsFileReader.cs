/*
 * Reads a CSV file of level labels into per-covariate maps of label and value, which Query then
 * looks up. Open first decides whether the first row is a header. It then reads rows until a null
 * or empty one, turning the file's 1-based covariate and level numbers into 0-based keys. A row
 * with no value column uses the level's 0-based index as its value. A bad row raises an exception
 * naming its row, and an IOException is rethrown with the file name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using BRASATEC.Data.IO;

namespace BRASATEC.Data
{
	public class LevelLabelsFileReader
	{
		private Dictionary<int, Dictionary<int, string>> dicLabels = new Dictionary<int, Dictionary<int, string>>();
		private Dictionary<int, Dictionary<int, double>> dicValues = new Dictionary<int, Dictionary<int, double>>();

		private LevelLabelsFileReader()
		{
		}

		public static LevelLabelsFileReader Open( string strFileName, CultureInfo locale )
		{
			try
			{
				LevelLabelsFileReader reader = new LevelLabelsFileReader();

				using( CSVFileReader csv = CSVFileReader.Open( strFileName, locale ) )
				{
					int iRowNumber = 1;

					// determine whether first row is header or data (just check first element is number)
					// then move back to the start of the file if it is data
					try
					{
						string[] aRow = csv.ReadLine();

						// An empty file has no first row; the catch below reports it as a header
						// error.
						if( aRow == null ) { throw new Exception(); }

						double dValue = 0.0;

						// A numeric first cell means the file has no header, so that row is read
						// again as data; otherwise row numbers in messages start at 2.
						if( Double.TryParse( aRow[0], out dValue ) )
						{
							// its a number
							csv.SeekToBegin();
						}
						else
						{
							// its not a number
							// read the next row
							iRowNumber = 2;
						}
					}
					catch
					{
						throw new Exception( "There was an error attempting to read the header row." );
					}

					string[] row;

					while( true )
					{
						row = csv.ReadLine();
						if( row == null || row.Length == 0 ) { break; }

						if( row.Length != 3 && row.Length != 4 )
						{
							throw new Exception( String.Format( "There are {0} columns on row {1}, however there should be 3 (for level labels) or 4 (for level labels and values).  Something may be wrong with the file.", row.Length, iRowNumber ) );
						}

						try
						{
							// A row "1,3,Low" stores "Low" under covariate 0, level 2, with the
							// value 2.0.
							int iCovariate = Convert.ToInt32( row[0] ) - 1;
							int iLevel = Convert.ToInt32( row[1] ) - 1;

							if( !reader.dicLabels.ContainsKey( iCovariate ) )
							{
								reader.dicLabels[iCovariate] = new Dictionary<int, string>();
								reader.dicValues[iCovariate] = new Dictionary<int, double>();
							}

							string strLabel = row[2];

							// Surrounding quotes are stripped and doubled quotes collapsed, so "a
							// ""b""" becomes a "b".
							if( strLabel.StartsWith( "\"" ) && strLabel.EndsWith( "\"" ) )
							{
								strLabel = strLabel.Remove( 0, 1 );
								strLabel = strLabel.Remove( strLabel.Length - 1, 1 );
							}

							strLabel = strLabel.Replace( "\"\"", "\"" );
							// A repeated covariate and level pair overwrites the earlier label and
							// value.
							reader.dicLabels[iCovariate][iLevel] = strLabel;

							if( row.Length == 4 )
							{
								reader.dicValues[iCovariate][iLevel] = Convert.ToDouble( row[3], locale );
							}
							else
							{
								reader.dicValues[iCovariate][iLevel] = (double)iLevel;
							}
						}
						catch
						{
							throw new Exception( String.Format( "There was an error reading row {0}.  Please make sure the file is formatted correctly.", iRowNumber ) );
						}

						iRowNumber++;
					}
				}

				return reader;
			}
			catch( System.IO.IOException exc )
			{
				throw new System.IO.IOException( String.Format( "The file '{0}' could not be opened.  It may be open in another application.", strFileName ), exc );
			}
		}

		/// <summary>
		/// Keys are 0-based; when either key is missing it returns false and leaves the ref
		/// arguments unchanged.
		/// </summary>
		public bool Query( int att, int lev, ref string strLabel, ref double dValue )
		{
			if( !dicLabels.ContainsKey( att ) )
			{
				return false;
			}

			if( !dicLabels[att].ContainsKey( lev ) )
			{
				return false;
			}

			strLabel = dicLabels[att][lev];
			dValue = dicValues[att][lev];

			return true;
		}
	}

	public class TupleTable<TKeySourceType, TKey, TValue> : MultikeyDictionary<TKey, TValue>
	{
		public TKeySourceType[] Sources { get; set; }
	}
}
