using Cyravex.Graph;

namespace IpcPromotionTool.Base.IpcPromotionTool.Navigation.Model
{
    /// <summary>
    /// Raised when the navigation graph is built from unknown elements or linked to a missing node.
    /// </summary>
    public class NavigationGraphException : GraphException
    {
        public NavigationGraphException(string message) : base(message)
        {
        }
    }
}
