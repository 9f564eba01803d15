/*
 * Deletes every document that the auto-save service lists. The command is always executable.
 */
using System.Linq;
using Cyravex.Base.Services;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Applications
{
    public class RemoveAllAutoSaveFilesCommand : ApplicationCommand
    {
        public override bool CanExecute(object parameter)
        {
            return true;
        }

        public override void Execute(object parameter)
        {
            var autoSaveService = ServiceLocator.GetInstance<IAutoSaveService>();
            // The listed documents are copied into an array and handed to one removal call.
            string[] autoSaveProjects = autoSaveService.GetAutoSaveDocuments().ToArray();
            autoSaveService.RemoveAutoSaveDocument(autoSaveProjects);
        }
    }
}
