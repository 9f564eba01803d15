/*
 * Hands XML import to the shared IImportExportCommandContext, both for the availability check and
 * for running it.
 */
using Cyravex.ServiceLocation;
using Microsoft.CSharp.RuntimeBinder;

namespace Cyravex.Base.Prism.SelectionTool.Commands.IO
{
	public class XmlImportCommand : BaseCommand
	{
		private IImportExportCommandContext _importExportCommandContext;

		private IImportExportCommandContext ImportExportCommandContext => _importExportCommandContext ?? (_importExportCommandContext = ServiceLocator.GetInstance<IImportExportCommandContext>());

		public override bool CanExecute(object parameter)
		{
			return ImportExportCommandContext.OnXmlImportCanExecute();
		}

		public override void Execute(object parameter)
		{
			ImportExportCommandContext.OnXmlImportExecute();
		}
	}
}
