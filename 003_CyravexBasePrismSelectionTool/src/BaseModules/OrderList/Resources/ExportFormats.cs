/*
 * Names the export formats of the order list as string constants. Being const, each value is
 * compiled into every caller that uses it.
 */
namespace Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.Resources
{
    public static class ExportFormats
    {
        public const string Pdf = "PDF";
        public const string IndustryMall = "IndustryMall";
        public const string IndustryConfiguration = "IndustryConfiguration";
        public const string Csv = "CSV";
        public const string Cax = "CAX";
        public const string Excel = "EXCEL";
        public const string SpecificationTexts = "SpecificationTexts";
    }
}
