/*
 * Sets a new IO controller for a device and keeps the network in step with it. After
 * SetIoController, each device's first interface is fetched through
 * GetFirstProfinetNetworkInterface. When both interfaces exist and are not yet connected,
 * ConnectWithNetwork from the Network part of NetsHelper creates a network between them. Both
 * devices, both interfaces and the new or existing network are added to the caller's rulesTargets
 * set.
 */
using Cyravex.Base.Locale;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using System.Collections.Generic;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Helpers
{
    public static partial class NetsHelper
    {
        public static void UpdateIoDeviceControllerRelation(
            Device ioDevice,
            Device newController,
            ISolutionGraph graph,
            IProductService productService,
            ILocaleAppComponent localeAppComponent,
            HashSet<object> rulesTargets
        )
        {
            IoControllerHelper.SetIoController(graph, productService, ioDevice, newController);

            var myInterface = IoControllerHelper.GetFirstProfinetNetworkInterface(graph, productService, ioDevice);
            var controllerInterface = IoControllerHelper.GetFirstProfinetNetworkInterface(graph, productService, newController);

            // Collected in a list first so that the network found below can be appended before
            // everything is copied into rulesTargets; the set ignores duplicates.
            var rulesTargetList = new List<IIdentifiable<string>>()
                {ioDevice, newController, myInterface, controllerInterface};

            // Wenn im Netz kein Controller, dann ggf. neu vernetzen
            if (!IoControllerHelper.AreConnected(graph, myInterface, controllerInterface) && myInterface != null && controllerInterface != null)
            {
                var newNetwork = ConnectWithNetwork(myInterface, controllerInterface, graph, productService, localeAppComponent);
                rulesTargetList.Add(newNetwork);
            }
            else
            {
                //Hinweis: Sichtung der Anzahl IO-Controller würde helfen, sieht aber doch zu specific aus
                var impactedIoController = NetworkHelper.GetNetwork(graph, myInterface);
                rulesTargetList.Add(impactedIoController);
            }

            rulesTargetList.ForEach((fact) => rulesTargets.Add(fact));
        }
    }
}
