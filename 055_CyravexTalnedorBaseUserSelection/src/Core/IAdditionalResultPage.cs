namespace Cyravex.Talnedor.Base.UserSelection.Engine.Core
{
    /// <summary>
    /// A page shown beside the result page; it follows the result page's description switch.
    /// </summary>
    public interface IAdditionalResultPage
    {
        bool ShowDescription { get; set; }
    }
}
