/*
 * Specializes device creation for an IPC. Once the base has created the device, OnDeviceCreated
 * adds a basic article from Mlfb, or from the product's "BasicMlfb" property when Mlfb is empty.
 * That article takes the device's IsOrder, its "MlfbChanged" is set to false, and IIpcService
 * updates its network interfaces. After the transaction context action, the new device is passed
 * to the state machine as selected.
 */
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    public class CreateIpcCommand : CreateDeviceCommand
    {
        private IIpcService _ipcService;

        public string Mlfb { get; set; }

        private IIpcService IpcService
        {
            get { return _ipcService ?? (_ipcService = ServiceLocator.GetInstance<IIpcService>()); }
        }

        protected override void ActionAfterTransactionContextAction()
        {
            // The base action runs before the DevicesSelectedMessage is sent for CreatedDevice.
            base.ActionAfterTransactionContextAction();
            StateMachineClientBusiness.Process(new DevicesSelectedMessage(this, CreatedDevice));
        }

        private string GetMlfb()
        {
            // A null or empty Mlfb falls back to the device type's "BasicMlfb" product property.
            return string.IsNullOrEmpty(Mlfb)
                ? ProductService.GetArticlePropertyValue(DeviceType, "BasicMlfb").AsString(null, false)
                : Mlfb;
        }

        protected override void OnDeviceCreated(IDeviceFactory factory)
        {
            var mlfb = GetMlfb();
            var basicArticle = factory.AddArticle(mlfb);
            basicArticle.IsOrder = CreatedDevice.IsOrder;
            basicArticle.SetProperty("MlfbChanged", bool.FalseString);
            IpcService.UpdateNetworkInterfaces(SolutionGraph, basicArticle);
        }
    }
}
