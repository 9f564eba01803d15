/*
 * Specialises the shared connection-cable action for RFID. It adds the reader as a trigger,
 * reports the reader value, names "RfidSystems" as the device type, and picks an information text
 * id for preassembled cables. The text id comes from a chain of article-group checks on the reader
 * and the communication module. When no text applies, the result is an empty string.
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
    internal class ConnectionCables
        : ConnectionCablesBase
    {
        #region Constructors

        public ConnectionCables(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer, ISolutionGraph solutionGraph, Device currentDevice) 
            : base (serviceWrapper, modelInitializer, solutionGraph, currentDevice)
        {}

        #endregion Constructors

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "ReaderMlfb";
                foreach (var baseTrigger in base.Triggers)
                {
                    yield return baseTrigger;
                }
            }
        }

        /// <summary>
        /// The checks run in order and the first match returns. Example: preassembled is true, the
        /// reader is in ReaderRf310M, and the module is in CommunicationModuleAsm475 but not
        /// CommunicationModuleRf120C; this gives the Asm475 key. A module in neither group gives
        /// the plain Rf310MCableIncluded key. A non-preassembled setup, or any reader outside
        /// ReaderRf310M, gives an empty string.
        /// </summary>
        protected override string GetInformationTextId(string readerMlfb, string communicatonMlfb, bool preassembled)
        {
            if (!preassembled)
            {
                return string.Empty;
            }
            if (!ServiceWrapper.IsMemberOfArticleGroup(readerMlfb, "ReaderRf310M"))
            {
                return string.Empty;
            }
            // The Rf120C group is tested before Asm475, so a module that belongs to both groups
            // gets the Rf120C text.
            if (ServiceWrapper.IsMemberOfArticleGroup(communicatonMlfb, "CommunicationModuleRf120C"))
            {
                return "RfidConfigurator.CableGroup.Rf310MCableIncludedRf120C";
            }
            if (ServiceWrapper.IsMemberOfArticleGroup(communicatonMlfb, "CommunicationModuleAsm475"))
            {
                return "RfidConfigurator.CableGroup.Rf310MCableIncludedAsm475";
            }
            return "RfidConfigurator.CableGroup.Rf310MCableIncluded";
        }

        protected override string GetReaderMlfb(IGraph model)
        {
            var readerMlfbOption = RfidStructureHelper.GetReaderMlfbOption(model);

            if (!readerMlfbOption.Visible || !readerMlfbOption.HasValue)
            {
                return null;
            }

            // Visible is checked before HasValue, so a reader value left on a hidden option is
            // reported as null.
            return readerMlfbOption.Value;
        }

        protected override string DeviceType
        {
            get { return "RfidSystems"; }
        }
    }
}
