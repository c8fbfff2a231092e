namespace BRASATEC.Forms
{
    /// <summary>
    /// Checks a text box's text: an empty or null result means valid, otherwise it is the error
    /// message to show.
    /// </summary>
    public delegate string TextBoxExtenderIsValidHandler(string strText);
}
