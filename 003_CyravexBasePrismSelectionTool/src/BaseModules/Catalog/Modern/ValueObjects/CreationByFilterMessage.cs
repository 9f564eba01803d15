/*
 * A catalog message that carries, besides sender and token, a parameterless action for creation by
 * filter, stored exactly as given.
 */
using System;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ValueObjects
{
	internal class CreationByFilterMessage : CatalogMessage
	{
		public CreationByFilterMessage(object sender, CatalogMetaInfos token, Action creationByFilterFunc)
			: base(sender, token)
		{
			CreationByFilterFunc = creationByFilterFunc;
		}
		public Action CreationByFilterFunc { get; }
	}
}
