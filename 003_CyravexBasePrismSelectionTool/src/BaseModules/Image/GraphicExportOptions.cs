using System;
using Cyravex.Windows;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Image
{
	/// <summary>
	/// Settings for one export: encoder, output format, scale, dpi and render depth.
	/// </summary>
	public class GraphicExportOptions
	{
		/// <summary>
		/// Encoded format
		/// </summary>
		public ImageEncoders Encoder { get; set; }

		/// <summary>
		/// Return format of the output (BitmapSource, ByteArray, or any other wpf object)
		/// </summary>
		public ImageExportFormats Format { get; set; }

		/// <summary>
		/// Returns the scale factor. Pure export properties as ResoluutionDpi, RenderMode don't have any influence on that value.
		/// <para>DEFAULT=1</para>
		/// </summary>
		public double Scale { get; set; } = 1;

		/// <summary>
		/// Image resolution defined in dpi
		/// </summary>
		public double Resolution { get; set; }

		/// <summary>
		/// Depth of loading the <see cref="FrameworkElement"/> before the image export will be executed. 
		/// <para></para>Action: Complete; 
		/// <para>Used to load control, containing data from the database</para>
		/// <para>Action: Quick; Returns the WPF-object with the state set before the logical loaded action</para>
		/// <para>Action: BareBones; Returns the WPF-object with the state set before the logical loaded action</para>
		/// <para></para>Where:
		/// <para>Complete; Executes all actions that load the element with all required data (DEFAULT)</para>
		/// <para>Quick; Executes all loading actions without any display data connectivity</para>
		/// <para>BareBones; Returns the WPF-object with the state set before the logical loaded action to improve
		/// performance</para>
		/// <para></para>REMARK - Complete and Quick will create WPF-objects in UI-Thread!!
		/// </summary>
		public RenderModes RenderMode { get; set; }
	}
}
