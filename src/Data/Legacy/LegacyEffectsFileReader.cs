/*
 * Reads an effects file whose first line lists attribute numbers as whitespace-separated tokens,
 * where a "-" marks a linear attribute, a "#" marks an excluded one, a plain number marks a
 * part-worth one and "0" turns on estimation of the none option. Each later nonblank line names
 * two attribute numbers forming an interaction. Read sizes Codings to the highest attribute number
 * seen and fills Codings, EstimateNone and Interactions from those lines.
 */
using System;
using System.IO;
using BRASATEC.Data.IO;
using System.Collections.Generic;

namespace BRASATEC.Data.Legacy {
	public class LegacyEffectsFileReader {

		/// <summary>
		/// Indexed by attribute number minus one. For the first line "1 -2 #4 0" it holds
		/// PartWorth, Linear, Excluded, Excluded, and EstimateNone is true.
		/// </summary>
		public Conjoint.AttributeCodingMethod[] Codings { get; private set; }
		public Conjoint.AttributeInteraction[] Interactions { get; private set; }
		public bool EstimateNone { get; private set; }

		public static LegacyEffectsFileReader Read(string strFile) {
			
			// Validate the file exists
			if(!File.Exists(strFile)) {
				throw new Exception("The effects file does not exist.");
			}

			// Read the effects file
			string[] astrLines = File.ReadAllLines(strFile);
			if(astrLines == null || astrLines.Length == 0) {
				throw new Exception("The effects file is empty.");
			}

			// Tokenize first line and determine number of attributes
			string[] astrEffects = astrLines[0].Split(new char[]{' ', '\t'}, StringSplitOptions.RemoveEmptyEntries);
			int iMaxAttribute = 0;
			for(int iToken = 0; iToken < astrEffects.Length; iToken++) {
				// The highest attribute number sets the array size; an unlisted attribute keeps
				// coding Excluded.
				iMaxAttribute = Math.Max(iMaxAttribute, Convert.ToInt32(astrEffects[iToken].Replace("-", "").Replace("#", "")));
			}

			// Create Attribute Info Object
			LegacyEffectsFileReader read = new LegacyEffectsFileReader();
			read.Codings = new Conjoint.AttributeCodingMethod[iMaxAttribute];
			read.EstimateNone = false;
			for(int iToken = 0; iToken < iMaxAttribute; iToken++) {
				read.Codings[iToken] = Conjoint.AttributeCodingMethod.Excluded;
			}
			for(int iToken = 0; iToken < astrEffects.Length; iToken++) {
				string strToken = astrEffects[iToken];
				// File numbers are 1-based, so "3" becomes index 2, and the token "0" becomes -1,
				// which is the value that sets EstimateNone below.
				int iAttribute =  Convert.ToInt32(strToken.Replace("-", "").Replace("#","")) - 1;
				if(strToken.Contains("-")) {
					read.Codings[iAttribute] = Conjoint.AttributeCodingMethod.Linear;
				}
				else if(strToken.Contains("#")) {
					read.Codings[iAttribute] = Conjoint.AttributeCodingMethod.Excluded;
				}
				else if(iAttribute >= 0) {
					read.Codings[iAttribute] = Conjoint.AttributeCodingMethod.PartWorth;
				}
				else if(iAttribute == -1) {
					read.EstimateNone = true;
				}
			}

			// Add Interactions
			List<Conjoint.AttributeInteraction> listInteractions = new List<Conjoint.AttributeInteraction>();
			// Interaction lines start on the second line. Blank lines are skipped, and any other
			// line must hold exactly two tokens or the whole read fails.
			for(int iLine = 1; iLine < astrLines.Length; iLine++) {
				string strLine = astrLines[iLine].Trim();
				if(!string.IsNullOrEmpty(strLine)) {
					astrEffects = strLine.Split(new char[]{' ', '\t'}, StringSplitOptions.RemoveEmptyEntries);
					if(astrEffects.Length != 2) {
						throw new Exception("The effects file has an invalid interaction specified.");
					}
					// Interactions are stored zero-based, so the line "1 3" becomes the pair (0,
					// 2).
					int iAttribute1 = Convert.ToInt32(astrEffects[0]) - 1;
					int iAttribute2 = Convert.ToInt32(astrEffects[1]) - 1;
					listInteractions.Add(new Conjoint.AttributeInteraction(iAttribute1, iAttribute2));
				}
			}
			read.Interactions = listInteractions.ToArray();

			return read;
			
		}

	}
}
