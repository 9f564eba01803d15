using System;
using Cyravex.Base.SelectionTool;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Program.App
{
    public partial class AppComponent
    {
        /// <summary>
        ///     Starts the MLFB converter for the given graph. The converter dialog answers with a
        ///     <see cref="ConvertMlfbsResultTechMessage" />, whose replacements are applied to this graph.
        /// </summary>
        /// <param name="graph">The graph whose MLFBs are checked.</param>
        public void ConvertMlfbs( ISolutionGraph graph )
        {
            this._fileProperties.ConvertedGraph = graph;

            ApplicationModuleSelectedState moduleState =
                this._services.StateMachineClientApplication.GetCurrentState() as ApplicationModuleSelectedState;

            // Subscribed before Process, the result may arrive while the dialog runs.
            this._services.Messenger.Subscribe(new Action<ConvertMlfbsResultTechMessage>(this.OnConvertMlfbsResultTechMessage));
            this._services.StateMachineClientApplication.Process(
                new DialogModuleSelectedTechMessage(this, ModuleNames.MlfbConverter, moduleState?.AppModule, "Project")
                {
                    AdditionalInformation = graph
                });
        }
    }
}
