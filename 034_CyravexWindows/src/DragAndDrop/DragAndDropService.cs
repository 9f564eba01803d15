namespace Cyravex.Windows.DragAndDrop
{
    /// <summary>
    /// Drag and drop service of a control; XamlRenderer creates one on its first render and keeps
    /// it. No member of it is called yet.
    /// </summary>
    public class DragAndDropService
    {
    }
}
