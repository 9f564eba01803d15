/*
 * Picks the view model behind the technical compare area: articles when the flag is set, otherwise
 * device types.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Cyravex.Base;
using Cyravex.Base.AppComponents;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Compare.ViewModels;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Compare
{
	public static class TechnicalCompareFactory
	{
		/// <summary>
		/// Both inputs pass unchanged to whichever view model is built; only the flag decides the
		/// type.
		/// </summary>
		public static ITechnicalCompareArea GetTechnicalCompareArea(bool shouldArticleCompare, IEnumerable<object> additionalInfos, Action<string> itemSelectedAction)
		{
			if (shouldArticleCompare)
			{
				return new ArticlesCompareViewModel(additionalInfos, itemSelectedAction);
			}

			return new DeviceTypesCompareViewModel(additionalInfos, itemSelectedAction);
		}
	}
}
