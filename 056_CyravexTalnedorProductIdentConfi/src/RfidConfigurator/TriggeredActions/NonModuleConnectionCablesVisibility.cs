namespace Cyravex.Talnedor.Product.IdentConfigurator.RfidConfigurator.TriggeredActions
{
    using System.Collections.Generic;

    using Helper;
    using Common.TriggeredActions;
    using Core;
    using Graph;
    using Talnedor.Base.UserSelection.Engine.Core;

    /// <summary>
    /// Triggered action for the visibility of the non-module connection cables
    /// => additionally triggered by the reader mlfb
    /// => the reader mlfb is taken from the reader mlfb option if that option is visible and has a value
    /// </summary>
    internal class NonModuleConnectionCablesVisibility : NonModuleConnectionCablesVisibilityBase
    {
        public NonModuleConnectionCablesVisibility(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
            : base(
            serviceWrapper, 
            modelInitializer)
        {
        }

        /// <inheritdoc />
        public override IEnumerable<string> Triggers
        {
            get
            {
                // The reader MLFB trigger is yielded before the base triggers.
                yield return AccessoryInitialization.ReaderMlfbIdentifier;
                foreach (string property in base.Triggers)
                {
                    yield return property;
                }
            }
        }

        /// <summary>
        /// Returns null when the reader field is hidden or empty, so a value left in a hidden field
        /// is not used.
        /// </summary>
        protected override string GetReaderMlfb(IGraph model)
        {
            var readerMlfbOption = RfidStructureHelper.GetReaderMlfbOption(model);
            if (!readerMlfbOption.Visible || !readerMlfbOption.HasValue)
            {
                return null;
            }

            return readerMlfbOption.Value;
        }
        
    }

}
