using System.Diagnostics;
using System.IO;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects
{
	#region GraphicProperties

	/// <summary>
	/// None of these properties are validated; ScaleFactor defaults to 0 and Path, SourceId and
	/// TemplateId to null until set.
	/// </summary>
	[DebuggerDisplay("SourceId={SourceId}, Path={Path}, TemplateId={TemplateId}, ScaleFactor={ScaleFactor}")]
	public class GraphicProperties
	{
		#region public accessors

		/// <summary>
		/// Gets or sets a value indicating whether [from edition].
		/// </summary>
		/// <value><c>true</c> if [from edition]; otherwise, <c>false</c>.</value>
		public bool FromEdition { get; set; }

		/// <summary>
		/// Gets or sets the graphic stream.
		/// </summary>
		/// <value>The graphic stream.</value>
		public Stream GraphicStream { get; set; }

		/// <summary>
		/// Independent of GraphicMetaInfos.ImageType; nothing here keeps the two in step.
		/// </summary>
		public ImageTypes ImageType { get; set; }

		/// <summary>
		/// Gets or sets the path.
		/// </summary>
		/// <value>The path.</value>
		public string Path { get; set; }

		/// <summary>
		/// Gets or sets the scale factor.
		/// </summary>
		/// <value>The scale factor.</value>
		public double ScaleFactor { get; set; }

		/// <summary>
		/// Gets or sets this graphics source ID.
		/// </summary>
		/// <value>The source ID.</value>
		public string SourceId { get; set; }

		/// <summary>
		/// Gets or sets the template ID.
		/// </summary>
		/// <value>The template ID.</value>
		public string TemplateId { get; set; }

		#endregion public accessors
	}

	#endregion GraphicProperties
}
