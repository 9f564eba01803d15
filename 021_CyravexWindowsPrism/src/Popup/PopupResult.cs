namespace Cyravex.Windows.Prism.Popup
{
    /// <summary>
    /// How a popup was closed, and the data its view model closed it with (null when none).
    /// </summary>
    public class PopupResult
    {
        public PopupResult(PopupCloseStates resultState, object resultInfos = null)
        {
            ResultState = resultState;
            ResultInfos = resultInfos;
        }

        public PopupCloseStates ResultState { get; private set; }

        public object ResultInfos { get; private set; }
    }
}
