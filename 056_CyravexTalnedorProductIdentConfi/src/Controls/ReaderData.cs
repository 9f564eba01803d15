/*
 * Reads a reader article's sensor size, pixel size, correction and intermediate ring flag from the
 * product catalogue at construction into read-only properties. Unlike ObjectiveData, it keeps no
 * Mlfb and uses reference equality.
 */
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.Talnedor.Product.IdentConfigurator.Controls
{
    public class ReaderData
    {
        public ReaderData(IProductService productService, string mlfb)
        {
            SensorSize = GetDoublePropertyValue(productService, mlfb, "SensorSize");
            PixelSize = GetDoublePropertyValue(productService, mlfb, "PixelSize");
            Correction = GetDoublePropertyValue(productService, mlfb, "Correction");
            UseIntermediateRings = GetBoolPropertyValue(productService, mlfb, "UseIntermediateRings");
        }

        public double Correction { get; }

        public double PixelSize { get; }

        public double SensorSize { get; }

        public bool UseIntermediateRings { get; }

        private static bool GetBoolPropertyValue(IProductService productService, string mlfb, string key)
        {
            // The raw catalogue value is converted with AsBool, and the double properties use
            // AsDouble in the same way.
            return productService.GetArticlePropertyValue(mlfb, key).AsBool();
        }
        private static double GetDoublePropertyValue(IProductService productService, string mlfb, string key)
        {
            return productService.GetArticlePropertyValue(mlfb, key).AsDouble();
        }
    }
}
