/*
 * Adapts ConnectionCableVisibilityBase to code readers by adding three trigger names and supplying
 * the selected mobile or stationary reader.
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
    internal class ConnectionCableVisibility : ConnectionCableVisibilityBase
    {
        public ConnectionCableVisibility(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer, ISolutionGraph solutionGraph, Device currentDevice)
            : base(serviceWrapper, modelInitializer, solutionGraph, currentDevice)
        {
        }

        /// <summary>
        /// The camera-and-lens page and both reader selections come first, followed by every
        /// trigger the base class yields; duplicates between the two are not filtered out here.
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
        /// Reader identifier the base class uses, chosen by CodeReaderHelper between the mobile and
        /// stationary selections.
        /// </summary>
        protected override string GetReaderMlfb(IGraph model)
        {
            return CodeReaderHelper.GetSelectedMobileOrStationaryReader(model);
        }
    }
}
