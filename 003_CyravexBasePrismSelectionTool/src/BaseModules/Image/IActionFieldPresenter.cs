/*
 * Disposable presenter for one action field. It holds absolute X and Y, separate relative
 * coordinates, size, name, background, and whether the user may use the field.
 */
using System;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Image
{
	public interface IActionFieldPresenter : IDisposable
	{
		#region Public Properties

		string ActionFieldBackground { get; set; }
		double Height { get; set; }
		double Width { get; set; }
		double X { get; set; }
		double XRelative { get; set; }
		double Y { get; set; }
		double YRelative { get; set; }
		string ActionFieldName { get; set; }
		bool IsUserUsable { get; set; }

		#endregion Public Properties
	}
}
