namespace Cyravex.Business.SelectionTool.Specific
{
    /// <summary>
    /// Keys shared by the device-specific helpers: device type ids, article group names and
    /// article property names, each spelled as the product data holds it.
    /// </summary>
    public struct KeyValueCollection
    {
        public const string FcPlugsAvailable = "FcPlugsAvailable";
        public const string IndustrialFlatPanelWide = "IndustrialFlatPanelWide";
        public const string Interfacemodule = "Interfacemodule";
        public const string OtherDevice = "OtherDevice";
        public const string PanelIpc477DPro = "PanelIpc477DPro";
    }
}
