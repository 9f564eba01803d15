/*
 * Keeps per-mlfb properties outside the product data. An article text and article-group
 * memberships live in a structured context named "NonPersistentProperties". Product availability
 * lives in an in-memory cache owned by the instance. In the context, each property key names a
 * group, each mlfb names a category ("Mlfb_" plus the mlfb), and each value is an element of that
 * category. Reads return empty results when anything is missing, while writes obtain the category
 * through StructuredContextServiceHelper.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.SelectionTool.Helper;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Cache;
using Cyravex.ServiceLocation;
using Cyravex.Structures;

namespace Cyravex.SelectionTool.Platform.Product
{
    public class NonPersistentProductService :INonPersistentProductService
    {
        private const string MlfbPrefix = "Mlfb_";
        private const string ContextName = "NonPersistentProperties";

        /// <summary>
        /// A key being present means the product is available. The stored value itself is never
        /// read.
        /// </summary>
        private readonly ICache<string, bool> _productAvailabilityCache;

        private IProductService _productService;

        private IStructuredContextService _structuredContextService;

        public NonPersistentProductService()
        {
            _productAvailabilityCache = new Cache<string, bool>();
        }

        private IProductService ProductService
        {
            get
            {
                // Resolved from ServiceLocator.Current on first access and reused afterwards, as
                // is the context service below.
                return _productService ??
                       (_productService = ServiceLocator.Current.GetInstance<IProductService>());
            }
        }

        private IStructuredContextService StructuredContextService
        {
            get
            {
                return _structuredContextService ??
                       (_structuredContextService = ServiceLocator.Current.GetInstance<IStructuredContextService>());
            }
        }

        private void AddListValue(string mlfb, string value, string propertyKey)
        {
            var category = GetOrCreateCategory(propertyKey, mlfb);
            // The value is added only if no element already has that name, so setting the same
            // group twice leaves one element.
            if (category.Elements.All(e => e.Name != value))
            {
                category.AddElement(new Element{Name = value});
            }

        }

        public string GetArticleText(string mlfb)
        {
            // An empty string is rejected with ArgumentNullException just like null, here and in
            // the other public methods.
            if (string.IsNullOrEmpty(mlfb))
            {
                throw new System.ArgumentNullException("mlfb");
            }

            return GetStringValue(mlfb, "ArticleText");
        }

        private Category GetCategory(string propertyKey, string mlfb)
        {
            // FirstOrDefault is used at each level, so a missing context, group or category yields
            // null without creating anything.
            var structuredContext =
                StructuredContextService.StructuredContextContainer.Contexts.FirstOrDefault(
                    c => c.Name == ContextName);
            var group = structuredContext?.Groups.FirstOrDefault(g => g.Name == propertyKey);

            if(group == null)
            {
                return null;
            }

            var prefixedMlfb = GetPrefixedMlfb(mlfb);
            return group.Categories.FirstOrDefault(g => g.Name == prefixedMlfb);
        }

        private IEnumerable<string> GetListValue(string mlfb, string propertyKey)
        {
            var category = GetCategory(propertyKey, mlfb);
            if(category == null)
            {
                return Enumerable.Empty<string>();
            }
            return category.Elements.Select(e => e.Name);
        }

        private Category GetOrCreateCategory(string propertyKey, string mlfb)
        {
            var structuredContext =
                StructuredContextServiceHelper.GetStructuredContext(StructuredContextService, ContextName);
            var group = StructuredContextServiceHelper.GetGroup(structuredContext, propertyKey);
            var prefixedMlfb = GetPrefixedMlfb(mlfb);
            return StructuredContextServiceHelper.GetCategory(group, prefixedMlfb);
        }

        private static string GetPrefixedMlfb(string mlfb)
        {
            return MlfbPrefix + mlfb;
        }

        private string GetStringValue(string mlfb, string propertyKey)
        {
            var category = GetCategory(propertyKey, mlfb);
            if(category == null)
            {
                return string.Empty;
            }

            // This is a single-valued property: the first element's name is the value, and an
            // empty category gives an empty string.
            return category.Elements.FirstOrDefault()?.Name ?? string.Empty;
        }

        public bool IsMemberOfArticleGoup(string mlfb, string articleGroup)
        {
            if (string.IsNullOrEmpty(mlfb))
            {
                throw new System.ArgumentNullException("mlfb");
            }

            if (string.IsNullOrEmpty(articleGroup))
            {
                throw new System.ArgumentNullException("articleGroup");
            }

            return GetListValue(mlfb, "ArticleGroup").Contains(articleGroup);
        }

        public bool IsProductAvailable(string mlfb)
        {
            return _productAvailabilityCache.ContainsKey(mlfb);
        }

        public void RemoveAllMembersOfArticleGroup(string articleGroup)
        {
            if (string.IsNullOrEmpty(articleGroup))
            {
                throw new System.ArgumentNullException("articleGroup");
            }

            // Membership is asked of ProductService rather than read from this class's own list.
            // All mlfbs are enumerated with IgnoreEditionsFilter.
            bool IsMemberOfArtice(string article) =>
                ProductService.IsMemberOfArticleGroup(article, articleGroup);

            foreach (var article in ProductService.GetAllMlfb(EditionsFilterMode.IgnoreEditionsFilter).Where(IsMemberOfArtice))
            {
                RemoveAsMemberOfArticleGroup(article, articleGroup);
            }

        }

        public void RemoveAsMemberOfArticleGroup(string mlfb, string articleGroup)
        {
            if (string.IsNullOrEmpty(mlfb))
            {
                throw new System.ArgumentNullException("mlfb");
            }

            if (string.IsNullOrEmpty(articleGroup))
            {
                throw new System.ArgumentNullException("articleGroup");
            }

            RemoveListValue(mlfb, articleGroup, "ArticleGroup");
        }

        private void RemoveListValue(string mlfb, string value, string propertyKey)
        {
            var category = GetCategory(propertyKey, mlfb);

            if(category == null)
            {
                return;
            }

            // ToList collects the matches first because RemoveElement changes the collection being
            // searched. Every element with that name is removed.
            foreach(var element in category.Elements.Where(e => e.Name == value).ToList())
            {
                category.RemoveElement(element);
            }
        }

        public void SetArticleText(string mlfb, string text)
        {
            if (string.IsNullOrEmpty(mlfb))
            {
                throw new System.ArgumentNullException("mlfb");
            }

            if (string.IsNullOrEmpty(text))
            {
                throw new System.ArgumentNullException("text");
            }

            SetStringValue(mlfb, text, "ArticleText");
        }

        public void SetAsMemberOfArticleGroup(string mlfb, string articleGroup)
        {
            if (string.IsNullOrEmpty(mlfb))
            {
                throw new System.ArgumentNullException("mlfb");
            }

            if (string.IsNullOrEmpty(articleGroup))
            {
                throw new System.ArgumentNullException("articleGroup");
            }

            AddListValue(mlfb, articleGroup, "ArticleGroup");
        }

        public void SetProductAvailabilty(string mlfb, bool available)
        {
            // Only a change of state touches the cache. Marking an available mlfb available again,
            // or an absent one unavailable, does nothing.
            var isAvaliable = _productAvailabilityCache.ContainsKey(mlfb);

            if (available && !isAvaliable)
            {
                _productAvailabilityCache.Add(mlfb, true);
            }

            if (!available & isAvaliable)
            {
                _productAvailabilityCache.RemoveValue(mlfb);
            }
        }

        private void SetStringValue(string mlfb, string value, string propertyKey)
        {
            var category = GetOrCreateCategory(propertyKey, mlfb);
            // All existing elements are removed before the new one is added, so the category holds
            // exactly one value, which GetStringValue reads back.
            foreach(var element in category.Elements.ToList())
            {
                category.RemoveElement(element);
            }
            category.AddElement(new Element{Name = value});
        }
    }
}
