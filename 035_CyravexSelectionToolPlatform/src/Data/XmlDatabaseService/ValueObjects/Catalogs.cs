namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.ValueObjects
{
    /// <summary>
    /// One catalogue entry as the caches keep it: the item, its dotted position in the catalogue
    /// tree, its kind and the device (product) whose catalogue holds it.
    /// </summary>
    public class Catalogs
    {
        public string CatalogItemID { get; set; }

        public string CatalogPosition { get; set; }

        public string CatalogItemType { get; set; }

        public string Device { get; set; }
    }
}
