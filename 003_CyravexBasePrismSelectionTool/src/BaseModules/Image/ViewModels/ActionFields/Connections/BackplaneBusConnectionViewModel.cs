/*
 * Computes the polyline drawn between two action fields as a WPF path-geometry string and
 * recomputes it whenever either field reports a move. The constructor stores both fields,
 * subscribes to their RelativePositionChanged events and builds the first path; Resize and the
 * event handler rebuild it later. Which shape is drawn depends on the two construction flags.
 */
using System.Globalization;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ViewModels.ActionFields.Fields;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ViewModels.ActionFields.Connections
{
	#region Using Directives

	#endregion

	/// <summary>
	/// ViewModel for an <see cref="ActionConnectionViewModel"/> to simulate
	/// the backplanebus connection,
	///
	/// for example :
	/// between INI-COM and any 'Transformer Controller Card' / 
	/// between any fields of the backplanenbus ('Sammelschienenbr√ºcken'
	/// between Control Module / Optionsmodule left/right
	/// </summary>
	internal class BackplaneBusConnectionViewModel : ActionConnectionViewModel
	{
		#region Fields

		/// <summary>
		/// Vertical distance below a field's YRelative at which the path turns horizontal.
		/// </summary>
		public const int     HorizontalLineMargin = 120;
		/// <summary>
		/// Used as the x coordinate of the vertical run in both cross-rack paths, and as extra drop
		/// in the next-rack path.
		/// </summary>
		public const int NextRackVericalLine      = 20;

		private readonly bool _isNextRackConnection;
		private readonly bool _isBaSendConnection;

		private ActionFieldViewModel _leftConnection;
		private ActionFieldViewModel _rightConnection;


		#endregion

		#region Constructors and Destructor

		public BackplaneBusConnectionViewModel(ActionFieldMetaInfo metaInfo, ActionFieldViewModel leftConnection, ActionFieldViewModel rightConnection,
			bool isNextRackConnection = false, bool isBaSendConnection = false) :
				base(metaInfo)
		{

			_isNextRackConnection = isNextRackConnection;
			_isBaSendConnection = isBaSendConnection;

			// With both flags set, the fields stay null, no events are hooked and PathData stays
			// unset; Resize then returns early for the object's whole life.
			if(_isBaSendConnection && _isNextRackConnection) return; 
			
			_leftConnection = leftConnection;
			_leftConnection.RelativePositionChanged += OnActionFieldPositionChanged;

			_rightConnection = rightConnection;
			_rightConnection.RelativePositionChanged += OnActionFieldPositionChanged;

			DefineActionConnectionProperties();
		}

		#endregion

		#region Methods

		protected sealed override void DefineActionConnectionProperties()
		{
			ConnectionBackground = "#05D737";

			// The path starts and ends at each field's horizontal centre, e.g. XRelative 100 and
			// Width 40 give 120.
			double startCentered = _leftConnection.XRelative + _leftConnection.Width / 2;
			double endCentered = _rightConnection.XRelative + _rightConnection.Width / 2;


			// Next-rack shape: down from the left field to YRelative+140, across to x=20, to the
			// right field's YRelative+120, across to its centre, then to its YRelative.
			if (_isNextRackConnection)
			{
				// Invariant culture keeps '.' as the decimal separator, which the path syntax
				// needs; a culture such as German would emit ',' and break the geometry.
				PathData = string.Format("M {0},{1} L {0},{2} L {3},{2} L {3},{4} L {5},{4} L {5},{6}",
										// Start at the left field
										startCentered.ToString(CultureInfo.InvariantCulture),
										_leftConnection.YRelative.ToString(CultureInfo.InvariantCulture),
										(_leftConnection.YRelative + HorizontalLineMargin + NextRackVericalLine).ToString(CultureInfo.InvariantCulture),
										NextRackVericalLine.ToString(CultureInfo.InvariantCulture),
										(_rightConnection.YRelative + HorizontalLineMargin).ToString(CultureInfo.InvariantCulture),
										endCentered.ToString(CultureInfo.InvariantCulture),
										_rightConnection.YRelative.ToString(CultureInfo.InvariantCulture));
			} else if (_isBaSendConnection)
			{
				// Fixed offsets place the upper horizontal run above the right field, adjusted by
				// that field's height.
				double rightConnectionYRelative = _rightConnection.YRelative - 550d - _rightConnection.Height - 30d;
				PathData = string.Format("M {0},{1} L {0}, {2} L {3},{2} L {3},{4} L {5},{4} L {5},{6}",
					// Start at the right field
					endCentered.ToString(CultureInfo.InvariantCulture),
					_rightConnection.YRelative.ToString(CultureInfo.InvariantCulture),
					(_rightConnection.YRelative + HorizontalLineMargin).ToString(CultureInfo.InvariantCulture),
					// Use default vertical separator
					NextRackVericalLine.ToString(CultureInfo.InvariantCulture),
					rightConnectionYRelative.ToString(CultureInfo.InvariantCulture),
					startCentered.ToString(CultureInfo.InvariantCulture),
					// Go to the left field
					_leftConnection.YRelative.ToString(CultureInfo.InvariantCulture));
			}
			else
			{
				// Default shape is a bracket using only the left field's Y; {3} reduces to
				// endCentered. Left X 100 W 40, right X 300 W 40, left Y 50 give "M 120,50 L
				// 120,170 L 320,170 L 320,50".
				PathData = string.Format("M {0},{1} L {0},{2} L {3},{2} L {3},{1}",
					startCentered.ToString(CultureInfo.InvariantCulture),
					_leftConnection.YRelative.ToString(CultureInfo.InvariantCulture),
					(_leftConnection.YRelative + HorizontalLineMargin).ToString(CultureInfo.InvariantCulture),
					(_leftConnection.XRelative + (endCentered - _leftConnection.XRelative)).ToString(CultureInfo.InvariantCulture));
			}
		}

		public override void Dispose()
		{
			base.Dispose();

			// The null checks cover the case where both flags were set and no handlers were
			// attached.
			if (_leftConnection != null)
			{
				_leftConnection.RelativePositionChanged -= OnActionFieldPositionChanged;
			}
			_leftConnection = null;

			if (_rightConnection != null)
			{
				_rightConnection.RelativePositionChanged -= OnActionFieldPositionChanged;
			}
			_rightConnection = null;
		}

		/// <summary>
		/// Either field moving redraws the whole path.
		/// </summary>
		private void OnActionFieldPositionChanged(ActionFieldViewModel actionField)
		{
			if (actionField == null)
			{
				return;
			}

			Resize();
		}

		internal override void Resize()
		{
			if (_leftConnection == null || _rightConnection == null)
			{
				return;
			}

			DefineActionConnectionProperties();
		}

		#endregion
	}
}
