/*
 * Loads a report template, registers the logo, the caller's content and the disclaimer as business
 * objects, and renders it; the two helper methods pick the print providers that can handle given
 * business objects and collect their print data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.Printing.Constants;
using Cyravex.Base.Printing;
using Cyravex.Base.SelectionTool.Printing.ValueObjects;
using Cyravex.Base.Text;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using Cyravex.ServiceLocation;
using Cyravex.Windows;
using Stimulsoft.Report;

namespace Cyravex.Base.Prism.SelectionTool.Printing.Utility
{
    public static class ReportCreator
    {
        /// <summary>
        /// Die Logo Daten werden nicht mehr per Text sondern als Stream gesetzt, damit die Signatur in der richtigen Auflösung gedruckt werden kann
        /// </summary>
        public static StiReport Create(PrintData printData, ITextAppComponent textAppComponent)
        {
            var report = new StiReport();

            // Without a template path in the print data, the default template under the
            // application's data folder is used.
            string templatePath = string.IsNullOrEmpty(printData.TemplatePath) ? AppDomain.CurrentDomain.BaseDirectory + ConfigurationHelper.DataFolderPath + @"Printing\Template\Template.mrt" : printData.TemplatePath;
            report.Load(templatePath);

            var disclaimer = new DisclaimerPrintObject(textAppComponent);

            var logoMetaInfos = new GraphicMetaInfos(ServiceLocator.Current.GetInstance<IProductService>(), ServiceLocator.Current.GetInstance<ILogger>(), ImageTypes.Logo);
            var presenter = GraphicPresenterFactory.GetGraphicPresenter("Siemens-Logo", logoMetaInfos, null);

            // The logo bytes are exported from the presenter each time the report reads Logo, not
            // at this point.
            LogoPrintObject logo = new LogoPrintObject(()=> (byte[]) presenter.ExportImage(ImageEncoders.Png, ImageExportFormats.ByteArray));
            report.RegBusinessObject("LogoData", "LogoData", logo);

            // Registered under the print data's own ContentName, which the template has to use to
            // reach the content.
            report.RegBusinessObject(printData.ContentName, printData.ContentName, printData.Content);

            report.RegBusinessObject("DisclaimerPrintData", "DisclaimerPrintData", disclaimer);

            // Runs after all three registrations so the report dictionary includes each of them
            // before rendering.
            report.Dictionary.SynchronizeBusinessObjects(4);
            report.Render(false);

            return report;
        }

        public static IEnumerable<PrintData> CreateMultiPrintData(IEnumerable<IPrintProvider> printProviders, IEnumerable<object> businessObjects)
        {
            // Providers that are not multi-content providers or refuse the objects map to null and
            // are filtered out; the result is lazy, so CanPrint and GetPrintData run only when it
            // is enumerated.
            return printProviders.Select(provider =>
            {
                var multiPrintProvider = provider as IMultiContentPrintProvider;
                if (multiPrintProvider != null && multiPrintProvider.CanPrint(businessObjects))
                    return multiPrintProvider.GetPrintData(businessObjects);

                return null;
            }).Where(content => content != null);
        }

        public static IEnumerable<PrintData> CreateSinglePrintData(IEnumerable<IPrintProvider> printProviders, object businessObject)
        {
            // Same selection as CreateMultiPrintData, for single-object providers and one business
            // object.
            return printProviders.Select(provider =>
            {
                var singlePrintProvider = provider as ISingleContentPrintProvider;
                if (singlePrintProvider != null && singlePrintProvider.CanPrint(businessObject))
                    return singlePrintProvider.GetPrintData(businessObject);

                return null;
            }).Where(content => content != null);
        }
    }
}
