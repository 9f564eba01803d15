using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.Services;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using Cyravex.ServiceLocation;
using Cyravex.Windows;
using System;
using System.Diagnostics.CodeAnalysis;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Image.Services
{
    /// <summary>
    /// Helper class to create graphic presenter for collect graphics.
    /// </summary>
    public class GraphicPresenterService : IGraphicPresenterService
    {
        /// <summary>
        /// Get graphic presenter by image type.
        /// 
        /// ! Please not forget to tell user, that there is no image for article available !
        /// (This method could return null.)
        /// </summary>
        /// <param name="source"> The source, for which the image should be generated.</param>
        /// <param name="imageType">A string representation of a <see cref="ImageTypes"/>. If the string could not be parsed as valid enum. The image type <see cref="ImageTypes.BITMAP"/> will be used as fallback type.</param>
        public IGraphicPresenter GetGraphicPresenter(Object source, string imageType)
        {
            ImageTypes itype;
            // An unknown or null type string falls back to BITMAP instead of failing.
            if (!Enum.TryParse(imageType, out itype))
            {
                itype = ImageTypes.BITMAP;
            }

            // Any missing service returns null without an exception, and callers must then tell
            // the user that no image is available.
            var serviceLocater = ServiceLocator.Current;
            var solutionGraph = serviceLocater.TryGetInstance<ISolutionGraph>();
            if (solutionGraph == null)
            {
                return null;
            }
            var productService = serviceLocater.TryGetInstance<IProductService>();
            if (productService == null)
            {
                return null;
            }
            // GetInstance is used here rather than TryGetInstance, so a logger that is not
            // registered may throw instead of reaching the null check.
            var logger = serviceLocater.GetInstance<ILogger>();
            if (logger == null)
            {
                return null;
            }


            // Only dimension drawings are kept at their natural size; every other type is
            // stretched.
            var graphicMetaInfos = new GraphicMetaInfos(solutionGraph, productService, logger, itype)
            {
                StretchNone = (itype == ImageTypes.DIMENSION_DRAWING)
            };

            

            return GraphicPresenterFactory.GetGraphicPresenter(source, graphicMetaInfos, null);
        }
    }
}
