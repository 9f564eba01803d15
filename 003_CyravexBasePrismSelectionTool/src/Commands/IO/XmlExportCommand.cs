/*
 * Hands XML export to the shared IImportExportCommandContext, which both decides whether export is
 * possible and performs it. The command parameter is ignored.
 */
#region

using System.Xml.Serialization;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.Commands.Helpers;
using Cyravex.Base.Prism.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.Transaction;
using Microsoft.CSharp.RuntimeBinder;

#endregion

namespace Cyravex.Base.Prism.SelectionTool.Commands.IO
{
	public class XmlExportCommand : BaseCommand
	{
		private IImportExportCommandContext _importExportCommandContext;

		/// <summary>
		/// Resolved on first use and kept for this command's lifetime.
		/// </summary>
		private IImportExportCommandContext ImportExportCommandContext => _importExportCommandContext ?? (_importExportCommandContext = ServiceLocator.GetInstance<IImportExportCommandContext>());

		public override bool CanExecute(object parameter)
		{
			return ImportExportCommandContext.OnXmlExportCanExecute();
		}

		public override void Execute(object parameter)
		{
			ImportExportCommandContext.OnXmlExportExecute();
		}
	}
}
