using System.Diagnostics.CodeAnalysis;
using Cyravex.Business.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Messaging;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    /// <summary>
    /// A command to validate every single object in the graph.
    /// </summary>
    public class ValidateCommand : BaseCommand
    {
        /// <summary>
        /// Resolved lazily from the ServiceLocator on first use and cached after that.
        /// </summary>
        [SuppressMessage("ReSharper", "NotAccessedField.Local")]
        private IBusinessCommandContext _businessCommandContext;

        private IBusinessCommandContext BusinessCommandContext => (_businessCommandContext ?? (_businessCommandContext = ServiceLocator.GetInstance<IBusinessCommandContext>()));

        /// <summary>
        /// Gets or sets the identifiable.
        /// If no identifiable is set the command try to use the parameter of the command while execution.
        /// The parameter have to implement <see cref="Identifiable"/>.
        /// </summary>
        /// <value>
        /// The identifiable.
        /// </value>
        public Identifiable Identifiable { get; set; }

        /// <summary>
        /// Defines the method that determines whether the command can execute in its current state.
        /// </summary>
        /// <param name="parameter">Data used by the command.  If the command does not require data to be passed, this object can be set to null.</param>
        /// <returns>
        /// true if this command can be executed; otherwise, false.
        /// </returns>
        public override bool CanExecute(object parameter)
        {
            // A parameter is captured only while no Identifiable is set. After the first capture,
            // later parameters are ignored for the life of this command instance.
            if (null == Identifiable && parameter is Identifiable)
            {
                Identifiable = parameter as Identifiable;
            }

            // Whether validation can run is decided entirely by the business command context; the
            // Identifiable may still be null here.
            return BusinessCommandContext.OnValidateCommandCanExecute(Identifiable);
        }

        /// <summary>
        /// Defines the method to be called when the command is invoked.
        /// </summary>
        /// <param name="parameter">Data used by the command.  If the command does not require data to be passed, this object can be set to null.</param>
        public override void Execute(object parameter)
        {
            if (null == Identifiable && parameter is Identifiable)
            {
                Identifiable = parameter as Identifiable;
            }

            BusinessCommandContext.OnValidateCommandExecute(Identifiable);
        }
    }
}
