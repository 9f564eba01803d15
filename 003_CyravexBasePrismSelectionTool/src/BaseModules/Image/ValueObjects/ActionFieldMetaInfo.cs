using System.Collections.Generic;
using System.Diagnostics;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects
{
	#region ActionFieldMetaInfo

	/// <summary>
	/// Additional values to be passed to graphic sources.
	/// </summary>
	[DebuggerDisplay("ActionFieldsType={ActionFieldsType}, Device={Device}, Slot={Slot}")]
	public class ActionFieldMetaInfo
	{
		#region private fields

		/// <summary>
		/// Backing field behind ActionFieldsType; the accessor adds no logic, so reads and writes
		/// go straight through.
		/// </summary>
		private ActionFieldsTypes _actionFieldsType;

		#endregion private fields

		#region constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ActionFieldMetaInfo" /> class.
		/// </summary>
		public ActionFieldMetaInfo(ILogger logger)
		{
			// The logger is not checked here, so a null logger is stored as given and Logger may
			// be null.
			Logger = logger;
		}

		#endregion constructors

		#region public accessors

		/// <summary>
		/// Gets or sets the action fields.
		/// </summary>
		/// <value>The action fields.</value>
		public IEnumerable<IActionFieldPresenter> ActionFields { get; set; }

		/// <summary>
		/// Gets or sets the type of the action fields.
		/// </summary>
		/// <value>The type of the action fields.</value>
		public ActionFieldsTypes ActionFieldsType
		{
			// Returns the stored value unchanged; no default other than the enum's zero value is
			// applied.
			get { return _actionFieldsType; }
			set { _actionFieldsType = value; }
		}

		/// <summary>
		/// Gets or sets the device.
		/// </summary>
		/// <value>The device.</value>
		public Device Device { get; set; }

		/// <summary>
		/// Gets the logger.
		/// </summary>
		/// <value>The logger.</value>
		public ILogger Logger { get; private set; }

		/// <summary>
		/// Gets or sets the product service.
		/// </summary>
		/// <value>The product service.</value>
		public IProductService ProductService { get; set; }

		/// <summary>
		/// Gets or sets the slot.
		/// </summary>
		/// <value>The slot.</value>
		public Slot Slot { get; set; }

		/// <summary>
		/// Gets or sets the solution graph.
		/// </summary>
		/// <value>The solution graph.</value>
		public ISolutionGraph SolutionGraph { get; set; }

		#endregion public accessors
	}

	#endregion ActionFieldMetaInfo
}
