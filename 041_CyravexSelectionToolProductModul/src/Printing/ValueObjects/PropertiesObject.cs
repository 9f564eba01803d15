/*
 * Pairs an article text with its Mlfb for printing; both are set by the constructor and remain
 * settable.
 */
namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Printing.ValueObjects
{
    public class PropertiesObject
    {
        public PropertiesObject(string articleText, string mlfb)
        {
            ArticleText = articleText;
            Mlfb = mlfb;
        }

        public string ArticleText { get; set; }
        public string Mlfb { get; set; }
    }
}
