using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Cyravex.Base.Prism.SelectionTool.Commands.Exceptions;
using Cyravex.Base.Prism.SelectionTool.Commands.Helpers;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    /// <summary>
    /// 
    /// This command creates a device depending on the ArticleMlfb parameter.
    /// 
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling",
        Justification = "The command has to execute many steps for different devices and article types")]
    public class CreateDeviceWithSingleArticleCommand : CreateDeviceCommand
    {
        /// <summary>
        /// Both bags are created lazily on first read, so callers can add entries without a null
        /// check and an unused bag is never allocated.
        /// </summary>
        private IDictionary<string, object> _articleProperties;
        private IDictionary<string, object> _deviceProperties;

        /// <summary>
        /// You need to set this parameter if you want to add the device type
        /// </summary>
        public string ArticleMlfb { get; set; }

        /// <summary>
        /// PropertyBag for the Article which will be added to the Device's article after the CreateDeviceCommand was called.
        /// This property must not be null
        /// </summary>
        public IDictionary<string, object> ArticleProperties {get { return _articleProperties ?? (_articleProperties = new Dictionary<string, object>()); } }

        /// <summary>
        /// PropertyBag for the Device which will be added to the created Device just after the object was created.
        /// This property must not be null
        /// </summary>
        public IDictionary<string, object> DeviceProperties { get { return _deviceProperties ?? (_deviceProperties = new Dictionary<string, object>()); } }

        protected override bool CheckExecuteParameter()
        {
            // An empty string is rejected as well as null, because every later step looks the
            // article up by this value.
            if (string.IsNullOrEmpty(ArticleMlfb))
            {
                throw new CommandException("ArticleMlfb not set as command property");
            }

            return base.CheckExecuteParameter();
        }

        /// <summary>
        /// Device properties are copied before the article is added, so they are on the device
        /// before any factory or helper call below runs. Add throws on a key the device already
        /// holds.
        /// </summary>
        protected override void OnDeviceCreated(IDeviceFactory factory)
        {
            foreach (var deviceProperty in DeviceProperties)
            {
                CreatedDevice.Properties.Add(deviceProperty.Key, deviceProperty.Value);
            }

            // Only a real article that is flagged as needing an article gets a name from its
            // localized text; pseudo articles keep whatever name the device already has.
            if (!ProductService.IsMemberOfArticleGroup(ArticleMlfb, "PseudoArticle")
                && ProductService.GetArticlePropertyValue(ArticleMlfb, "NeedArticleForDeviceCreation").AsBool())
            {
                var articleDescription = ProductService.GetArticleText(ArticleMlfb, this.LocaleAppComponent.CurrentCulture, DeviceType);
                CreatedDevice.Name = BusinessCommandHelper.AdjustDeviceName(SolutionGraph, Target, articleDescription, "");
            }

            DevicePropertiesHelper.SetDeviceProperties(ArticleMlfb, factory);

            // Default accessories and article via factory
            var article = factory.AddArticle(ArticleMlfb);
            // Default accessories are added right after the article so they hang off it before the
            // caller's article properties are applied.
            factory.AddDefaultAccessories(article);
            foreach (var articleProperty in ArticleProperties)
            {
                article.Properties.Add(articleProperty.Key, articleProperty.Value);
            }
        }
    }
}
