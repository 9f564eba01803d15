/*
 * Connects the shared connection-cable visibility action to the RFID reader option. It puts
 * "ReaderMlfb" ahead of the inherited triggers. It reports the reader value, which is the option's
 * value when the option is visible and set, and null otherwise.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using System.Collections.Generic;

namespace Cyravex.Talnedor.Product.IdentConfigurator.RfidConfigurator.TriggeredActions
{
    internal class ConnectionCableVisibility 
        : ConnectionCableVisibilityBase
    {
        #region Constructors

        public ConnectionCableVisibility(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer, ISolutionGraph solutionGraph, Device currentDevice)
            : base(serviceWrapper, modelInitializer, solutionGraph, currentDevice) { }

        #endregion Constructors

        #region Methods

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "ReaderMlfb";
                // The inherited triggers follow the RFID one, so changes to the base class's own
                // inputs still rerun this action. Without this loop, only reader changes would
                // trigger it.
                foreach (var baseTrigger in base.Triggers)
                {
                    yield return baseTrigger;
                }
            }
        }

        /// <summary>
        /// Null means no usable reader. A hidden option that still holds a value is treated the
        /// same as an empty one.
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

        #endregion Methods
    }
}
