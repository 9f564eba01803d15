/*
 * Provides a base factory for product configurators that also serves as its own model initializer.
 * ClearSelection dispatches on the runtime type of a selection element. Lists are resized through
 * UserSelectionConfiguratorListHelper to the default element count, while optional string, int and
 * bool options have their values cleared. Subclasses supply the root graph and the article and
 * triggered actions, and the meta infos passed to the constructor are kept for their use.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.Model;
using Cyravex.Graph;
using Cyravex.ServiceLocation;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Product.ProductsConfigurator.Core;
using Cyravex.Talnedor.Product.ProductsConfigurator.ValueObjects;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.Talnedor.Product.ProductsConfigurator.Core
{
	public abstract class ProductsConfiguratorFactory : IUserSelectionConfiguratorFactory, IModelInitializer
	{
		public ProductsConfiguratorFactory(ProductsConfiguratorMetaInfos metaInfos)
		{
			ProductsConfiguratorMetaInfos = metaInfos;
		}

		/// <summary>
		/// Returns an empty sequence, so no key/value pairs are produced for any business object.
		/// </summary>
		public IEnumerable<KeyValuePair<string, string>> ConvertOldProjectDevice(IBusinessObject identifiable)
		{
			return Enumerable.Empty<KeyValuePair<string, string>>();
		}

		public ListElementViewModel CreateNewListElementViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorListElement listElementModel)
		{
			throw new System.NotImplementedException();
		}

		protected void ClearList(IGraph model, UserSelectionConfiguratorList option)
		{
			// GetDefaultElementCount returns 0, so clearing a list asks the helper to update its
			// count to zero, passing this factory along.
			int minCellCount = GetDefaultElementCount();
			UserSelectionConfiguratorListHelper.UpdateCount(model, option, minCellCount, this);
		}

		protected static void ClearOptionalBool(UserSelectionConfiguratorOptionalBool option)
		{
			option.ClearValue();
		}

		protected static void ClearOptionalInt(UserSelectionConfiguratorOptionalInt option)
		{
			option.ClearValue();
		}

		protected static void ClearOptionalString(UserSelectionConfiguratorOptionalString option)
		{
			option.ClearValue();
		}

		
		public void ClearSelection(IGraph model, UserSelectionConfiguratorBusinessObject element)
		{
			// Type checks run in this order, so an element matching several types is handled by
			// the first match. Elements of any other type are left unchanged.
			if (element is UserSelectionConfiguratorList)
			{
				ClearList(model, element as UserSelectionConfiguratorList);
			}
			else if (element is UserSelectionConfiguratorOptionalString)
			{
				ClearOptionalString(element as UserSelectionConfiguratorOptionalString);
			}
			else if (element is UserSelectionConfiguratorOptionalInt)
			{
				ClearOptionalInt(element as UserSelectionConfiguratorOptionalInt);
			}
			else if (element is UserSelectionConfiguratorOptionalBool)
			{
				ClearOptionalBool(element as UserSelectionConfiguratorOptionalBool);
			}
		}

		public int GetDefaultElementCount()
		{
			return 0;
		}

		/// <summary>
		/// Returns the factory itself, since it implements IModelInitializer.
		/// </summary>
		public IModelInitializer ModelInitializer
		{
			get { return this; }
		}
		
		protected ProductsConfiguratorMetaInfos ProductsConfiguratorMetaInfos { get; }

		public void InitializeListElement(IGraph model, UserSelectionConfiguratorList list, UserSelectionConfiguratorListElement element)
		{
			throw new System.NotImplementedException();
		}

		public abstract IEnumerable<IArticleAction> ArticleActions { get; }
		public abstract IGraph CreateRootGraph();
		public abstract IEnumerable<ITriggeredAction> TriggeredActions { get; }
	}
}
