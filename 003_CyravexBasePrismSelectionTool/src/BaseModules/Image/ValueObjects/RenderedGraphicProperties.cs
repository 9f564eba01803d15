namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects
{
	#region RenderedGraphicPropeties

	/// <summary>
	/// value object providing additional information for a rendered graphic which
	/// has been save to the file system.
	/// </summary>
	public class RenderedGraphicProperties
	{
		#region public accessors

		/// <summary>
		/// Gets or sets the graphic path.
		/// </summary>
		/// <value>The graphic path.</value>
		public string GraphicPath { get; internal set; }

		#endregion public accessors
	}

	#endregion RenderedGraphicPropeties
}
