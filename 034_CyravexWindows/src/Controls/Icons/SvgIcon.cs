using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Resources;
using System.Xml.Linq;
using Cyravex.Collections.Generic;
using Cyravex.IO;

namespace Cyravex.Windows.Controls.Icons
{
	/// <summary>
	/// Represents a Svg icon control
	/// </summary>
	public class SvgIcon : ContentControl
	{
		#region Fields

		/// <summary>
		/// Identifies the icon size dependency property
		/// </summary>
		public static readonly DependencyProperty IconSizeProperty;

		/// <summary>
		/// Identifies the icon source dependency property
		/// </summary>
		public static readonly DependencyProperty IconSourceProperty;

		/// <summary>
		/// Identifies the invert colors dependency property
		/// </summary>
		public static readonly DependencyProperty InvertColorsProperty;

		/// <summary>
		/// Identifies the visibility dependency property
		/// </summary>
		public static new readonly DependencyProperty VisibilityProperty;

		/// <summary>
		/// Holds the cached xml svg content
		/// </summary>
		private static readonly Dictionary<Object, XElement> _iconSourceCache;

		#endregion Fields

		#region Properties

		/// <summary>
		/// Gets or sets the icon size
		/// </summary>
		public IconSizes IconSize
		{
			get { return (IconSizes)GetValue(IconSizeProperty); }
			set { SetValue(IconSizeProperty, value); }
		}

		/// <summary>
		/// Gets or sets the source
		/// </summary>
		public object IconSource
		{
			get { return GetValue(IconSourceProperty); }
			set { SetValue(IconSourceProperty, value); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the colors should be inverted
		/// </summary>
		public bool InvertColors
		{
			get { return (Boolean)GetValue(InvertColorsProperty); }
			set { SetValue(InvertColorsProperty, value); }
		}

		/// <summary>
		/// Gets or sets the drawing element's visibility
		/// </summary>
		public new Visibility Visibility
		{
			get { return (Visibility)GetValue(VisibilityProperty); }
			set { SetValue(VisibilityProperty, value); }
		}

		#endregion Properties

		#region Constructors

		/// <summary>
		/// Initializes the <see cref="SvgIcon"/> class.
		/// </summary>
		static SvgIcon()
		{
			// Every property here routes to OnSvgPropertiesChanged, so any change rebuilds the
			// whole canvas from the cached XML rather than patching the existing drawing.
			IconSizeProperty = DependencyProperty.Register("IconSize", typeof(IconSizes), typeof(SvgIcon),
										  new FrameworkPropertyMetadata(IconSizes.Original,
																		FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsRender,
																		OnSvgPropertiesChanged));

			IconSourceProperty = DependencyProperty.Register("IconSource", typeof(object), typeof(SvgIcon),
											  new FrameworkPropertyMetadata(null,
																			FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsRender,
																			OnSvgPropertiesChanged));

			InvertColorsProperty = DependencyProperty.Register("InvertColors", typeof(Boolean), typeof(SvgIcon),
												new FrameworkPropertyMetadata(false,
																			  FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsRender,
																			  OnSvgPropertiesChanged));

			// This hides the inherited Visibility. It is applied to the generated canvas in
			// UpdateDrawing, not to the control itself, and changing it triggers a full redraw.
			VisibilityProperty = DependencyProperty.Register("Visibility", typeof(Visibility), typeof(SvgIcon),
												new FrameworkPropertyMetadata(Visibility.Visible,
																			  OnSvgPropertiesChanged));

			// One cache is shared by every SvgIcon and keyed by the IconSource object itself.
			// Entries are never removed, so each distinct source stays in memory for the life of
			// the process.
			_iconSourceCache = new Dictionary<Object, XElement>();

			DefaultStyleKeyProperty.OverrideMetadata(typeof(SvgIcon), new FrameworkPropertyMetadata(typeof(SvgIcon)));
		}

		/// <summary>
		/// Gets the icon content.
		/// </summary>
		/// <param name="iconSource">The icon source.</param>
		private static XElement GetIconContent(Object iconSource)
		{
			// UpdateDrawing already returns early on a null IconSource, so this branch only
			// matters for other callers.
			if (iconSource == null)
				return null;

			if (iconSource is BitmapImage)
			{
				var source = (BitmapImage)iconSource;
				// UriSource is resolved against BaseUri when one is set, so a relative pack or resource URI still
				// finds the resource in the assembly that declared it.
				var resourceUri = source.BaseUri != null ? new Uri(source.BaseUri, source.UriSource) : source.UriSource;
				var resource = Application.GetResourceStream(resourceUri);

				if (resource == null)
					throw new FileNotFoundException("Icon resource could not found", resourceUri.AbsolutePath);

				using (var iconStream = resource.Stream)
				{
					// The stream is rewound before parsing, in case it was already read once.
					iconStream.Position = 0;
					return XElement.Load(iconStream);
				}
			}
			// The caller's XElement is used as given and cached as is, so later changes to it show
			// up at the next redraw.
			if (iconSource is XElement)
				return (XElement)iconSource;

			// Any other object is treated as text. A path to an existing file is tried first, then
			// an absolute URI served through Application.GetResourceStream.
			var path = iconSource.ToString();
			if (!String.IsNullOrEmpty(path))
			{
				if (PathHelper.TryExists(path))
					return XElement.Load(path);
				Uri uri;
				if (Uri.TryCreate(path, UriKind.Absolute, out uri))
				{
					var streamInfo = Application.GetResourceStream(uri);
					if (streamInfo == null)
						throw new SvgIconException($"no resource stream found. (Uri:{path})");

					return XElement.Load(streamInfo.Stream);
				}
			}

			// This is also reached for a non-empty string that is neither an existing file nor an
			// absolute URI.
			throw new NotSupportedException($"the given type of parameter '{nameof(iconSource)}' (TYPE: {iconSource.GetType()}) is not supported.");
		}

		/// <summary>
		/// Gets the icon size.
		/// </summary>
		/// <param name="element">The element.</param>
		public static IconSizes GetIconSize(DependencyObject element)
		{
			if (element == null)
				throw new ArgumentNullException("element");

			return (IconSizes)element.GetValue(IconSizeProperty);
		}

		/// <summary>
		/// Gets the source.
		/// </summary>
		/// <param name="element">The element.</param>
		public static object GetIconSource(DependencyObject element)
		{
			if (element == null)
				throw new ArgumentNullException("element");

			return element.GetValue(IconSourceProperty);
		}

		/// <summary>
		/// Gets the invert colors.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <returns>true if the invert colors is given, otherwise false.</returns>
		public static Boolean GetInvertColors(DependencyObject element)
		{
			if (element == null)
				throw new ArgumentNullException("element");

			return (Boolean)element.GetValue(InvertColorsProperty);
		}

		/// <summary>
		/// Elements are handled in document order, and every drawable child lands directly in the
		/// one canvas. Nested groups are flattened by recursion, and the "g" branch leaves child
		/// null, so nothing is added for the group element itself.
		/// </summary>
		private static void InvestigateComponentes(IEnumerable<XElement> svgComponentes, Panel svgContainer, SvgIconRenderer svgRenderer)
		{
			foreach (var item in svgComponentes)
			{
				FrameworkElement child = null;

				switch (item.Name.LocalName)
				{
					case "path":
						child = svgRenderer.AsPath(item);
						break;
					case "image":
						child = svgRenderer.AsImage(item);
						break;
					case "circle":
						child = svgRenderer.AsCircle(item);
						break;
					case "g":
						InvestigateComponentes(item.Elements(), svgContainer, svgRenderer);
						break;
					case "polygon":
						child = svgRenderer.AsPolygon(item);
						break;
					case "rect":
						child = svgRenderer.AsRect(item);
						break;
					// Styles and gradients only register with the renderer at this point. Elements
					// that reference them must come after them in the document, or they will not
					// see them.
					case "style":
						svgRenderer.LoadStyles(item);
						break;
					case "linearGradient":
						svgRenderer.LoadLinearGradient(item);
						break;
					case "metadata":
					case "namedview":
					case "defs":
						break;
					default:
						// Any element name not listed makes the whole icon fail. UpdateDrawing
						// wraps the exception, so the caller receives an SvgIconException.
						throw new SvgIconException("no valid element name (\"" + item.Name.LocalName + "\")");
				}

				if (child == null)
					continue;

				// Top-left alignment makes the Margin that shapes set act as an absolute x/y
				// offset inside the canvas.
				child.HorizontalAlignment = HorizontalAlignment.Left;
				child.VerticalAlignment = VerticalAlignment.Top;

				var transform = item.Attribute("transform")?.Value;

				var renderTransform = SvgPropertiesConverter.ToTransform(transform);
				if (renderTransform != null)
					child.RenderTransform = renderTransform;

				svgContainer.Children.Add(child);
			}
		}

		#endregion Constructors

		#region Methods

		/// <summary>
		/// Called when this object is instantiated and its top-level parse tree is connected.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			// The drawing is built on Loaded because UpdateDrawing(XElement) does nothing while
			// IsLoaded is false.
			Loaded += OnSvgIconLoaded;
		}

		/// <summary>
		/// Called when this object's svg icon is loaded.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="args">An <see cref="System.Windows.RoutedEventArgs"/> that contains the event data..</param>
		private static void OnSvgIconLoaded(Object sender, RoutedEventArgs args)
		{
			var svgIcon = sender as SvgIcon;
			if (svgIcon == null)
				return;

			// The handler is detached before drawing, so the load-time render happens only once.
			// Later updates come from property changes.
			svgIcon.Loaded -= OnSvgIconLoaded;
			svgIcon.UpdateDrawing();
		}

		/// <summary>
		/// Called when this object's svg property has changed.
		/// </summary>
		private static void OnSvgPropertiesChanged(DependencyObject depObject, DependencyPropertyChangedEventArgs args)
		{
			(depObject as SvgIcon)?.UpdateDrawing();
		}

		/// <summary>
		/// Sets the icon size.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <param name="iconSize">The icon size.</param>
		public static void SetIconSize(DependencyObject element, IconSizes iconSize)
		{
			if (element == null)
				throw new ArgumentNullException("element");

			element.SetValue(IconSizeProperty, iconSize);
		}

		/// <summary>
		/// Sets the source.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <param name="iconSource">The source.</param>
		public static void SetIconSource(DependencyObject element, object iconSource)
		{
			if (element == null)
				throw new ArgumentNullException("element");

			element.SetValue(IconSourceProperty, iconSource);
		}

		/// <summary>
		/// Sets the invert colors.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <param name="invertColors">if set to true the color will be inverted, otherwise no.</param>
		public static void SetInvertColors(DependencyObject element, bool invertColors)
		{
			if (element == null)
				throw new ArgumentNullException("element");

			element.SetValue(InvertColorsProperty, invertColors);
		}

		/// <summary>
		/// Updates the drawing.
		/// </summary>
		private void UpdateDrawing()
		{
			try
			{
				if (IconSource == null)
					return;

				// A null result is treated as "not cached yet", which leads to a load and a cache
				// insert.
				var cachedSource = _iconSourceCache.GetKeyValue(IconSource);
				if (cachedSource == null)
				{
					cachedSource = GetIconContent(IconSource);
					_iconSourceCache.Add(IconSource, cachedSource);
				}

				if (cachedSource == null)
					return;

				UpdateDrawing(cachedSource);
			}
			catch (Exception e)
			{
				// Every failure is wrapped here, including rendering errors that have nothing to
				// do with reading a stream. The original exception is kept as the inner exception.
				throw new SvgIconException(string.Format("Could not read source as stream (Source: {0}). Look at inner exception: {1}", IconSource, e), e);
			}
		}

		/// <summary>
		/// Updates the drawing with the given svg element.
		/// </summary>
		/// <param name="svgContent">Content of the SVG.</param>
		/// <exception cref="System.ArgumentNullException">svgContent</exception>
		private void UpdateDrawing(XElement svgContent)
		{
			if (svgContent == null)
				throw new ArgumentNullException("svgContent");

			// Property changes made before the control is loaded only warm the cache. The actual
			// drawing happens in OnSvgIconLoaded.
			if (!IsLoaded)
				return;

			// A new renderer is created on every redraw, so brushes and styles registered by one
			// drawing never reach another.
			var svgIconRenderer = new SvgIconRenderer{ UseInvertColors = InvertColors };
			var svgContainer = svgIconRenderer.AsCanvas(svgContent);
			svgContainer.Visibility = Visibility;

			InvestigateComponentes(svgContent.Elements(), svgContainer, svgIconRenderer);

			Content = svgContainer;

			switch (IconSize)
			{
				case IconSizes.Custom:
					// Custom keeps whatever Height and Width are currently set.
					Height = Height;
					Width = Width;
					break;
				case IconSizes.Original:
					// Original takes the size from the SVG's width and height attributes. If they
					// are missing, these are NaN, which means auto size.
					Height = svgContainer.Height;
					Width = svgContainer.Width;
					break;
				default:
					// All other members use the enum's numeric value as a square edge in
					// device-independent pixels. For example, a member with value 32 gives a 32 ×
					// 32 icon.
					var size = (Double)(int)IconSize;
					Height = size;
					Width = size;
					break;
			}
		}

		#endregion Methods
	}
}
