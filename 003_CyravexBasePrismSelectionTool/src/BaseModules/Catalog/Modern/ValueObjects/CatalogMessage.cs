/*
 * Base message that carries catalog meta infos as a token next to the sender; the constructor is
 * protected, so only derived messages are created.
 */
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels.Details;
using Cyravex.Messaging;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ValueObjects
{
    class CatalogMessage : Message
    {
        #region Constructor

        protected CatalogMessage(object sender, CatalogMetaInfos token)
            : base(sender)
        {
            Token = token;
        }

        #endregion

        #region Reference  properties

        /// <summary>
        /// Typed as object although the constructor only accepts CatalogMetaInfos, so readers cast
        /// it back.
        /// </summary>
        public object Token { get; }

        #endregion
    }
}
