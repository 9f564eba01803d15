using System.Diagnostics;
using System.Windows;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Windows.Prism;
using Cyravex.Graph;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ViewModels.ActionFields.Connections
{
	#region Using Directives

	#endregion

	/// <summary>
	/// ViewModel for an <see cref="ActionConnectionViewModel"/> 
	/// </summary>
	[DebuggerDisplay("StartX={StartX}, StartY={StartY}, EndX={EndX}, EndY={EndY}, PathData={PathData}, ConnectionBackground={Background}")]
	public abstract class ActionConnectionViewModel : ViewModelBase, IActionConnectionPresenter
	{
		#region Constructors and Destructor

		/// <summary>
		/// Commands and events are not registered here; subclasses call RegistCommands and
		/// RegistEvents themselves.
		/// </summary>
		protected ActionConnectionViewModel(ActionFieldMetaInfo metaInfo)
		{
			MetaInfo = metaInfo;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Current Background of the ActionConnection as hexadecimal-colorstring
		/// </summary>
		public string ConnectionBackground
		{
			// Colour is a hex string for the view to bind; the default "#00000000" has alpha 0, so
			// an unstyled connection stays invisible.
			get { return _connectionBackground; }
			set
			{
				_connectionBackground = value;
				RaisePropertyChanged(() => ConnectionBackground);
			}
		}

		/// <summary>
		/// Gets or sets the EndX coordinate for this connection.
		/// </summary>
		public double EndX
		{
			get { return _endX; }

			set
			{
				_endX = value;
				RaisePropertyChanged(() => EndX);
			}
		}

		/// <summary>
		/// Gets or sets the EndY coordinate for this connection.
		/// </summary>
		public double EndY
		{
			get { return _endY; }

			set
			{
				_endY = value;
				RaisePropertyChanged(() => EndY);
			}
		}

		/// <summary>
		/// The option info on which this connection is based on
		/// </summary>
		public ActionFieldMetaInfo MetaInfo { get; set; }

		/// <summary>
		/// Gets or sets the path data of this connection.
		/// </summary>
		public string PathData
		{
			get { return _pathData; }

			set
			{
				// Path is in WPF path mini-language, so numbers must be formatted with the
				// invariant culture to keep '.' as decimal separator.
				_pathData = value;
				RaisePropertyChanged(() => PathData);
			}
		}

		/// <summary>
		/// Gets or sets the StartX coordinate for this connection.
		/// </summary>
		public double StartX
		{
			get { return _startX; }

			set
			{
				_startX = value;
				RaisePropertyChanged(() => StartX);
			}
		}

		/// <summary>
		/// Gets or sets the StartY coordinate for this connection.
		/// </summary>
		public double StartY
		{
			get { return _startY; }

			set
			{
				_startY = value;
				RaisePropertyChanged(() => StartY);
			}
		}

		#endregion

		#region Methods

		protected abstract void DefineActionConnectionProperties();

		public override void Dispose()
		{
			base.Dispose();

			// Dispose clears references only; subclasses must detach their own event handlers.
			_pathData = null;
			MetaInfo = null;
			_connectionBackground = null;
		}

		/// <summary>
		/// Resizes this connection
		/// </summary>
		internal abstract void Resize();

		/// <summary>
		/// Updates the availability states of all commands.
		/// </summary>
		internal virtual void RefreshCommand()
		{
		}

		/// <summary>
		/// Registers the commands.
		/// </summary>
		internal virtual void RegistCommands()
		{
		}

		/// <summary>
		/// Registers the events.
		/// </summary>
		internal virtual void RegistEvents()
		{
		}

		/// <summary>
		/// Unregists the commands.
		/// </summary>
		internal virtual void UnregistCommands()
		{
		}

		/// <summary>
		/// Unregists the events.
		/// </summary>
		internal virtual void UnregistEvents()
		{
		}

		#endregion

		#region Fields

		private double _endX;
		private double _endY;
		private string _pathData;
		private string _connectionBackground = "#00000000";
		private double _startX;
		private double _startY;

		#endregion
	}
}
