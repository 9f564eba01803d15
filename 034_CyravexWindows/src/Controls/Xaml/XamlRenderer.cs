/*
 * Draws a Canvas or StackPanel XAML tree, held as an XElement, straight into the control's
 * DrawingContext instead of building WPF elements for it. On each render it either replays a
 * cached list of draw objects for the same content and customize properties, or runs a filter
 * visitor and then a render visitor over the tree and caches the draw objects that pass recorded.
 * The public Create methods turn one element into a shape, text, image or action rectangle, using
 * a string dictionary built in three steps: the element's own attributes, with positions offset by
 * every ancestor's Canvas.Left/Top, then gaps filled from a named style, then overrides matched by
 * the element's Name. StackPanel rectangles share the control's Areas list, and right-click
 * hit-testing uses that list to pick an area's context menu before it falls back to
 * XamlContextMenu.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Linq;
using Cyravex.Collections.Generic;
using Cyravex.Text;
using Cyravex.Windows.Controls.ContextMenu;
using Cyravex.Windows.Controls.Xaml.Shapes;
using Cyravex.Windows.Converters;
using Cyravex.Windows.DragAndDrop;

namespace Cyravex.Windows.Controls.Xaml
{
    /// <summary>
    ///     Renderer for Canvas and StackPanel. (Rectangle, Ellipse, Line, Polygon, Image)
    /// </summary>
    public class XamlRenderer
        : Control
    {
        /// <summary>
        /// Attribute names as they are compared with an attribute's local name in
        /// CustomizeWitAttributes and with style keys in CustomizeWithStyleResource. Because only
        /// the local name is compared, x:Name matches "Name". The "x" entry matches the xmlns:x
        /// namespace declaration, whose local name is x. Canvas.Height and Canvas.Width are folded
        /// into Height and Width. An attribute that is not handled in that switch makes the read
        /// throw, so a new XAML attribute needs both a constant here and a case there before it can
        /// appear in content.
        /// </summary>
        public struct AttributeKeys
        {
            public const string Style = "Style";
            public const string Angle = "Angle";
            public const string X = "x";
            public const string Background = "Background";
            public const string BorderBrush = "BorderBrush";
            public const string BorderThickness = "BorderThickness";
            public const string CanvasLeft = "Canvas.Left";
            public const string X1 = "X1";
            public const string X2 = "X2";
            public const string CanvasTop = "Canvas.Top";
            public const string Y1 = "Y1";
            public const string Y2 = "Y2";
            public const string Content = "Content";
            public const string Data = "Data";
            public const string Fill = "Fill";
            public const string Height = "Height";
            public const string CanvasHeight = "Canvas.Height";
            public const string Key = "Key";
            public const string Name = "Name";
            public const string Orientation = "Orientation";
            public const string Margin = "Margin";
            public const string Points = "Points";
            public const string Property = "Property";
            public const string RenderTransformOrigin = "RenderTransformOrigin";
            public const string Source = "Source";
            public const string Stretch = "Stretch";
            public const string Stroke = "Stroke";
            public const string StrokeDashArray = "StrokeDashArray";
            public const string StrokeEndLineCap = "StrokeEndLineCap";
            public const string StrokeLineJoin = "StrokeLineJoin";
            public const string StrokeThickness = "StrokeThickness";
            public const string Tag = "Tag";
            public const string Value = "Value";
            public const string Width = "Width";
            public const string CanvasWidth = "Canvas.Width";
            public const string Xmlns = "xmlns";
            public const string FontFamily = "FontFamily";
            public const string FontWeight = "FontWeight";
            public const string FontSize = "FontSize";
            public const string VerticalAlignment = "VerticalAlignment";
            public const string VerticalContentAlignment = "VerticalContentAlignment";
            public const string HorizontalAlignment = "HorizontalAlignment";
            public const string HorizontalContentAlignment = "HorizontalContentAlignment";
            public const string FontStyle = "FontStyle";
            public const string Foreground = "Foreground";
            public const string Padding = "Padding";
        }

        public struct AttributeValues
        {
            public const string AlwaysVisible = "AlwaysVisible";
        }

        /// <summary>
        /// Element local names. Within this class only RotateTransform is compared, against the
        /// children of a label element.
        /// </summary>
        public struct ElementNames
        {
            public const string Border = "Border";
            public const string Canvas = "Canvas";
            public const string CanvasRenderTransform = "Canvas.RenderTransform";
            public const string CanvasResources = "Canvas.Resources";
            public const string Ellipse = "Ellipse";
            public const string Image = "Image";
            public const string Label = "Label";
            public const string Line = "Line";
            public const string MatrixTransform = "MatrixTransform";
            public const string Path = "Path";
            public const string Polygon = "Polygon";
            public const string Rectangle = "Rectangle";
            public const string ResourceDictionary = "ResourceDictionary";
            public const string RotateTransform = "RotateTransform";
            public const string ResourceDictionaryMergedDictionaries = "ResourceDictionary.MergedDictionaries";
            public const string TransformGroup = "TransformGroup";
            public const string TranslateTransform = "TranslateTransform";
            public const string StackPanel = "StackPanel";
            public const string StackPanelResources = "StackPanel.Resources";
        }

        #region Properties

        /// <summary>
        /// Passed to the filter visitor as its ShowAll flag. It has plain PropertyMetadata without
        /// AffectsRender, so setting it does not by itself request a new render.
        /// </summary>
        public static DependencyProperty ShowOriginalProperty =
            DependencyProperty.Register("ShowOriginal",
                typeof (bool),
                typeof (XamlRenderer),
                new PropertyMetadata(false));

        /// <summary>
        /// Root of the XAML tree to draw. Its Width and Height attributes also size the control in
        /// SetBaseProperties, and together with the customize properties it is the key for the
        /// draw-object cache. AffectsRender makes a new value re-run OnRender.
        /// </summary>
        public static DependencyProperty XamlContentProperty =
            DependencyProperty.Register("XamlContent",
                typeof (XElement),
                typeof (XamlRenderer),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// One factor for both axes, applied through LayoutTransform after every render: 1.0 keeps
        /// the natural size and 2.0 doubles width and height.
        /// </summary>
        public static DependencyProperty XamlContentScaleFactorProperty =
            DependencyProperty.Register("XamlContentScaleFactor",
                typeof (double),
                typeof (XamlRenderer),
                new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Name-matched attribute overrides, applied last when each element is read, so they win
        /// over the element's attributes and its style. The value is also part of the cache lookup
        /// in OnRender.
        /// </summary>
        public static DependencyProperty XamlContentCustomizePropertiesProperty =
            DependencyProperty.Register("XamlContentCustomizeProperties",
                typeof (IEnumerable<XamlRendererCustomizeProperty>),
                typeof (XamlRenderer),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Control-wide fallback menu. It is read only when the right button is pressed, so it
        /// carries no render flag.
        /// </summary>
        public static DependencyProperty XamlContextMenuProperty =
            DependencyProperty.Register("XamlContextMenu",
                typeof(IEnumerable<ContextMenuItem>),
                typeof(XamlRenderer),
                new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Contexts handed to the render visitor and to every StackPanel action rectangle. Cached
        /// rectangles are re-pointed at the current value before they are replayed.
        /// </summary>
        public static DependencyProperty XamlAreasContextsProperty =
            DependencyProperty.Register("XamlAreasContexts",
                typeof (IEnumerable<IActionXamlRenderer>),
                typeof (XamlRenderer),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        private DragAndDropService _service;
        private XamlRendererStyles _xamlRendererStyle;

        /// <summary>
        /// Areas are shared by reference with every DrawActionRectangle that is created or
        /// replayed, and are read by GetXamlRendererArea for hit-testing.
        /// </summary>
        private IList<XamlRendererArea> _areas = new List<XamlRendererArea>();
        protected IList<XamlRendererArea> Areas
        {
            // Lazily recreated if the field is ever null, so callers always get a list.
            get { return _areas ?? (_areas = new List<XamlRendererArea>()); }
        }

        /// <summary>
        /// Draw objects recorded during a fresh render, in drawing order. The list is cleared
        /// before the visitors run and handed to the cache afterwards, so a replay reproduces the
        /// same order.
        /// </summary>
        private IList<IDrawObject> _drawActions;
        protected IList<IDrawObject> DrawActions
        {
            get { return _drawActions ?? (_drawActions = new List<IDrawObject>()); }
        }

        public bool ShowOriginal
        {
            get { return (bool) GetValue(ShowOriginalProperty); }
            set { SetValue(ShowOriginalProperty, value); }
        }

        public IEnumerable<IActionXamlRenderer> XamlAreasContexts
        {
            get { return (IEnumerable<IActionXamlRenderer>) GetValue(XamlAreasContextsProperty); }
            set { SetValue(XamlAreasContextsProperty, value); }
        }

        public XElement XamlContent
        {
            get { return (XElement) GetValue(XamlContentProperty); }
            set { SetValue(XamlContentProperty, value); }
        }

        public IEnumerable<XamlRendererCustomizeProperty> XamlContentCustomizeProperties
        {
            get { return (IEnumerable<XamlRendererCustomizeProperty>) GetValue(XamlContentCustomizePropertiesProperty); }
            set { SetValue(XamlContentCustomizePropertiesProperty, value); }
        }

        /// <summary>
        /// Context menu items, will be shown if the mouse button is released.
        /// For a area like an island etc., the ContextMenuItems of the XamlRendererArea will be used.
        /// </summary>
        public IEnumerable<ContextMenuItem> XamlContextMenu
        {
            get { return (IEnumerable<ContextMenuItem>)GetValue(XamlContextMenuProperty); }
            set { SetValue(XamlContextMenuProperty, value); }
        }

        public double XamlContentScaleFactor
        {
            get { return (double) GetValue(XamlContentScaleFactorProperty); }
            set { SetValue(XamlContentScaleFactorProperty, value); }
        }

        #endregion

        /// <summary>
        /// Static because the cache it clears is reached through static calls, not through a
        /// control instance. Afterwards, renders take the full visitor path until entries are added
        /// again.
        /// </summary>
        public static void CleanCache()
        {
            XamlRendererCache.ClearCache();
        }

        /// <summary>
        /// Draws a Border as a rectangle. Its fill comes from Background and its outline from
        /// BorderBrush and BorderThickness. Canvas.Left and Canvas.Top already include the
        /// ancestors' offsets when they come out of ReadAttributeNamesAndValues.
        /// </summary>
        public void CreateBorder(DrawingContext drawingContext, XElement currentElement, XElement parentElement,
            IEnumerable<XamlRendererCustomizeProperty> xamlContentCustomizeProperties)
        {
            var drawingParameter = ReadAttributeNamesAndValues(currentElement, parentElement, xamlContentCustomizeProperties);

            var drawObject = new DrawRectangle
            {
                CanvasLeft = XamlRendererConverters.ConvertStringInDouble(drawingParameter.GetKeyValue(AttributeKeys.CanvasLeft)),
                CanvasTop = XamlRendererConverters.ConvertStringInDouble(drawingParameter.GetKeyValue(AttributeKeys.CanvasTop)),
                Width = XamlRendererConverters.ConvertStringInDouble(drawingParameter.GetKeyValue(AttributeKeys.Width)),
                Height = XamlRendererConverters.ConvertStringInDouble(drawingParameter.GetKeyValue(AttributeKeys.Height)),
                Background = XamlRendererConverters.ConvertStringInBrush(drawingParameter.GetKeyValue(AttributeKeys.Background)),
                LineColor = XamlRendererConverters.ConvertStringInBrush(drawingParameter.GetKeyValue(AttributeKeys.BorderBrush)),
                LineThickness = XamlRendererConverters.ConvertStringInDouble(drawingParameter.GetKeyValue(AttributeKeys.BorderThickness))
            };
            // The object is drawn into the current pass at once and also recorded, so a cached
            // replay can draw it again without reading the XAML.
            drawObject.Draw(drawingContext);
            DrawActions.Add(drawObject);
        }

        /// <summary>
        /// Draws a Canvas as the same rectangle as CreateBorder, except that its outline comes from
        /// Stroke and StrokeThickness.
        /// </summary>
        public void CreateCanvas(DrawingContext drawingContext, XElement currentElement, XElement parentElement,
            IEnumerable<XamlRendererCustomizeProperty> xamlContentCustomizeProperties)
        {
            var drawingParameter = ReadAttributeNamesAndValues(currentElement, parentElement, xamlContentCustomizeProperties);

            var drawObject = new DrawRectangle
            {
                CanvasLeft = XamlRendererConverters.ConvertStringInDouble(drawingParameter.GetKeyValue(AttributeKeys.CanvasLeft)),
                CanvasTop = XamlRendererConverters.ConvertStringInDouble(drawingParameter.GetKeyValue(AttributeKeys.CanvasTop)),
                Width = XamlRendererConverters.ConvertStringInDouble(drawingParameter.GetKeyValue(AttributeKeys.Width)),
                Height = XamlRendererConverters.ConvertStringInDouble(drawingParameter.GetKeyValue(AttributeKeys.Height)),
                Background = XamlRendererConverters.ConvertStringInBrush(drawingParameter.GetKeyValue(AttributeKeys.Background)),
                LineColor = XamlRendererConverters.ConvertStringInBrush(drawingParameter.GetKeyValue(AttributeKeys.Stroke)),
                LineThickness = XamlRendererConverters.ConvertStringInDouble(drawingParameter.GetKeyValue(AttributeKeys.StrokeThickness))
            };

            drawObject.Draw(drawingContext);
            DrawActions.Add(drawObject);
        }

        /// <summary>
        /// A fixed gray 30×100 rectangle at the origin stands in for the content in the designer,
        /// so no XAML is read and the cache is not touched there.
        /// </summary>
        private void CreateDesignModeRectangle(DrawingContext drawingContext)
        {
            drawingContext.DrawRectangle(
                Brushes.Gray,
                new Pen(Brushes.Gray, 1),
                new Rect(
                    new Point(0, 0),
                    new Point(30, 100)));
        }

        /// <summary>
        /// Builds an ellipse from the element's bounding box: Canvas.Left/Top give its top-left
        /// corner and Width/Height give its size.
        /// </summary>
        public void CreateEllipse(DrawingContext drawingContext, XElement currentElement, XElement parentElement, IEnumerable<XamlRendererCustomizeProperty> xamlContentCustomizeProperties)
        {
            // DrawingParameter containes the attributes of the XML element.
            var drawingParameter = ReadAttributeNamesAndValues(currentElement, parentElement, xamlContentCustomizeProperties);
            // Halving Width and Height gives the radii. For example, Canvas.Left=10, Canvas.Top=4,
            // Width=20 and Height=8 give radii 10 and 4 and a center of (20, 8).
            var w = (XamlRendererConverters.ConvertStringInDouble(drawingParameter.GetKeyValue(AttributeKeys.Width)) / 2);
            var h = (XamlRendererConverters.ConvertStringInDouble(drawingParameter.GetKeyValue(AttributeKeys.Height)) / 2);
            var centerP = new Point(XamlRendererConverters.ConvertStringInDouble(drawingParameter.GetKeyValue(AttributeKeys.CanvasLeft)) + w,
                XamlRendererConverters.ConvertStringInDouble(drawingParameter.GetKeyValue(AttributeKeys.CanvasTop)) + h);


            var drawObject = new DrawEllipse
            {
                Background = XamlRendererConverters.ConvertStringInBrush(drawingParameter.GetKeyValue(AttributeKeys.Fill)),
                LineColor = XamlRendererConverters.ConvertStringInBrush(drawingParameter.GetKeyValue(AttributeKeys.Stroke)),
                LineThickness = XamlRendererConverters.ConvertStringInDouble(drawingParameter.GetKeyValue(AttributeKeys.StrokeThickness)),
                CenterPoint = centerP,
                RadiusWidth = w,
                RadiusHeight = h
            };
            drawObject.Draw(drawingContext);
            DrawActions.Add(drawObject);
        }

        /// <summary>
        /// Builds the label text with the element's font settings and also returns the text's
        /// outline geometry, whose bounds CreateLabel uses to shift the text.
        /// </summary>
        private FormattedText CreateFormattetText(Dictionary<string, string> drawingParameter, string content, double endX, double endY, out Geometry textGeometry)
        {
            // FontFamily
            var fontFamily = drawingParameter.GetKeyValue(AttributeKeys.FontFamily);
            // A missing or empty FontFamily falls back to a fixed family name. A missing
            // Foreground falls back to Black through BrushConverter. FontSize goes through the
            // same string-to-double conversion as the sizes.
            if (string.IsNullOrEmpty(fontFamily))
            {
                fontFamily = "XOUMEG S57";
            }
            // FormattedText
            var formattedText = new FormattedText(
                content ?? string.Empty,
                CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight,
                new Typeface(fontFamily),
                XamlRendererConverters.ConvertStringInDouble(drawingParameter.GetKeyValue(AttributeKeys.FontSize)),
                new BrushConverter().ConvertFrom(drawingParameter.GetKeyValue(AttributeKeys.Foreground) ?? "Black") as Brush);
            // A weight such as Bold is applied to the whole text only when the attribute, or the
            // style that filled it, is non-empty.
            if (!string.IsNullOrEmpty(drawingParameter.GetKeyValue(AttributeKeys.FontWeight)))
            {
                var fontWeight = new FontWeightConverter().ConvertFromString(drawingParameter.GetKeyValue(AttributeKeys.FontWeight));
                if (fontWeight != null)
                {
                    formattedText.SetFontWeight((FontWeight) fontWeight);
                }
            }
            formattedText.SetFontStyle(FontStyles.Normal);

            // The geometry is built at (0, 0), so its Bounds give the offset of the drawn glyphs
            // from the text origin.
            textGeometry = formattedText.BuildGeometry(new Point(0, 0));
            return formattedText;
        }

        /// <summary>
        /// Creates an image
        /// </summary>
        public void CreateImage(DrawingContext drawingContext, XElement currentElement, XElement parentElement, IEnumerable<XamlRendererCustomizeProperty> xamlContentCustomizeProperties)
        {
            // Resolves Source to a file in an ArticleGraphics folder under the directory of the
            // executing assembly. When Source is missing or empty, or that file does not exist, a
            // transparent rectangle with the element's bounds is drawn and recorded instead, so
            // the cached list still holds an entry for the element.
            String exeDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            // DrawingParameter contains the attributes of the XML element.
            var drawingParameter = ReadAttributeNamesAndValues(currentElement, parentElement, xamlContentCustomizeProperties);

            if (string.IsNullOrEmpty(drawingParameter.GetKeyValue(AttributeKeys.Source)))
            {
                var emptyRectangle = new DrawRectangle
                {
                    CanvasLeft = XamlRendererConverters.ConvertStringInDouble(drawingParameter.GetKeyValue(AttributeKeys.CanvasLeft)),
                    CanvasTop = XamlRendererConverters.ConvertStringInDouble(drawingParameter.GetKeyValue(AttributeKeys.CanvasTop)),
                    Width = XamlRendererConverters.ConvertStringInDouble(drawingParameter.GetKeyValue(AttributeKeys.Width)),
                    Height = XamlRendererConverters.ConvertStringInDouble(drawingParameter.GetKeyValue(AttributeKeys.Height)),
                    Background = Brushes.Transparent,
                    LineColor = Brushes.Transparent,
                    LineThickness = 0
                };
                emptyRectangle.Draw(drawingContext);
                DrawActions.Add(emptyRectangle);

                return;
            }

            // The path joins the assembly directory, the ArticleGraphics folder and the Source
            // value. The Uri's LocalPath is what File.Exists checks, and the Uri itself is what
            // DrawImage receives.
            var imageUri = new Uri(exeDir + ".\\" + "ArticleGraphics" + "\\" + drawingParameter.GetKeyValue(AttributeKeys.Source), UriKind.Absolute);
            if (!File.Exists(imageUri.LocalPath))
            {
                var emptyRectangle = new DrawRectangle
                {
                    CanvasLeft = XamlRendererConverters.ConvertStringInDouble(drawingParameter.GetKeyValue(AttributeKeys.CanvasLeft)),
                    CanvasTop = XamlRendererConverters.ConvertStringInDouble(drawingParameter.GetKeyValue(AttributeKeys.CanvasTop)),
                    Width = XamlRendererConverters.ConvertStringInDouble(drawingParameter.GetKeyValue(AttributeKeys.Width)),
                    Height = XamlRendererConverters.ConvertStringInDouble(drawingParameter.GetKeyValue(AttributeKeys.Height)),
                    Background = Brushes.Transparent,
                    LineColor = Brushes.Transparent,
                    LineThickness = 0
                };
                emptyRectangle.Draw(drawingContext);
                DrawActions.Add(emptyRectangle);

                return;
            }

            // Stretch is read from the attribute through ConvertStringInStretch. Images get no
            // outline.
            var drawObject = new DrawImage
            {
                CanvasLeft = XamlRendererConverters.ConvertStringInDouble(drawingParameter.GetKeyValue(AttributeKeys.CanvasLeft)),
                CanvasTop = XamlRendererConverters.ConvertStringInDouble(drawingParameter.GetKeyValue(AttributeKeys.CanvasTop)),
                Width = XamlRendererConverters.ConvertStringInDouble(drawingParameter.GetKeyValue(AttributeKeys.Width)),
                Height = XamlRendererConverters.ConvertStringInDouble(drawingParameter.GetKeyValue(AttributeKeys.Height)),
                ImageUri = imageUri,
                Stretch =  XamlRendererConverters.ConvertStringInStretch(drawingParameter.GetKeyValue(AttributeKeys.Stretch))
            };
            drawObject.Draw(drawingContext);
            
            DrawActions.Add(drawObject);
        }

        /// <summary>
        /// Draws the Content text at the label's position. The text is shifted by its glyph bounds
        /// and can be rotated by a RotateTransform child element.
        /// </summary>
        public void CreateLabel(DrawingContext drawingContext, XElement currentElement, XElement parentElement, IEnumerable<XamlRendererCustomizeProperty> xamlContentCustomizeProperties)
        {
            // DrawingParameter contains the attributes of the XML element.
            var drawingParameter = ReadAttributeNamesAndValues(currentElement, parentElement, xamlContentCustomizeProperties);
            var content = drawingParameter.GetKeyValue(AttributeKeys.Content);
            
            Geometry textGeometry;
            var formattedText = CreateFormattetText(drawingParameter, content, XamlRendererConverters.ConvertStringInDouble(drawingParameter.GetKeyValue(AttributeKeys.Width)), XamlRendererConverters.ConvertStringInDouble(drawingParameter.GetKeyValue(AttributeKeys.Height)), out textGeometry);

            
            RotateTransform rot = null;
            // Only the first RotateTransform child counts. If that child has no Angle, the query
            // yields null and no rotation is applied, even when a later RotateTransform child has
            // an Angle.
            var xAttribute = (from xElement in currentElement.Elements() where xElement.Name.LocalName == ElementNames.RotateTransform select xElement.Attribute(XName.Get(AttributeKeys.Angle))).FirstOrDefault();
            if (xAttribute != null)
            {
                // The rotation center is the label's Canvas.Left/Top, already offset by its
                // ancestors, which is the text's position before the glyph shift.
                rot = new RotateTransform(XamlRendererConverters.ConvertStringInDouble(xAttribute.Value))
                {
                    CenterX = XamlRendererConverters.ConvertStringInDouble(drawingParameter.GetKeyValue(AttributeKeys.CanvasLeft)),
                    CenterY = XamlRendererConverters.ConvertStringInDouble(drawingParameter.GetKeyValue(AttributeKeys.CanvasTop))
                };      
            }

            // Each ternary takes the absolute value of a bounds edge. For example, bounds with
            // Left=-1.5 and Top=3 move the text 1.5 right and 3 down from Canvas.Left/Top.
            var drawObject = new DrawText
            {
                CanvasLeft = XamlRendererConverters.ConvertStringInDouble(drawingParameter.GetKeyValue(AttributeKeys.CanvasLeft))+ (textGeometry.Bounds.Left<0? textGeometry.Bounds.Left*-1:textGeometry.Bounds.Left),
                CanvasTop = XamlRendererConverters.ConvertStringInDouble(drawingParameter.GetKeyValue(AttributeKeys.CanvasTop))+ (textGeometry.Bounds.Top<0? textGeometry.Bounds.Top*-1:textGeometry.Bounds.Top),
                FormattedText = formattedText,
                RotateTransform = rot
            };

            drawObject.Draw(drawingContext);
            DrawActions.Add(drawObject);
        }

        /// <summary>
        /// X1/X2 are already offset by the ancestors' Canvas.Left, and Y1/Y2 by their Canvas.Top,
        /// in CustomizeWitAttributes. For example, X1="5" under a parent with Canvas.Left="10" ends
        /// at 15.
        /// </summary>
        public void CreateLine(DrawingContext drawingContext, XElement currentElement, XElement parentElement, IEnumerable<XamlRendererCustomizeProperty> xamlContentCustomizeProperties)
        {
            // DrawingParameter containes the attributes of the XML element.
            var drawingParameter = ReadAttributeNamesAndValues(currentElement, parentElement, xamlContentCustomizeProperties);
            var drawObject = new DrawLine
            {
                LineColor = XamlRendererConverters.ConvertStringInBrush(drawingParameter.GetKeyValue(AttributeKeys.Stroke)),
                LineThickness = XamlRendererConverters.ConvertStringInDouble(drawingParameter.GetKeyValue(AttributeKeys.StrokeThickness)),
                X1 = XamlRendererConverters.ConvertStringInDouble(drawingParameter.GetKeyValue(AttributeKeys.X1)),
                X2 = XamlRendererConverters.ConvertStringInDouble(drawingParameter.GetKeyValue(AttributeKeys.X2)),
                Y1 = XamlRendererConverters.ConvertStringInDouble(drawingParameter.GetKeyValue(AttributeKeys.Y1)),
                Y2 = XamlRendererConverters.ConvertStringInDouble(drawingParameter.GetKeyValue(AttributeKeys.Y2))
            };
            drawObject.Draw(drawingContext);
            DrawActions.Add(drawObject);
        }

        /// <summary>
        /// Creates a Path
        /// Path.Data can contain Points or Trangles or Circels. 
        /// Exp:
        /// &lt;Path Data="M 0,15 L 15,15 L 0,15 C1f-4-8.71018612980355,15-8.71018612980355,15S 0,1.28981370139122, 0,15 M 15,15 A8,8 0 0 0 15,31 A8,8 0 0 0 15,15" Fill="Transparent" Stroke="Black" StrokeEndLineCap="Round" x:Name="HighLight" StrokeThickness="2" Canvas.Left="4" Canvas.Top="0"&gt;
        /// </summary>
        /// <param name="drawingContext"></param>
        /// <param name="currentElement"></param>
        /// <param name="parentElement"></param>
        /// <param name="xamlContentCustomizeProperties"></param>
        public void CreatePath(DrawingContext drawingContext, XElement currentElement, XElement parentElement, IEnumerable<XamlRendererCustomizeProperty> xamlContentCustomizeProperties)
        {
            // DrawingParameter containes the attributes of the XML element.
            var drawingParameter = ReadAttributeNamesAndValues(currentElement, parentElement, xamlContentCustomizeProperties);
            // The geometry is parsed from Data and keeps its own coordinates. It is moved into
            // place by a TranslateTransform instead of its points being shifted.
            var streamGeometry = XamlRendererConverters.ConvertStringToGeometry(drawingParameter.GetKeyValue(AttributeKeys.Data));
            var parentCanvasLeft = GetParentCanvasLeft(parentElement);
            // A Canvas.Left read from the attributes already holds the ancestors' offsets; a path
            // without one is placed at the ancestors' offsets.
            var canvasLeft = drawingParameter.GetKeyValue(AttributeKeys.CanvasLeft) == null ? parentCanvasLeft : XamlRendererConverters.ConvertStringInDouble(drawingParameter.GetKeyValue(AttributeKeys.CanvasLeft));
            // The resolved left is written back in invariant format, with "." as the decimal
            // separator, so the value read for the transform is the same number. For example, a
            // path with no Canvas.Left under ancestors whose lefts sum to 12 gets X=12, while
            // Canvas.Left="4" under the same ancestors was already stored as 16.
            drawingParameter.SetKeyValue(AttributeKeys.CanvasLeft, canvasLeft.ToString(CultureInfo.InvariantCulture));
            var parentCanvasTop = GetParentCanvasTop(parentElement);
            var canvasTop = drawingParameter.GetKeyValue(AttributeKeys.CanvasTop) == null ? parentCanvasTop : XamlRendererConverters.ConvertStringInDouble(drawingParameter.GetKeyValue(AttributeKeys.CanvasTop));
            drawingParameter.SetKeyValue(AttributeKeys.CanvasTop, canvasTop.ToString(CultureInfo.InvariantCulture));
            // The translation uses the resolved Canvas.Left/Top. The Data coordinates themselves
            // are never rewritten.
            var translateTransform = new TranslateTransform
            {
                X = XamlRendererConverters.ConvertStringInDouble(drawingParameter.GetKeyValue(AttributeKeys.CanvasLeft)),
                Y = XamlRendererConverters.ConvertStringInDouble(drawingParameter.GetKeyValue(AttributeKeys.CanvasTop))
            };
            var geoPen = new Pen(XamlRendererConverters.ConvertStringInBrush(drawingParameter.GetKeyValue(AttributeKeys.Stroke)),
               XamlRendererConverters.ConvertStringInDouble(drawingParameter.GetKeyValue(AttributeKeys.StrokeThickness)));
            // DoubleCollection.Parse reads a list such as "2 1" as dash and gap lengths. WPF
            // measures these in multiples of the pen thickness.
            if (!string.IsNullOrEmpty(drawingParameter.GetKeyValue(AttributeKeys.StrokeDashArray)))
            {
                geoPen.DashStyle = new DashStyle
                {
                    Dashes = DoubleCollection.Parse(drawingParameter.GetKeyValue(AttributeKeys.StrokeDashArray))
                };
            }
            // A single StrokeEndLineCap value sets both the start cap and the end cap.
            if (!string.IsNullOrEmpty(drawingParameter.GetKeyValue(AttributeKeys.StrokeEndLineCap)))
            {
                geoPen.EndLineCap = XamlRendererConverters.ConvertEndLineCap(drawingParameter.GetKeyValue(AttributeKeys.StrokeEndLineCap));
                geoPen.StartLineCap = XamlRendererConverters.ConvertEndLineCap(drawingParameter.GetKeyValue(AttributeKeys.StrokeEndLineCap));
            }

            // Fill becomes the geometry's background, while outline color and thickness travel in
            // the pen.
            var drawObject = new DrawGeometry
            {
                Background = XamlRendererConverters.ConvertStringInBrush(drawingParameter.GetKeyValue(AttributeKeys.Fill)),
                GeometryPen = geoPen,
                Geometry = streamGeometry,
                TranslateTransform = translateTransform
            };
            drawObject.Draw(drawingContext);
            DrawActions.Add(drawObject);
        }

        /// <summary>
        /// Draws Points as one closed, filled figure. A null or empty point list returns early, so
        /// nothing is drawn or recorded for the element.
        /// </summary>
        public void CreatePolygon(DrawingContext drawingContext, XElement currentElement, XElement parentElement,
            IEnumerable<XamlRendererCustomizeProperty> xamlContentCustomizeProperties)
        {
            // DrawingParameter containes the attributes of the XML element.
            var drawingParameter = ReadAttributeNamesAndValues(currentElement, parentElement, xamlContentCustomizeProperties);
            var pointCollection = XamlRendererConverters.ConvertStringToPointCollection(drawingParameter.GetKeyValue(AttributeKeys.Points));

            if (pointCollection == null || pointCollection.Count <= 0)
            {
                return;
            }

            var streamGeometry = new StreamGeometry();
            using (var context = streamGeometry.Open())
            {
                // Each point is shifted by the summed Canvas.Left/Top of the ancestors only. For
                // example, a parent at Canvas.Left=10 and Canvas.Top=5 turns (2,3) into (12,8).
                // Point is a struct, so newPoint is a copy and the parsed collection is left
                // unchanged.
                var newPointCollection = new PointCollection();
                var parentCanvasLeft = 0d;
                parentCanvasLeft = GetParentCanvasLeft(parentElement);
                var parentCanvasTop = 0d;
                parentCanvasTop = GetParentCanvasTop(parentElement);   
                foreach (var point in pointCollection)
                {
                    var newPoint = point;
                    newPoint.X = parentCanvasLeft + point.X; 
                    newPoint.Y = parentCanvasTop + point.Y;
                    newPointCollection.Add(newPoint);
                }
                // The figure starts at the first shifted point and is marked filled and closed.
                // PolyLineTo then runs through every point, including that first one again, and
                // closing the figure returns to the start.
                context.BeginFigure(newPointCollection[0], true, true);
                context.PolyLineTo(newPointCollection, true, true);
            }
            // Unlike CreatePath, the outline is given as LineColor and LineThickness instead of a
            // prepared pen, and no translation is set because the points are already shifted.
            var drawObject = new DrawGeometry
            {
                LineColor = XamlRendererConverters.ConvertStringInBrush(drawingParameter.GetKeyValue(AttributeKeys.Stroke)),
                LineThickness = XamlRendererConverters.ConvertStringInDouble(drawingParameter.GetKeyValue(AttributeKeys.StrokeThickness)),
                Background = XamlRendererConverters.ConvertStringInBrush(drawingParameter.GetKeyValue(AttributeKeys.Fill)),
                Geometry = streamGeometry
            };
            drawObject.Draw(drawingContext);
            DrawActions.Add(drawObject);
        }

        /// <summary>
        /// Draws a rectangle whose background comes from Fill. No line color or thickness is set
        /// here, so Stroke attributes on a Rectangle do not reach the draw object.
        /// </summary>
        public void CreateRectangle(DrawingContext drawingContext, XElement currentElement, XElement parentElement, IEnumerable<XamlRendererCustomizeProperty> xamlContentCustomizeProperties)
        {
            // DrawingParameter containes the attributes of the XML element.
            var drawingParameter = ReadAttributeNamesAndValues(currentElement, parentElement, xamlContentCustomizeProperties);
            var drawObject = new DrawRectangle
            {
                CanvasLeft = XamlRendererConverters.ConvertStringInDouble(drawingParameter.GetKeyValue(AttributeKeys.CanvasLeft)),
                CanvasTop = XamlRendererConverters.ConvertStringInDouble(drawingParameter.GetKeyValue(AttributeKeys.CanvasTop)),
                Width = XamlRendererConverters.ConvertStringInDouble(drawingParameter.GetKeyValue(AttributeKeys.Width)),
                Height = XamlRendererConverters.ConvertStringInDouble(drawingParameter.GetKeyValue(AttributeKeys.Height)),
                Background = XamlRendererConverters.ConvertStringInBrush(drawingParameter.GetKeyValue(AttributeKeys.Fill))
            };
             drawObject.Draw(drawingContext);
             DrawActions.Add(drawObject);
        }

        /// <summary>
        /// Creates an action area for a StackPanel.
        /// </summary>
        /// <param name="drawingContext"></param>
        /// <param name="currentElement"></param>
        /// <param name="parentElement"></param>
        /// <param name="xamlContentCustomizeProperties"></param>
        /// <param name="xamlAreasContexts"></param>
        public void CreateStackPanel(DrawingContext drawingContext, XElement currentElement, XElement parentElement, IEnumerable<XamlRendererCustomizeProperty> xamlContentCustomizeProperties,
            IEnumerable<IActionXamlRenderer> xamlAreasContexts)
        {
            // DrawingParameter contains the attributes of the XML element.
            var drawingParameter = ReadAttributeNamesAndValues(currentElement, parentElement, xamlContentCustomizeProperties);
            // The StackPanel is drawn as one action rectangle. The rectangle receives the element,
            // the shared Areas list that right-click hit-testing reads, and the area contexts.
            // OnRender re-points the last two when it replays the rectangle from the cache.
            var drawObject = new DrawActionRectangle
            {
                CanvasLeft = XamlRendererConverters.ConvertStringInDouble(drawingParameter.GetKeyValue(AttributeKeys.CanvasLeft)),
                CanvasTop = XamlRendererConverters.ConvertStringInDouble(drawingParameter.GetKeyValue(AttributeKeys.CanvasTop)),
                Width = XamlRendererConverters.ConvertStringInDouble(drawingParameter.GetKeyValue(AttributeKeys.Width)),
                Height = XamlRendererConverters.ConvertStringInDouble(drawingParameter.GetKeyValue(AttributeKeys.Height)),
                Background = XamlRendererConverters.ConvertStringInBrush(drawingParameter.GetKeyValue(AttributeKeys.Background)),
                XamlContent = currentElement,
                XamlRenderAreas = Areas,
                XamlAreasContexts = xamlAreasContexts
            };              
            drawObject.Draw(drawingContext);
            DrawActions.Add(drawObject);
        }

        /// <summary>
        /// Copies every recognised attribute into resultDictionary. Positions and line endpoints
        /// are stored with the ancestors' offsets already added. A Style attribute does not go into
        /// the dictionary; it is returned as a separate style dictionary for
        /// CustomizeWithStyleResource. Any unrecognised attribute throws, so one stray attribute
        /// stops the whole render.
        /// </summary>
        private void CustomizeWitAttributes(XElement element, XElement parentElement, Dictionary<string, string> resultDictionary, out Dictionary<string, string> styleDictionary)
        {
            // Starts empty, so an element without a Style attribute hands an empty style
            // dictionary to the next step.
            styleDictionary = new Dictionary<string, string>();
            foreach (var attribute in element.Attributes())
            {
                var attributeKey = attribute.Name.LocalName;
                switch (attributeKey)
                {
                    case AttributeKeys.Angle:
                        resultDictionary.SetKeyValue(AttributeKeys.Angle, attribute.Value);
                        break;
                    case AttributeKeys.Background:
                        resultDictionary.SetKeyValue(AttributeKeys.Background, attribute.Value);
                        break;
                    case AttributeKeys.BorderBrush:
                        resultDictionary.SetKeyValue(AttributeKeys.BorderBrush, attribute.Value);
                        break;
                    case AttributeKeys.BorderThickness:
                        resultDictionary.SetKeyValue(AttributeKeys.BorderThickness, attribute.Value);
                        break;
                    case AttributeKeys.CanvasLeft:
                        // For example, Canvas.Left="4" with a parent at Canvas.Left="10" and a
                        // grandparent at "5" is stored as "19", written in invariant format.
                        var parentCanvasLeft = GetParentCanvasLeft(parentElement);
                        var newWidth = XamlRendererConverters.ConvertStringInDouble(attribute.Value) + parentCanvasLeft;
                        resultDictionary.SetKeyValue(AttributeKeys.CanvasLeft, newWidth.ToString(CultureInfo.InvariantCulture));
                        break;
                    case AttributeKeys.CanvasTop:
                        var parentCanvasTop = GetParentCanvasTop(parentElement);
                        var newHeigth = XamlRendererConverters.ConvertStringInDouble(attribute.Value) + parentCanvasTop;
                        resultDictionary.SetKeyValue(AttributeKeys.CanvasTop, newHeigth.ToString(CultureInfo.InvariantCulture));
                        break;
                    case AttributeKeys.Content:
                        resultDictionary.SetKeyValue(AttributeKeys.Content, attribute.Value);
                        break;
                    case AttributeKeys.Data:
                        resultDictionary.SetKeyValue(AttributeKeys.Data, attribute.Value);
                        break;
                    case AttributeKeys.Fill:
                        resultDictionary.SetKeyValue(AttributeKeys.Fill, attribute.Value);
                        break;
                    // Height and Canvas.Height both land under Height, so if both appear, the
                    // later attribute in document order wins. Width and Canvas.Width behave the
                    // same way.
                    case AttributeKeys.Height:
                    case AttributeKeys.CanvasHeight:
                        resultDictionary.SetKeyValue(AttributeKeys.Height, attribute.Value);
                        break;
                    case AttributeKeys.Name:
                        resultDictionary.SetKeyValue(AttributeKeys.Name, attribute.Value);
                        break;
                    case AttributeKeys.Points:
                        resultDictionary.SetKeyValue(AttributeKeys.Points, attribute.Value);
                        break;
                    case AttributeKeys.RenderTransformOrigin:
                        resultDictionary.SetKeyValue(AttributeKeys.RenderTransformOrigin, attribute.Value);
                        break;
                    case AttributeKeys.Source:
                        resultDictionary.SetKeyValue(AttributeKeys.Source, attribute.Value);
                        break;
                    case AttributeKeys.Stretch:
                        resultDictionary.SetKeyValue(AttributeKeys.Stretch, attribute.Value);
                        break;
                    case AttributeKeys.Stroke:
                        resultDictionary.SetKeyValue(AttributeKeys.Stroke, attribute.Value);
                        break;
                    case AttributeKeys.StrokeEndLineCap:
                        resultDictionary.SetKeyValue(AttributeKeys.StrokeEndLineCap, attribute.Value);
                        break;
                    case AttributeKeys.StrokeLineJoin:
                        resultDictionary.SetKeyValue(AttributeKeys.StrokeLineJoin, attribute.Value);
                        break;
                    case AttributeKeys.StrokeDashArray:
                        resultDictionary.SetKeyValue(AttributeKeys.StrokeDashArray, attribute.Value);
                        break;
                    case AttributeKeys.StrokeThickness:
                        resultDictionary.SetKeyValue(AttributeKeys.StrokeThickness, attribute.Value);
                        break;
                    case AttributeKeys.Style:
                        // The style name is taken from the markup-extension text. A name with no
                        // entry in the style store throws with that name in the message.
                        var resourceName = GetResourceName(attribute.Value);
                        styleDictionary = XamlRendererStyles.GetInstance().GetStyleByStyleName(resourceName);
                        if (styleDictionary == null)
                        {
                            throw new Exception(string.Format("There is no entry '{0}' in the style file.", resourceName));
                        }
                        break;
                    case AttributeKeys.Width:
                    case AttributeKeys.CanvasWidth:
                        resultDictionary.SetKeyValue(AttributeKeys.Width, attribute.Value);
                        break;
                    case AttributeKeys.X1:
                        // X endpoints are offset by the ancestors' Canvas.Left and Y endpoints by
                        // their Canvas.Top, using the same sums as for positions.
                        var parentX1 = GetParentCanvasLeft(parentElement);
                        var newX1 = XamlRendererConverters.ConvertStringInDouble(attribute.Value) + parentX1;
                        resultDictionary.SetKeyValue(AttributeKeys.X1, newX1.ToString(CultureInfo.InvariantCulture));
                        break;
                    case AttributeKeys.X2:
                        var parentX2 = GetParentCanvasLeft(parentElement);
                        var newX2 = XamlRendererConverters.ConvertStringInDouble(attribute.Value) + parentX2;
                        resultDictionary.SetKeyValue(AttributeKeys.X2, newX2.ToString(CultureInfo.InvariantCulture));
                        break;
                    case AttributeKeys.Y1:
                        var parentY1 = GetParentCanvasTop(parentElement);
                        var newY1 = XamlRendererConverters.ConvertStringInDouble(attribute.Value) + parentY1;
                        resultDictionary.SetKeyValue(AttributeKeys.Y1, newY1.ToString(CultureInfo.InvariantCulture));
                        break;
                    case AttributeKeys.Y2:
                        var parentY2 = GetParentCanvasTop(parentElement);
                        var newY2 = XamlRendererConverters.ConvertStringInDouble(attribute.Value) + parentY2;
                        resultDictionary.SetKeyValue(AttributeKeys.Y2, newY2.ToString(CultureInfo.InvariantCulture));
                        break;
                    case AttributeKeys.FontFamily:
                        resultDictionary.SetKeyValue(AttributeKeys.FontFamily, attribute.Value);
                        break;
                    case AttributeKeys.FontWeight:
                        resultDictionary.SetKeyValue(AttributeKeys.FontWeight, attribute.Value);
                        break;
                    case AttributeKeys.FontSize:
                        resultDictionary.SetKeyValue(AttributeKeys.FontSize, attribute.Value);
                        break;
                    case AttributeKeys.FontStyle:
                        resultDictionary.SetKeyValue(AttributeKeys.FontStyle, attribute.Value);
                        break;
                    case AttributeKeys.VerticalAlignment:
                        resultDictionary.SetKeyValue(AttributeKeys.VerticalAlignment, attribute.Value);
                        break;
                    case AttributeKeys.VerticalContentAlignment:
                        resultDictionary.SetKeyValue(AttributeKeys.VerticalContentAlignment, attribute.Value);
                        break;
                    case AttributeKeys.HorizontalAlignment:
                        resultDictionary.SetKeyValue(AttributeKeys.HorizontalAlignment, attribute.Value);
                        break;
                    case AttributeKeys.HorizontalContentAlignment:
                        resultDictionary.SetKeyValue(AttributeKeys.HorizontalContentAlignment, attribute.Value);
                        break;
                    case AttributeKeys.Foreground:
                        resultDictionary.SetKeyValue(AttributeKeys.Foreground, attribute.Value);
                        break;
                    case AttributeKeys.Padding:
                        resultDictionary.SetKeyValue(AttributeKeys.Padding, attribute.Value);
                        break;

                    // ignore entries
                    case AttributeKeys.Tag:
                    // Tag, a default xmlns declaration and the xmlns:x declaration, whose local
                    // name is x, are accepted and discarded.
                    case AttributeKeys.Xmlns:
                    case AttributeKeys.X:
                        break;
                    default:
                        // Everything else throws and names the attribute.
                        throw new Exception("no valid attribute key (\"" + attribute.Name.LocalName + "\")");
                }
            }
        }

        /// <summary>
        /// Style values only fill gaps left by the element's own attributes. A key the element
        /// already set keeps its value.
        /// </summary>
        private void CustomizeWithStyleResource(Dictionary<string, string> customizeElementDictionary, Dictionary<string, string> styleDictionary)
        {
            foreach (var keyValuePair in styleDictionary)
            {
                var key = keyValuePair.Key;
                switch (key)
                {
                    case AttributeKeys.Width:
                        // For Width, Height and StrokeThickness, a gap means a value that converts
                        // to zero, so an explicit Width="0" is also replaced. For example, no
                        // Width with a style Width of 40 gives 40, while Width="25" keeps 25.
                        if (Math.Abs(XamlRendererConverters.ConvertStringInDouble(customizeElementDictionary.GetKeyValue(AttributeKeys.Width)) - 0) < double.Epsilon)
                        {
                            customizeElementDictionary.SetKeyValue(AttributeKeys.Width, keyValuePair.Value);
                        }
                        break;
                    case AttributeKeys.Height:
                        if (Math.Abs(XamlRendererConverters.ConvertStringInDouble(customizeElementDictionary.GetKeyValue(AttributeKeys.Height)) - 0) < double.Epsilon)
                        {
                            customizeElementDictionary.SetKeyValue(AttributeKeys.Height, keyValuePair.Value);
                        }
                        break;
                    // For the text-valued keys, a gap means the key is absent. An attribute set to
                    // an empty string counts as set and is not replaced.
                    case AttributeKeys.Background:
                        var background = customizeElementDictionary.GetKeyValue(AttributeKeys.Background);
                        if (background == null)
                        {
                            customizeElementDictionary.SetKeyValue(AttributeKeys.Background, keyValuePair.Value);
                        }
                        break;
                    case AttributeKeys.Fill:
                        var fill = customizeElementDictionary.GetKeyValue(AttributeKeys.Fill);
                        if (fill == null)
                        {
                            customizeElementDictionary.SetKeyValue(AttributeKeys.Fill, keyValuePair.Value);
                        }
                        break;
                    case AttributeKeys.Stroke:
                        var stroke = customizeElementDictionary.GetKeyValue(AttributeKeys.Stroke);
                        if (stroke == null)
                        {
                            customizeElementDictionary.SetKeyValue(AttributeKeys.Stroke, keyValuePair.Value);
                        }
                        break;
                    case AttributeKeys.StrokeThickness:
                        if (Math.Abs(XamlRendererConverters.ConvertStringInDouble(customizeElementDictionary.GetKeyValue(AttributeKeys.StrokeThickness)) - 0) < double.Epsilon)
                        {
                            customizeElementDictionary.SetKeyValue(AttributeKeys.StrokeThickness, keyValuePair.Value);
                        }
                        break;
                    case AttributeKeys.FontFamily:
                        var fontFamily = customizeElementDictionary.GetKeyValue(AttributeKeys.FontFamily);
                        if (fontFamily == null)
                        {
                            customizeElementDictionary.SetKeyValue(AttributeKeys.FontFamily, keyValuePair.Value);
                        }
                        break;
                    case AttributeKeys.FontWeight:
                        var fontWeight = customizeElementDictionary.GetKeyValue(AttributeKeys.FontWeight);
                        if (fontWeight == null)
                        {
                            customizeElementDictionary.SetKeyValue(AttributeKeys.FontWeight, keyValuePair.Value);
                        }
                        break;
                    case AttributeKeys.FontSize:
                        var fontSize = customizeElementDictionary.GetKeyValue(AttributeKeys.FontSize);
                        if (fontSize == null)
                        {
                            customizeElementDictionary.SetKeyValue(AttributeKeys.FontSize, keyValuePair.Value);
                        }
                        break;
                    case AttributeKeys.FontStyle:
                        var fontStyle = customizeElementDictionary.GetKeyValue(AttributeKeys.FontStyle);
                        if (fontStyle == null)
                        {
                            customizeElementDictionary.SetKeyValue(AttributeKeys.FontStyle, keyValuePair.Value);
                        }
                        break;
                    case AttributeKeys.VerticalAlignment:
                        var verticalAlignment = customizeElementDictionary.GetKeyValue(AttributeKeys.VerticalAlignment);
                        if (verticalAlignment == null)
                        {
                            customizeElementDictionary.SetKeyValue(AttributeKeys.VerticalAlignment, keyValuePair.Value);
                        }
                        break;
                    case AttributeKeys.HorizontalAlignment:
                        var horizontalAlignment = customizeElementDictionary.GetKeyValue(AttributeKeys.HorizontalAlignment);
                        if (horizontalAlignment == null)
                        {
                            customizeElementDictionary.SetKeyValue(AttributeKeys.HorizontalAlignment, keyValuePair.Value);
                        }
                        break;
                    case AttributeKeys.Foreground:
                        var foreground = customizeElementDictionary.GetKeyValue(AttributeKeys.Foreground);
                        if (foreground == null)
                        {
                            customizeElementDictionary.SetKeyValue(AttributeKeys.Foreground, keyValuePair.Value);
                        }
                        break;
                    case AttributeKeys.Padding:
                        var padding = customizeElementDictionary.GetKeyValue(AttributeKeys.Padding);
                        if (padding == null)
                        {
                            customizeElementDictionary.SetKeyValue(AttributeKeys.Padding, keyValuePair.Value);
                        }
                        break;
                    case AttributeKeys.Data:
                        var data = customizeElementDictionary.GetKeyValue(AttributeKeys.Data);
                        if (data == null)
                        {
                            customizeElementDictionary.SetKeyValue(AttributeKeys.Data, keyValuePair.Value);
                        }
                        break;
                    case AttributeKeys.StrokeDashArray:
                        var strokeDashArray = customizeElementDictionary.GetKeyValue(AttributeKeys.StrokeDashArray);
                        if (strokeDashArray == null)
                        {
                            customizeElementDictionary.SetKeyValue(AttributeKeys.StrokeDashArray, keyValuePair.Value);
                        }
                        break;
                    // Error now defined keys are permitted at the moment with style usage.
                    case AttributeKeys.Tag:
                        // A Tag in a style throws because it has to be given on each element.
                        throw new Exception("attribute key (\"" + keyValuePair.Key + "\") must be defined for each element due to visibility.");
                    default:
                        // Any other style key, such as Canvas.Left, Points or Name, throws. A
                        // style can therefore hold only the keys listed in this switch.
                        throw new Exception("no valid attribute key (\"" + keyValuePair.Key + "\")");
                }
            }
        }

        /// <summary>
        /// Applied last, so a match overrides both attributes and style values. Each entry whose
        /// PropertyName equals the element's Name value sets its Attribute key to PropertyValue.
        /// For example, Name="Lamp" and the entry {PropertyName "Lamp", Attribute "Fill",
        /// PropertyValue "Red"} give Fill="Red". When several entries match the same key, the later
        /// one wins. Override values get no ancestor offset.
        /// </summary>
        private void CustomizeWithXamlContentCustomizeProperties(XElement element, Dictionary<string, string> customizeElementDictionary,
            IEnumerable<XamlRendererCustomizeProperty> xamlContentCustomizeProperties)
        {
            var xAttribute = element.Attribute(XName.Get("Name"));
            // An element without a Name attribute cannot be customised.
            if (xAttribute == null)
            {
                return;
            }
            if (xamlContentCustomizeProperties == null)
            {
                return;
            }
            foreach (var customizeProperty in xamlContentCustomizeProperties)
            {
                if (customizeProperty.PropertyName == xAttribute.Value)
                {
                    // Entries with a null Attribute are skipped, because they name no key to set.
                    if (customizeProperty.Attribute != null)
                    {
                        customizeElementDictionary.SetKeyValue(customizeProperty.Attribute, customizeProperty.PropertyValue);
                    }
                }
            }
        }

        /* The canvas-resource always containes LocalResources, so it will not be displaied.
         * Need to check only on path-elements.
         * If any element of the resource-file should be displaied with the canvas,
         * another feature can be added to the system to register additional resources.
         */
        public void FilterCanvasResource(XElement currentElement)
        {
            // Follows the first child at each level down to a leaf. Only that chain is examined,
            // and other branches of the resource element are ignored.
            var deepestElement = currentElement;
            while (deepestElement != null && deepestElement.HasElements) 
            {
                deepestElement= deepestElement.Elements().FirstOrDefault();
            }
            if (deepestElement != null && deepestElement.Parent != null)
            {
                // Every sibling of that leaf that has a Source attribute is registered. For
                // example, a MergedDictionaries element holding ResourceDictionary Source="a.xaml"
                // and Source="b.xaml" registers both files.
                foreach (var element in deepestElement.Parent.Elements())
	            {
		            var attributeSource = element.Attribute(XName.Get("Source"));
                    if (attributeSource != null)
                    {
                        XamlRendererStyles.GetInstance().AddElementToResourceDictionary(attributeSource.Value);
                    }
	            }
            }
        }

        /// <summary>
        ///     Get the canvas Left position from all ALL PARENTS (Added to resource-file from an word + ue-canvas.
        /// </summary>
        private double GetParentCanvasLeft(XElement parentElement)
        {
            // Sums Canvas.Left over the given element and all its XML ancestors. An element
            // without the attribute adds 0, the default for double in FirstOrDefault. For example,
            // a parent at 10 under a grandparent at 5 gives 15. The recursion goes as deep as the
            // tree.
            if (parentElement == null)
            {
                return 0;
            }
            var left = (from xAttribute in parentElement.Attributes() where xAttribute.Name.LocalName == AttributeKeys.CanvasLeft select XamlRendererConverters.ConvertStringInDouble(xAttribute.Value)).FirstOrDefault();
            if (parentElement.Parent != null)
            {
                left += GetParentCanvasLeft(parentElement.Parent);
            }
            return left;
        }

        /// <summary>
        ///     Get the canvas Top position from all ALL PARENTS (Added to resource-file from an word + ue-canvas.
        /// </summary>
        private double GetParentCanvasTop(XElement parentElement)
        {
            if (parentElement == null)
            {
                return 0;
            }
            // Same sum as GetParentCanvasLeft, but over Canvas.Top.
            var top = (from xAttribute in parentElement.Attributes() where xAttribute.Name.LocalName == AttributeKeys.CanvasTop select XamlRendererConverters.ConvertStringInDouble(xAttribute.Value)).FirstOrDefault();
            if (parentElement.Parent != null)
            {
                top += GetParentCanvasTop(parentElement.Parent);
            }
            return top;
        }

        /// <summary>
        /// Read the first resource from resource string.
        /// e.g. Style="{StaticResource TestStyle1}"
        /// </summary>
        private string GetResourceName(string resourceString)
        {   
            // For example, "{StaticResource TestStyle1}" splits into "{StaticResource" and
            // "TestStyle1}", and the text before "}" gives "TestStyle1".
            if (resourceString.Contains("StaticResource") || resourceString.Contains("DynamicResource"))
            {
                string[] splittedStringForStyleKey = resourceString.SplitOnSeperator(" ");
                // A value that splits into any other number of parts yields an empty string.
                if (splittedStringForStyleKey.Length == 2)
                {
                    // If the second part contains no "}", IndexOf returns -1 and Substring throws
                    // ArgumentOutOfRangeException.
                    return splittedStringForStyleKey[1].Substring(0, splittedStringForStyleKey[1].IndexOf("}", StringComparison.Ordinal));
                }
            }
            // A value that is not a resource reference also yields an empty string.
            return string.Empty;
        }

        /// <param name="point">Current position in the xamlRenderer.</param>
        private XamlRendererArea GetXamlRendererArea(Point point)
        {
            // Only areas with an action attached can be hit. If none has one, no area is hit and
            // the right-click falls through to the control-wide XamlContextMenu.
            if (Areas.All(item => item.ActionXamlRenderer == null))
            {
                return null;
            }
            // The edges are inclusive. When areas overlap, the first one in list order wins.
            return Areas.FirstOrDefault(xamlRendererArea => xamlRendererArea.ActionXamlRenderer != null &&
                point.X >= xamlRendererArea.StartX && point.Y >= xamlRendererArea.StartY &&
                point.X <= xamlRendererArea.StartX + xamlRendererArea.Width &&
                point.Y <= xamlRendererArea.StartY + xamlRendererArea.Height);
        }

        /// <summary>
        /// Chooses the menu for the coming right-click. A hit area's own items come first, then the
        /// control-wide XamlContextMenu. The menu is assigned while the press is previewed, ahead
        /// of the release that opens it.
        /// </summary>
        protected override void OnPreviewMouseRightButtonDown(MouseButtonEventArgs e)
        {
            // FindResource throws when the key is missing, so this null check only covers a
            // resource of another type.
            var menuItemConverter = Application.Current.FindResource("MenuItemConvert") as MenuItemConverter;
            if (menuItemConverter == null)
            {
                return;
            }
            var position = e.GetPosition(this);
            var area = GetXamlRendererArea(position);
           // A hit area with null ContextMenuItems falls through to the control-wide menu. A hit
           // area whose converted list is empty leaves ContextMenu as it was and does not fall
           // back.
           if (area != null && area.ActionXamlRenderer.ContextMenuItems != null)
            {
                var acItem = menuItemConverter.Convert(area.ActionXamlRenderer.ContextMenuItems, null, null, null) as List<object>;
                if (acItem != null && acItem.Any())
                {
                    // A zero-size placement rectangle at the click point opens the menu where the
                    // user clicked.
                    ContextMenu = new System.Windows.Controls.ContextMenu
                    {
                        ItemsSource = acItem,
                        PlacementRectangle = new Rect(position.X, position.Y, 0, 0)
                    };
                }
            }
           else if (XamlContextMenu != null && XamlContextMenu.Any())
           {
                var acItem = menuItemConverter.Convert(XamlContextMenu, null, null, null) as List<object>;
                if (acItem != null && acItem.Any())
                {
                    ContextMenu = new System.Windows.Controls.ContextMenu
                    {
                        ItemsSource = acItem,
                        PlacementRectangle = new Rect(position.X, position.Y, 0, 0)
                    };
                }
           }
            // When the converter is found, base handling always runs. If neither branch assigned a
            // menu, the previous ContextMenu stays in place.
            base.OnPreviewMouseRightButtonDown(e);
        }

        /// <summary>
        /// Renders either from the cache or by visiting the XAML. Both paths size the control from
        /// the root attributes first and apply the scale transform afterwards.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            // Design mode is checked through a fresh DependencyObject, and the designer gets only
            // the placeholder rectangle.
            if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
            {
                CreateDesignModeRectangle(drawingContext);
                return;
            }
            
            base.OnRender(drawingContext);

            // Content is required, otherwise just exit
            if (XamlContent == null)
            {
                // With no content, nothing beyond the base render is drawn and the control keeps
                // its current size.
                return;
            }

            // Init service if needed
            if (_service == null)
            {
                _service = new DragAndDropService();
            }
            if (_xamlRendererStyle == null)
            {
                _xamlRendererStyle = XamlRendererStyles.GetInstance();
            }

            // Set sizes and clip region
            SetBaseProperties();
            
            // Draw cached version
            var drawElements = XamlRendererCache.GetFromCache(XamlContent, XamlContentCustomizeProperties);
            // On a cache hit, the stored draw objects are replayed in their recorded order.
            if (drawElements != null)
            {
                foreach (var drawElement in drawElements)
                {
                    // The cache is looked up by content and customize properties, not by control,
                    // so action rectangles are re-pointed at this control's contexts and Areas
                    // before they draw.
                    if (drawElement is DrawActionRectangle)
                    {
                        ((DrawActionRectangle) drawElement).XamlAreasContexts = XamlAreasContexts;
                        ((DrawActionRectangle) drawElement).XamlRenderAreas = Areas;
                        drawElement.Draw(drawingContext);
                    }
                    else
                    {
                        drawElement.Draw(drawingContext);
                    }
                }
                // The scale is also applied on the cache path, so a changed XamlContentScaleFactor
                // takes effect even when nothing is rebuilt.
                SetScaleTransformation();
                return;
            }
            
            // Draw new version
            DrawActions.Clear();
            
            // Creating the "dummy" XElement is a quite ugly solution. 
            // Maybe visitor can be changes to return an element and only visit children if their attribute should be visited.
            var currentElement = new XElement("dummy");

            // The filter visitor works on the original content and, with ShowAll taken from
            // ShowOriginal, produces the element tree that is actually drawn.
            var filterVisitor = new XamlVisitorFilter(this, XamlContentCustomizeProperties) {ShowAll = ShowOriginal};
            filterVisitor.VisitSimple(XamlContent, currentElement);

            // Changed by filtering the element? => set new element
            currentElement = filterVisitor.TransformedElement;

            var parentElement = new XElement("dummy");
            // The render visitor receives this control, the drawing context, the customize
            // properties and the area contexts for the pass.
            new XamlVisitorRender(this, drawingContext, XamlContentCustomizeProperties, XamlAreasContexts).VisitForRender(currentElement, parentElement);
            
            SetScaleTransformation();
            // Stored after drawing, so the cache receives the draw objects this pass recorded,
            // keyed by the same content and properties used for the lookup.
            XamlRendererCache.AddToCache(DrawActions, XamlContent, XamlContentCustomizeProperties);
        }

        /// <summary>
        /// Read all attribute key-vaule pairs
        /// </summary>
        private Dictionary<string, string> ReadAttributeNamesAndValues(XElement currentElement, XElement parentElement, IEnumerable<XamlRendererCustomizeProperty> xamlContentCustomizeProperties)
        {
            // Two dictionaries because in this way style with not required keys can set. 
            // e.g. x:Key="TestStyle1" Stroke="Black" StrokeThickness="5"; These keys are not required for Rectangle.

            // Custmize with attributes given in the XML
            var outputDictionary = new Dictionary<string, string>();
            Dictionary<string, string> styleDictionary;
            // The order matters: attributes first, then style values only where gaps remain, then
            // name-matched overrides that win over both.
            CustomizeWitAttributes(currentElement, parentElement, outputDictionary, out styleDictionary);
            
            // Customize with Style resource
            CustomizeWithStyleResource(outputDictionary, styleDictionary);

            // Customize with the customize properties
            CustomizeWithXamlContentCustomizeProperties(currentElement, outputDictionary, xamlContentCustomizeProperties);

            return outputDictionary;
        }

        /// <summary>
        /// Sizes the control from the root element's Width and Height attributes on every render. A
        /// missing attribute leaves that dimension unchanged.
        /// </summary>
        public void SetBaseProperties()
        {
            var canvasWidth = XamlContent.Attribute(XName.Get(AttributeKeys.Width));
            if (canvasWidth != null)
            {
                Width = XamlRendererConverters.ConvertStringInDouble(canvasWidth.Value);
            }
            var canvasHeight = XamlContent.Attribute(XName.Get(AttributeKeys.Height));
            if (canvasHeight != null)
            {
                Height = XamlRendererConverters.ConvertStringInDouble(canvasHeight.Value);
            }
        }

        private void SetScaleTransformation()
        {
            var scaleTransformation = new ScaleTransform(XamlContentScaleFactor, XamlContentScaleFactor);
            // A new ScaleTransform is assigned only when its matrix differs from the current one.
            // Because LayoutTransform takes part in layout, reassigning an equal transform on
            // every render would invalidate layout each time. For example, a factor of 1.5 gives a
            // matrix with M11=M22=1.5.
            if (LayoutTransform == null || LayoutTransform.Value != scaleTransformation.Value)
            {
                LayoutTransform = scaleTransformation;
            }
        }

        /// <summary>
        /// Points the control at a default style keyed by its own type.
        /// </summary>
        static XamlRenderer()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(XamlRenderer),
                new FrameworkPropertyMetadata(typeof(XamlRenderer)));
        }
    }

}
