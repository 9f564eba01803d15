/*
 * Holds the fixed table of PC system display panels shared by the panel, panel type and connection
 * actions. Each row ties an order number to a placement, a panel type and a connection key. The
 * subclasses filter this one table on the user's current choices and each projects a different
 * column from it, so the three options are derived from the same data. The base adds no Triggers
 * or Execute of its own; each subclass supplies both.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
	internal abstract class CpuImPanelBase : TriggeredAction
	{
		/// <summary>
		/// Immutable row of the panel table: all four values are set once in the constructor and
		/// exposed through get-only properties.
		/// </summary>
		protected class Panel
		{
				public Panel(string mlfb, string placement, string panelType, string connection)
				{
						Mlfb = mlfb;
						Placement = placement;
						PanelType = panelType;
						Connection = connection;
				}

				public string Mlfb { get; }
				public string Placement { get; }
				public string PanelType { get; }
				public string Connection { get; }
		}

		/// <summary>
		/// Iterator property: every enumeration runs the body again and yields fresh Panel
		/// instances, so two reads never share references. The table has 15 rows, 14 BuiltIn and
		/// one FullyEnclosed. Columns repeat across rows, so projecting one column gives
		/// duplicates; for example, the BuiltIn panel types come out as Display three times, Touch
		/// seven times and Multitouch four times.
		/// </summary>
		protected static IEnumerable<Panel> Panels
		{
			get
			{
				yield return new Panel("6AV7863-2AA00-0AA0", "PlantConfigurator.CpuIm.PcSystemDisplay.Placement.BuiltIn", "PlantConfigurator.CpuIm.PcSystemDisplay.PanelType.Display",
					"PlantConfigurator.CpuIm.PcSystemDisplay.Connection.DviDisplayPort");
				yield return new Panel("6AV7863-3AA00-0AA0", "PlantConfigurator.CpuIm.PcSystemDisplay.Placement.BuiltIn", "PlantConfigurator.CpuIm.PcSystemDisplay.PanelType.Display",
					"PlantConfigurator.CpuIm.PcSystemDisplay.Connection.DviDisplayPort");
				yield return new Panel("6AV7863-4AA00-0AA0", "PlantConfigurator.CpuIm.PcSystemDisplay.Placement.BuiltIn", "PlantConfigurator.CpuIm.PcSystemDisplay.PanelType.Display",
					"PlantConfigurator.CpuIm.PcSystemDisplay.Connection.DviDisplayPort");

				yield return new Panel("6AV7863-2TA00-0AA0", "PlantConfigurator.CpuIm.PcSystemDisplay.Placement.BuiltIn", "PlantConfigurator.CpuIm.PcSystemDisplay.PanelType.Touch",
					"PlantConfigurator.CpuIm.PcSystemDisplay.Connection.DviDisplayPort");
				yield return new Panel("6AV7863-3TA00-0AA0", "PlantConfigurator.CpuIm.PcSystemDisplay.Placement.BuiltIn", "PlantConfigurator.CpuIm.PcSystemDisplay.PanelType.Touch",
					"PlantConfigurator.CpuIm.PcSystemDisplay.Connection.DviDisplayPort");
				yield return new Panel("6AV7863-4TA00-0AA0", "PlantConfigurator.CpuIm.PcSystemDisplay.Placement.BuiltIn", "PlantConfigurator.CpuIm.PcSystemDisplay.PanelType.Touch",
					"PlantConfigurator.CpuIm.PcSystemDisplay.Connection.DviDisplayPort");

				// These four Touch rows are the only ones with the ThinClient connection, so
				// choosing ThinClient with Touch narrows the panels to these order numbers.
				yield return new Panel("6AV6646-1AA22-0AX0", "PlantConfigurator.CpuIm.PcSystemDisplay.Placement.BuiltIn", "PlantConfigurator.CpuIm.PcSystemDisplay.PanelType.Touch",
					"PlantConfigurator.CpuIm.PcSystemDisplay.Connection.ThinClient");
				yield return new Panel("6AV6646-1AB22-0AX0", "PlantConfigurator.CpuIm.PcSystemDisplay.Placement.BuiltIn", "PlantConfigurator.CpuIm.PcSystemDisplay.PanelType.Touch",
					"PlantConfigurator.CpuIm.PcSystemDisplay.Connection.ThinClient");
				yield return new Panel("6AV6646-1AC22-0AX0", "PlantConfigurator.CpuIm.PcSystemDisplay.Placement.BuiltIn", "PlantConfigurator.CpuIm.PcSystemDisplay.PanelType.Touch",
					"PlantConfigurator.CpuIm.PcSystemDisplay.Connection.ThinClient");
				yield return new Panel("6AV6646-1AD22-0AX0", "PlantConfigurator.CpuIm.PcSystemDisplay.Placement.BuiltIn", "PlantConfigurator.CpuIm.PcSystemDisplay.PanelType.Touch",
					"PlantConfigurator.CpuIm.PcSystemDisplay.Connection.ThinClient");

				yield return new Panel("6AV7863-3MA00-0AA0", "PlantConfigurator.CpuIm.PcSystemDisplay.Placement.BuiltIn", "PlantConfigurator.CpuIm.PcSystemDisplay.PanelType.Multitouch",
					"PlantConfigurator.CpuIm.PcSystemDisplay.Connection.DviDisplayPort");
				yield return new Panel("6AV7863-4MA00-0AA0", "PlantConfigurator.CpuIm.PcSystemDisplay.Placement.BuiltIn", "PlantConfigurator.CpuIm.PcSystemDisplay.PanelType.Multitouch",
					"PlantConfigurator.CpuIm.PcSystemDisplay.Connection.DviDisplayPort");

				// Ethernet appears only on these two BuiltIn Multitouch rows.
				yield return new Panel("6AV7863-3MA20-0AA0", "PlantConfigurator.CpuIm.PcSystemDisplay.Placement.BuiltIn", "PlantConfigurator.CpuIm.PcSystemDisplay.PanelType.Multitouch",
					"PlantConfigurator.CpuIm.PcSystemDisplay.Connection.Ethernet");
				yield return new Panel("6AV7863-4MA20-0AA0", "PlantConfigurator.CpuIm.PcSystemDisplay.Placement.BuiltIn", "PlantConfigurator.CpuIm.PcSystemDisplay.PanelType.Multitouch",
					"PlantConfigurator.CpuIm.PcSystemDisplay.Connection.Ethernet");

				// This is the only FullyEnclosed row, so that placement offers exactly one panel
				// type (Multitouch), one connection (DviDisplayPort) and one order number.
				yield return new Panel("6AV7863-3MA14-0AA0", "PlantConfigurator.CpuIm.PcSystemDisplay.Placement.FullyEnclosed", "PlantConfigurator.CpuIm.PcSystemDisplay.PanelType.Multitouch",
					"PlantConfigurator.CpuIm.PcSystemDisplay.Connection.DviDisplayPort");
			}
		}

		/// <summary>
		/// Protected so that only subclasses construct it; the service wrapper is passed straight
		/// on to TriggeredAction.
		/// </summary>
		protected CpuImPanelBase(ServiceWrapper serviceWrapper)
			: base(serviceWrapper)
		{
		}
	}
}
