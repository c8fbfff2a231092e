namespace BRASATEC.Application.Licensing
{
    /// <summary>
    /// The kind of licence the program runs under. Demo is the default value.
    /// </summary>
    public enum LicenseTypes
    {
        Demo,
        Academic,
        AcademicResearch,
        Full
    }
}
