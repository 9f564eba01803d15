using System.Collections.Generic;
using Cyravex.Base.ValueObjects.ModuleAccessories;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core.ValueObjects
{
    /// <summary>
    /// A catalog item to be placed: how many, with which accessories and properties.
    /// </summary>
    public class PlaceCatalogItemValueObject
    {
        public PlaceCatalogItemValueObject(CatalogItem article, IEnumerable<string> accessoryMlfbs, int articleMultiplier, Dictionary<string, string> properties)
        {
            Article = article;
            AccessoryMlfbs = accessoryMlfbs;
            ArticleMultiplier = articleMultiplier;
            Properties = properties;
        }

        /// <summary>
        /// The accessory choice the accessories were taken from, if any.
        /// </summary>
        public AccessoriesSelectionItem AccessoriesSelection { get; set; }

        public IEnumerable<string> AccessoryMlfbs { get; private set; }

        /// <summary>
        /// The catalog item of the article.
        /// </summary>
        public CatalogItem Article { get; private set; }

        public string ArticleMlfb
        {
            get { return Article.Mlfb; }
        }

        /// <summary>
        /// How many of the article are placed.
        /// </summary>
        public int ArticleMultiplier { get; private set; }

        /// <summary>
        /// The article type of the catalog item: Rack, Module or Accessory.
        /// </summary>
        public string ArticleType
        {
            get { return Article.ArticleType; }
        }

        /// <summary>
        /// Properties given to the placed article besides those of the catalog item.
        /// </summary>
        public Dictionary<string, string> Properties { get; private set; }
    }
}
