namespace Cyravex.Base.Windows.SelectionTool.Controls.ContentControl
{
    /// <summary>
    ///     Busy indicator placed over content while that content is being rendered; it keeps the look of
    ///     <see cref="BusyIndicator" />.
    /// </summary>
    public class RenderingBusyIndicator : BusyIndicator
    {
    }
}
