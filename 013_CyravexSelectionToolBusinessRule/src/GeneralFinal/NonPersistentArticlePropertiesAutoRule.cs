/*
 * Moves the ArticleText and Maker values off each article of a device and into the non-persistent
 * product service, keyed by the article's Mlfb. It then sets the ForeignProduct and
 * IgnoredInMlfbConverter group membership of that article. When selects every device that gets
 * past the base check.
 */
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.ServiceLocation;

namespace Cyravex.SelectionTool.Business.Rules.GeneralFinal
{
    public class NonPersistentArticlePropertiesAutoRule : BaseDeviceAutoRule
    {
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (device == null)
            {
                return;
            }
            // Worked out once per device and used only for Mlfb values that ProductService does
            // not know as articles.
            var isIpc = IpcHelper.IsIpc(ProductService, device.DeviceTypeId);
            var childs = deviceGraph.GetChildren<Article>(device);
            var nonPersistentProductService = ServiceLocator.Current.GetInstance<INonPersistentProductService>();
            foreach (var article in childs)
            {
                // Every service call below is keyed by Mlfb, so an article without one is skipped
                // and keeps its properties.
                if (string.IsNullOrEmpty(article.Mlfb))
                {
                    continue;
                }
                if (article.Properties.ContainsKey("ArticleText"))
                {
                    var oldArticleText = article.GetProperty("ArticleText") as string;
                    // The property is removed before the text is stored, so the text no longer
                    // stays on the article.
                    article.RemoveProperty("ArticleText");
                    // An empty article text is not stored; the maker and converter handling
                    // still runs.
                    if (!string.IsNullOrEmpty(oldArticleText))
                    {
                        nonPersistentProductService.SetArticleText(article.Mlfb, oldArticleText);
                    }
                }
                if (article.Properties.ContainsKey("Maker"))
                {
                    var oldMakerInfo = article.GetProperty("Maker") as string;
                    // A Maker that is not a string becomes null through the 'as' cast and so
                    // counts as foreign.
                    article.RemoveProperty("Maker");
                    // Only an exact match with this one literal removes the article from
                    // ForeignProduct; any other value, for example "Acme" or null, adds it.
                    if (oldMakerInfo == "Siemens")
                    {
                        nonPersistentProductService.RemoveAsMemberOfArticleGroup(article.Mlfb,
                            "ForeignProduct");
                    }
                    else
                    {
                        nonPersistentProductService.SetAsMemberOfArticleGroup(article.Mlfb,
                            "ForeignProduct");
                    }
                }

                //Wenn Foreign-Produkte bei IPC Komponenten geändert wurden, dann muss der Artikel auf den Converter-Validierungsweg gebracht werden.
                if (ProductService.IdIsArticle(article.Mlfb))
                {
                    // A known article id is taken out of IgnoredInMlfbConverter, and the IPC check
                    // below is skipped for it.
                    nonPersistentProductService.RemoveAsMemberOfArticleGroup(article.Mlfb, "IgnoredInMlfbConverter");
                    continue;
                }
                // An unknown id is added to IgnoredInMlfbConverter only on non-IPC devices; on IPC
                // devices its membership is left as it is.
                if(!isIpc)
                {
                    nonPersistentProductService.SetAsMemberOfArticleGroup(article.Mlfb, "IgnoredInMlfbConverter");
                }
            }
            return;
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }
            return IterateDevices(device => true);
        }
    }
}
