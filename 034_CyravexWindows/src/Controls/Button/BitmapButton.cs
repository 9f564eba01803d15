namespace Cyravex.Windows.Controls.Button
{
    /// <summary>
    /// A button whose content is a bitmap, e.g. the validation button of the tool bar.
    /// </summary>
    public class BitmapButton : System.Windows.Controls.Button
    {
    }
}
