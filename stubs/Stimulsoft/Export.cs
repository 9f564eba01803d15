// Stands in for the export settings of the Stimulsoft reports engine (Stimulsoft.Report.Export): they are
// only held, as the plain text export of this stand-in draws no images.
namespace Stimulsoft.Report.Export
{
    public enum StiImageResolutionMode
    {
        Auto
    }

    public abstract class StiExportSettings
    {
        public float ImageQuality { get; set; }

        public float ImageResolution { get; set; }
    }

    public class StiPdfExportSettings : StiExportSettings
    {
        public StiImageResolutionMode ImageResolutionMode { get; set; }
    }

    public class StiXpsExportSettings : StiExportSettings
    {
    }

    public class StiWord2007ExportSettings : StiExportSettings
    {
    }

    public class StiJsonExportSettings : StiExportSettings
    {
    }
}
