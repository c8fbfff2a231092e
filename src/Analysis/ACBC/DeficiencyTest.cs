/*
 * Tests whether the design in a build file can support estimating iNumVariables logit parameters.
 * Every concept's utility is computed with each parameter set to 0.1, choice probabilities are
 * taken per task, and each concept row is centred on the probability-weighted mean. The
 * probability-weighted outer products go into a single information matrix, and Run returns true
 * when its determinant falls below 1.0e-10.
 */
using System;

namespace BRASATEC.Analysis.ACBC
{
	public class DeficiencyTest {
		public static bool Run(string strFile, int iNumVariables) {
			// This matrix accumulates across every respondent and every task and is never reset.
			double[][] dMatrix = ArrayExtensions.AllocateMatrix<double>(iNumVariables);

			using (ACBCBuildFileReader reader = ACBCBuildFileReader.Open(strFile)) {
				double[] dSumProduct = new double[iNumVariables];
				dSumProduct.Initialize<double>(0.0);

				for (int resp = 0; resp < reader.NumRespondents; resp++) {
					BuildRespondent respData = null;
					reader.GetRespondent(resp, ref respData);

					for (int t = 0; t < respData.Tasks.Length; t++) {
						int alts = respData.Tasks[t].X.RowCount();
						
						double[] dUtility = new double[alts];
						double dSumUtility = 0.0;
						for (int alt = 0; alt < alts; alt++) {
							for (int att = 0; att < iNumVariables; att++) {
								// This is the same as setting every parameter to 0.1, so a row
								// coded 1, 0, 1 gets utility 0.2.
								dUtility[alt] += respData.Tasks[t].X[alt][att] * 0.1; // scale parameters to improve rounding accuracy when normalizing
							}

							dUtility[alt] = System.Math.Exp(dUtility[alt]);
							dSumUtility += dUtility[alt];
						}

						dSumProduct.Initialize<double>(0.0);
						for (int alt = 0; alt < alts; alt++) {
							dUtility[alt] /= dSumUtility;
							for (int att = 0; att < iNumVariables; att++) {
								dSumProduct[att] += respData.Tasks[t].X[alt][att] * dUtility[alt];
							}
						}

						for (int alt = 0; alt < alts; alt++) {
							for (int var = 0; var < iNumVariables; var++) {
								// The centring modifies the respondent's X in place.
								respData.Tasks[t].X[alt][var] -= dSumProduct[var];
							}
						}

						for (int alt = 0; alt < alts; alt++) {
							for (int i = 0; i < iNumVariables; i++) {
								for (int j = 0; j < iNumVariables; j++) {
									dMatrix[i][j] += respData.Tasks[t].X[alt][i] * respData.Tasks[t].X[alt][j] * dUtility[alt];
								}
							}
						}
					}
				}
			}

			// A near-zero determinant means the matrix is close to singular, so true signals a
			// deficient design.
			if (MatrixMath.Determinant(dMatrix) < 1.0e-10) {
				return true;
			}
			else {
				return false;
			}
		}
	}
}
