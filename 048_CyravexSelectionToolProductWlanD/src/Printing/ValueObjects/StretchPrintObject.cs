/*
 * Carries the stretch section of a printout: distance, Fresnel zone radius and free-space loss,
 * each held as a header string with its value string.
 */
namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Printing.ValueObjects
{
    public class StretchPrintObject
    {
        public string DistanceHeader { get; set; }

        public string Distance { get; set; }

        public string RadiusFresnelZoneHeader { get; set; }

        public string RadiusFresnelZone { get; set; }

        public string FreeSpaceLossHeader { get; set; }

        public string FreeSpaceLoss { get; set; }

        public string Title { get; set; }
    }
}
