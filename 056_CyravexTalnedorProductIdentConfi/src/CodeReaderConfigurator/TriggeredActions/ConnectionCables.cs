/*
 * Adapts ConnectionCablesBase to code readers: it names the device type, adds trigger names,
 * supplies the selected reader and provides no information text.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using System.Collections.Generic;

namespace Cyravex.Talnedor.Product.IdentConfigurator.CodeReaderConfigurator.TriggeredActions
{
    internal class ConnectionCables : ConnectionCablesBase
    {
        /// <summary>
        /// Device type string handed to the base class; LensMlfbs passes the same name when
        /// ordering lenses by catalog.
        /// </summary>
        protected override string DeviceType { get { return "CodeReadingSystems"; } }

        public ConnectionCables(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer, ISolutionGraph solutionGraph, Device currentDevice)
            : base(serviceWrapper, modelInitializer, solutionGraph, currentDevice)
        {
        }

        /// <summary>
        /// Own triggers come first, then all of the base class triggers, as in
        /// ConnectionCableVisibility.
        /// </summary>
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "CameraAndLensPage";
                yield return "CodeReaderMlfb";
                yield return "MobileCodeReaderMlfb";

                foreach (var t in base.Triggers)
                {
                    yield return t;
                }
            }
        }

        /// <summary>
        /// Returns an empty id for every combination of reader, communication module and
        /// preassembled flag, so this configurator never supplies a cable information text id.
        /// </summary>
        protected override string GetInformationTextId(string readerMlfb, string communicatonMlfb, bool preassembled)
        {
            return string.Empty;
        }

        protected override string GetReaderMlfb(IGraph model)
        {
            return CodeReaderHelper.GetSelectedMobileOrStationaryReader(model);
        }
    }
}
