/*
 * Abstract base that ties the open development kit article actions to IArticleAction, leaving
 * GetArticles to subclasses.
 */
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using System;
using System.Collections.Generic;

namespace Cyravex.Talnedor.Product.ProductsConfigurator.OpenDevelopmentKitConfigurator.ArticleActions
{
    internal abstract class OpenDevelopmentKitConfiguratorArticleActions : IArticleAction
    {
        public abstract IEnumerable<Tuple<string, int>> GetArticles(IGraph model);
    }
}
