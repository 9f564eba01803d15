namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
	using Cyravex.Business.SelectionTool.Model;

	/// <summary>
	/// Command that adds checking for computing errors etc..
	/// </summary>
	public class ValidateInBackgroundCommand : BaseCommand
	{
		/// <summary>
		/// Resolved on first use from the service locator and then cached for the lifetime of the
		/// command.
		/// </summary>
		private IBusinessCommandContext _businessCommandContext;

		/// <summary>
		/// Returns the command context.
		/// </summary>
		private IBusinessCommandContext BusinessCommandContext
		{
			get { return this._businessCommandContext ?? (this._businessCommandContext = this.ServiceLocator.GetInstance<IBusinessCommandContext>()); }
		}

		/// <summary>
		/// Gets or sets the Identifiable that should be validated
		/// </summary>
		public Identifiable Identifiable { get; set; }

		/// <summary>
		/// Checks if the background validation can be executed.
		/// </summary>
		/// <param name="parameter">Identifiable used when none is set</param>
		/// <returns>True or false</returns>
		public override bool CanExecute(object parameter)
		{
			// A parameter only fills an unset target; once set, later parameters are ignored, so
			// the command stays bound to the first identifiable it saw.
			if (null == this.Identifiable && parameter is Identifiable)
			{
				this.Identifiable = parameter as Identifiable;
			}

			return this.BusinessCommandContext.OnValidateInBackgroundCommandCanExecute(this.Identifiable);
		}

		/// <summary>
		/// Executes the command
		/// </summary>
		/// <param name="parameter">Identifiable used when none is set</param>
		public override void Execute(object parameter)
		{
			if (null == this.Identifiable && parameter is Identifiable)
			{
				this.Identifiable = parameter as Identifiable;
			}

			// The target may still be null here if no identifiable was ever supplied; it is passed
			// on unchanged.
			this.BusinessCommandContext.OnValidateInBackgroundCommandExecute(this.Identifiable);
		}
	}
}
