/*
 * Hands device import to IImportDevicesService, resolving it from the locator on every call
 * instead of caching it. The command parameter is ignored.
 */
#region Using Directives

using Cyravex.Base.Prism.SelectionTool.Helper;
using Cyravex.Base.Services;
using Cyravex.Business.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.Units;
using Microsoft.CSharp.RuntimeBinder;

#endregion

namespace Cyravex.Base.Prism.SelectionTool.Commands.IO
{
	public class DeviceImportCommand : BaseCommand
	{
        public override bool CanExecute(object parameter)
        {
            return ServiceLocator.GetInstance<IImportDevicesService>().CanExecute();
        }

        public override void Execute(object parameter)
        {
            ServiceLocator.GetInstance<IImportDevicesService>().Execute();
        }
	}
}
