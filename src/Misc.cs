namespace LotuserLib
{
    using Microsoft.Xna.Framework.Content;

    /// <summary>
    /// The popup delegate.
    /// </summary>
    /// <param name="sender">
    /// The sender.
    /// </param>
    /// <param name="result">
    /// The result.
    /// </param>
    /// <param name="location">
    /// The location.
    /// </param>
    public delegate void CallBackFunc(object sender, Popup.RESULT result, Popup.LOCATION location);
}
