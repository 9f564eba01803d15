namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Core.TriggeredActions.Dialog
{
    using System.Collections.Generic;
    using Cyravex.Graph;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
    using ValueObjects;

    /// <summary>
    /// Action triggered by the article selection page; it changes nothing.
    /// </summary>
    internal class InitializeSelectionDialog : WlanDistanceConfiguratorTriggeredAction
    {
        /// <summary>
        /// Holds no state of its own; the meta infos are only passed on to the base class.
        /// </summary>
        public InitializeSelectionDialog(WlanDistanceConfiguratorMetaInfos wlanDistanceConfiguratorMetaInfos)
            : base(wlanDistanceConfiguratorMetaInfos)
        {
        }

        /// <summary>
        ///     Auslöser von Aktionen.
        /// </summary>
        public override IEnumerable<string> Triggers
        {
            get
            {
                // Registering this name lets the selection page fire an action without any model
                // change taking place.
                yield return "ArticleSelectionPage";
            }
        }

        /// <summary>
        ///     Wird bei einer Änderung ausgeführt.
        /// </summary>
        /// <param name="model">Das Modell.</param>
        /// <param name="changedOptions">Die Eigenschaften, die geändert wurden. Für die erste Initialisierung null.</param>
        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
        }
    }
}
