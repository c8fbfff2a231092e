namespace BRASATEC.MBC.Models
{
    /// <summary>
    /// Handles an event about a model.
    /// </summary>
    public delegate void ModelEventHandler(IModel model);
}
