/*
 * Lists the two kinds of transmission medium: a wired cable or a wireless link.
 */
namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Core
{
    public enum TransmissionMediumTypes
    {
        Cable,
        Wireless
    }
}
