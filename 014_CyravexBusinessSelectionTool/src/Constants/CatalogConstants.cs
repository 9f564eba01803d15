/*
 * Holds string constants for catalog kinds, folder names, command labels and the root catalog
 * entry; CommandLabels yields the three command label constants in a fixed order.
 */
using System.Collections.Generic;

namespace Cyravex.Business.SelectionTool.Constants
{
    public static class CatalogConstants
    {
        /// <summary>
        /// The iterator runs anew on each enumeration, so callers always get the labels in this
        /// order and cannot change the sequence.
        /// </summary>
        public static IEnumerable<string> CommandLabels
        {
            get
            {
                yield return NewEngineeringSoftwareLabel;
                yield return OpenSmartFilterLabel;
                yield return GoToDc24VoltLabel;
            }
        }

    public const string NonFixCatalog = "NonFix";
    public const string FixCatalog = "Fix";
    public const string GoToDc24VoltLabel = "GoToDc24VoltCommand";
    public const string OpenSmartFilterLabel = "OpenSmartFilterCommand";
    public const string NewEngineeringSoftwareLabel = "NewEngineeringSoftwareCommand";
    public const string StarterKitsFolder = "StarterKits";
    public const string SiplusFolder = "SIPLUS";
    public const string ExtensionUnits = "ExtensionUnits";
    public const string ControlElements = "ControlElements";
    public const string RootCatalogId = "DeviceFamilies";
    public const string RootCatalogSource = "Family";
    public const string RootCatalogPosition = "1";
    }
}
