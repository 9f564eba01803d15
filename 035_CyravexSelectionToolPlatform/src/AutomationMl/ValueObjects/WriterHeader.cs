namespace Cyravex.SelectionTool.Platform.AutomationMl.ValueObjects
{
    /// <summary>
    /// Names the program that writes an AutomationML file; written into the file's WriterHeader.
    /// </summary>
    public class WriterHeader
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Vendor { get; set; }

        public string VendorUrl { get; set; }
    }
}
