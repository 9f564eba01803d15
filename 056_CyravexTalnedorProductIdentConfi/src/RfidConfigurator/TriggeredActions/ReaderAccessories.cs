namespace Cyravex.Talnedor.Product.IdentConfigurator.RfidConfigurator.TriggeredActions
{
    using System.Collections.Generic;

    using Helper;
    using Core;
    using Graph;
    using Talnedor.Base.UserSelection.Engine.Core;
    using Talnedor.Base.UserSelection.Engine.Model;

    /// <summary>
    /// Triggered action to fill the reader accessories with values
    /// => reader accessories of the selected reader are obtained via the ServiceWrapper
    /// => the reader accessory list is updated in the ordered article list
    /// </summary>
    internal class ReaderAccessories : IdentTriggeredActionBase
    {        
        public ReaderAccessories(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
            : base(serviceWrapper, modelInitializer)
        {
        }

        /// <inheritdoc />
        public override IEnumerable<string> Triggers => new[] { AccessoryInitialization.ReaderMlfbIdentifier };

        /// <inheritdoc />
        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // With no reader selected this is an empty list, which the update call receives like
            // any other list.
            IEnumerable<string> readerAccessories = GetMlfbs(model);
            UserSelectionConfiguratorList readerAccessoryList = RfidStructureHelper.GetReaderAccessoryList(model);
            UpdateOrderedArticleList(model, readerAccessoryList, readerAccessories);
        }

        private IEnumerable<string> GetMlfbs(IGraph model)
        {
            var readerMlfbOption = RfidStructureHelper.GetReaderMlfbOption(model);
            // A hidden reader counts as not selected. An empty array rather than null keeps the
            // update call free of a null case.
            return readerMlfbOption.Visible && readerMlfbOption.HasValue ? ServiceWrapper.GetAccessories(readerMlfbOption.Value) : new string[] { };
        }
    }

}
