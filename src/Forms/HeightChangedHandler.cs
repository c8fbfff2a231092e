namespace BRASATEC.Forms
{
    /// <summary>
    /// Reports a change in a control's height; iNumPixels is the signed change (new minus old).
    /// </summary>
    public delegate void HeightChangedHandler(object sender, int iNumPixels);
}
