/*
 * Chooses a device type name for a communication module article, falling back to
 * "IdentCommunication" when the article string is null or empty, or when the product service lists
 * no device types outside the identification systems. The public GetPreferableDeviceType asks the
 * product service for the article's device types and removes identification-system types. It hands
 * the rest to the private overload, which prefers a fixed per-article mapping, then the first
 * controller or IO-system type, then the first remaining type.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.Talnedor.Product.IdentConfigurator.Helper
{
    internal class CommunicationModuleDeviceTypeHelper
    {
        private static IEnumerable<string> GetPossibleNotIdentDeviceTypes(string communicationMlfb, IProductService productService)
        {
            var deviceTypes = productService.GetDeviceTypesForArticle(communicationMlfb, EditionsFilterMode.SearchEditions);
            // Except also removes duplicate names while keeping the order the service returned
            // them in.
            return deviceTypes.Select(dt => dt.Name).Except(DeviceTypes.IdentificationSystems.All);
        }

        private static string GetPreferableDeviceType(List<string> notIdentDeviceTypes, string mlfb)
        {
            var coreDeviceTypes = DeviceTypes.Controller.All.Concat(DeviceTypes.IoSystems.All).ToList();
            var specialDeviceTypes = notIdentDeviceTypes.Intersect(coreDeviceTypes).ToList();
            string preferableDeviceType = TryGetPreferableDeviceTypeForMlfb(mlfb);
            // The fixed mapping wins even if its type is not among the listed ones; it is reached
            // only when the service reported at least one non-identification type, since the
            // public overload returns earlier otherwise.
            if (!string.IsNullOrEmpty(preferableDeviceType))
            {
                return preferableDeviceType;
            }
            if (!specialDeviceTypes.Any())
            {
                return notIdentDeviceTypes.FirstOrDefault();
            }
            return specialDeviceTypes.FirstOrDefault();
        }

        public static string GetPreferableDeviceType(string communicationMlfb, IProductService productService)
        {
            if (string.IsNullOrEmpty(communicationMlfb))
            {
                return "IdentCommunication";
            }

            var notIdentDeviceTypes = GetPossibleNotIdentDeviceTypes(communicationMlfb, productService).ToList();

            if (!notIdentDeviceTypes.Any())
            {
                return "IdentCommunication";
            }
            return GetPreferableDeviceType(notIdentDeviceTypes, communicationMlfb);
        }

        private static string TryGetPreferableDeviceTypeForMlfb(string mlfb)
        {
            switch (mlfb)
            {
                case "6ES7147-5JD00-0BA0":
                    return "ET200_AL";
                case "6GT2002-0GA10":
                    return "S7_300";
                default:
                    return string.Empty;
            }
        }

    }
}
