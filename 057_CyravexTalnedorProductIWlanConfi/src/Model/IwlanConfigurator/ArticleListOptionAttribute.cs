/*
 * Marks a property as an article-list option for the user-selection engine. The option name passed
 * to the attribute goes to the base attribute and is also kept in SiemensArticleOptionName. When
 * the engine calls CreateOption, the attribute builds an ArticleListViewModel from the core, the
 * parent composition and that name.
 */
using System;
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Product.IWlanConfigurator.ViewModel;

// ReSharper disable once CheckNamespace

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator
{
    [AttributeUsage(AttributeTargets.Property)]
    internal class ArticleListOptionAttribute : UserSelectionOptionAttribute
    {
        public ArticleListOptionAttribute(string siemensArticleOptionName)
            : base(siemensArticleOptionName)
        {
            SiemensArticleOptionName = siemensArticleOptionName;
        }

        public string SiemensArticleOptionName { get; set; }

        public override CompositionViewModel CreateOption(IUserSelectionConfiguratorCore core,
            UserSelectionConfiguratorComposition parent) => new ArticleListViewModel(core, parent, SiemensArticleOptionName);
    }
}
