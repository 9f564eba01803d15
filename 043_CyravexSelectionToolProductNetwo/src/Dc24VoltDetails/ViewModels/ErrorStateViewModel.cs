namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Dc24VoltDetails.ViewModels
{
    /// <summary>
    /// State of a supplied network: "Ok", "Warning" or "Error", with the text id that explains a
    /// warning or an error.
    /// </summary>
    internal class ErrorStateViewModel
    {
        public ErrorStateViewModel(string status, string textId)
        {
            Status = status;
            TextId = textId;
        }

        public string Status { get; }

        public string TextId { get; }
    }
}
