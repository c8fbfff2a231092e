using BRASATEC.Data.MBC;

namespace BRASATEC.MBC.Models
{
    /// <summary>
    /// Keeps the model of each dependent variable.
    /// </summary>
    public interface IModelManager
    {
        /// <summary>
        /// The stored model, created if missing; with bReadOnly, a detached copy, and a missing
        /// model throws.
        /// </summary>
        IModel GetModel(int iVariable, IVariableInfo varinfo, bool bReadOnly);

        /// <summary>
        /// astrErrors receives the problems found; empty when the model is valid.
        /// </summary>
        bool IsModelValid(int iVariable, IVariableInfo varinfo, ref string[] astrErrors);

        /// <summary>
        /// Replaces the specs of the dependent variables that the file names with its rows.
        /// </summary>
        void ImportModels(ModelSpecificationFile file, IVariableInfo varinfo);

        /// <summary>
        /// Copies the logit settings of iVariable's model to the other dependent variables' models.
        /// </summary>
        void ApplyLogit(int iVariable, IVariableInfo varinfo);

        /// <summary>
        /// Copies the HB settings of iVariable's model to the other dependent variables' models.
        /// </summary>
        void ApplyHB(int iVariable, IVariableInfo varinfo);
    }
}
