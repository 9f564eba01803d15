/*
 * Restores or defaults the selection in a tree of result items, where each item holds its child
 * items in Articles and its selection flag in IdentifiableIsSelected. Lookups search the top-level
 * items and their direct articles, while the fallback follows the chain of first children.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Services;


using Cyravex.SelectionTool.Product.Assistent.ViewModel;
using Cyravex.SelectionTool.Product.Assistent.ViewModel.Assistent;

namespace Cyravex.SelectionTool.Product.Assistent.Helpers
{
    internal static class AssistantResultHelper
    {
        /// <summary>
        /// Top-level items come first, then each one's direct articles in list order; deeper levels
        /// are left out.
        /// </summary>
        private static IEnumerable<AssistentResultItemViewModel> GetAllResultElements(IList<AssistentResultItemViewModel> deviceTypes)
        {
            return deviceTypes.Concat(deviceTypes.SelectMany(deviceType => deviceType.Articles));
        }

        public static string GetSelectedResultElement(IList<AssistentResultItemViewModel> deviceTypes)
        {
            return GetAllResultElements(deviceTypes).FirstOrDefault(deviceType => deviceType.IdentifiableIsSelected)?.Identifiable;
        }

        public static bool IsCreationAllowedByAssistent(IProductService productService, string identifiable)
        {
            // A null or empty identifiable returns false without querying the product service.
            if (string.IsNullOrEmpty(identifiable))
            {
                return false;
            }
            return productService.GetArticlePropertyValue(identifiable, "CreationByAssistent").AsBool();
        }

        /// <summary>
        /// Selects the leaf at the end of the first-child chain, then each first item on the way
        /// back up; for type A with articles [a1, a2] where a1 has none, a1 and then A are
        /// selected.
        /// </summary>
        private static void SelectFirstPossibleResultElementRecursive(IList<AssistentResultItemViewModel> deviceTypes)
        {
            if (!deviceTypes.Any())
            {
                return;
            }

            if (deviceTypes.First().Articles.Any())
            {
                SelectFirstPossibleResultElementRecursive(deviceTypes.First().Articles);
            }

            deviceTypes.First().IdentifiableIsSelected = true;
        }

        public static void SelectResultElement(IList<AssistentResultItemViewModel> deviceTypes, string selectedIdentifiable)
        {
            if (!deviceTypes.Any())
            {
                return;
            }

            if (selectedIdentifiable != null)
            {
                // A found item alone is selected and the first-child fallback is skipped.
                var typeOrArticle = GetAllResultElements(deviceTypes).FirstOrDefault(i => i.Identifiable == selectedIdentifiable);
                if (typeOrArticle != null)
                {
                    typeOrArticle.IdentifiableIsSelected = true;
                    return;
                }
            }

            SelectFirstPossibleResultElementRecursive(deviceTypes);
        }
    }
}
