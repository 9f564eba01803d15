/*
 * Plugs the RFID reader selection into the shared IdentCommunicationDevices action. It reruns only
 * on "ReaderMlfb" changes. GetReaderMlfb reports the reader value, or null when the reader option
 * is hidden or unset.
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
    internal class RfidCommunicationDevices
        : IdentCommunicationDevices
    {
        #region Constructors

        public RfidCommunicationDevices(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer, ISolutionGraph solutionGraph, Device currentDevice)
            : base(serviceWrapper, modelInitializer, solutionGraph, currentDevice)
        { }

        #endregion Constructors

        #region Methods

        public override IEnumerable<string> Triggers
        {
            get 
            {
                yield return "ReaderMlfb"; 
            }
        }

        /// <summary>
        /// Visible is checked before HasValue, so a hidden option that still holds a value yields
        /// null, the same as an empty one.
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
