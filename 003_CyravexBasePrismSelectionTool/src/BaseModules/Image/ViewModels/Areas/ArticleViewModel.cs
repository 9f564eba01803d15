namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ViewModels.Areas
{
  using Cyravex.Base.Locale;
  using Cyravex.Base.Prism.SelectionTool.ImageGenerator;
  using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.Helper;
  using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
  using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.Views;
  using Cyravex.Base.Services.Resources;
  using Cyravex.Business.Model;
  using Cyravex.Business.SelectionTool.Helper;
  using Cyravex.Business.SelectionTool.Model;
  using Cyravex.Business.SelectionTool.Model.Network;
  using Cyravex.Business.SelectionTool.Services;
  using Cyravex.Collections.Generic;
  using Cyravex.Graph;
  using Cyravex.ServiceLocation;
  using Cyravex.Windows;
  using Cyravex.Windows.Controls.Xaml;
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Linq;
  using System.Xml.Linq;

  /// <summary>
  /// Graphic presenter for an article.
  /// </summary>
  public class ArticleViewModel : GraphicBaseViewModel
  {
    #region Private Fields

    /// <summary>
    /// The corresponding slot.
    /// </summary>
    private readonly Slot _slot;

    /// <summary>
    /// The customize properties dictionary.
    /// </summary>
    private ObservableCollection<XamlRendererCustomizeProperty> _customizeProperties;

    /// <summary>
    /// The parent area.
    /// </summary>
    private GraphicBaseViewModel _parentArea;

    /// <summary>
    /// The scale factor.
    /// </summary>
    private double _scaleFactor;

    /// <summary>
    /// Orientation of the slot, which is a parent of an article.
    /// </summary>
    private SlotOrientations _slotOrientation;

    /// <summary>
    /// The XAML content.
    /// </summary>
    private XElement _xamlContent;

    #endregion Private Fields

    #region Public Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ArticleViewModel" /> class.
    /// </summary>
    /// <param name="slot">The corresponding slot.</param>
    /// <param name="graphicMetaInfos">The properties, which are necessary for a graphic presenter.</param>
    /// <param name="parentArea">The parent area.</param>
    public ArticleViewModel(Slot slot, GraphicMetaInfos graphicMetaInfos, GraphicBaseViewModel parentArea)
      : base(graphicMetaInfos)
    {
      this._slot = slot;
      this._parentArea = parentArea;

      // This check must come after the fields are set and before DefineSlotImagePresenter, which
      // reads SolutionGraph. The article constructors do not make this check.
      if (null == this.SolutionGraph)
      {
        throw new GraphicPresenterException("Solution graph is not set. Check the declaration of 'GraphicMetaInfos'.");
      }

      // ScaleFactor is set before the presenter is defined because the potential-distribution path
      // overwrites it with a computed value.
      this.ScaleFactor = 1;

      this.DefineSlotImagePresenter(this._slot);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ArticleViewModel"/> class.
    /// </summary>
    /// <param name="article">The article.</param>
    /// <param name="graphicMetaInfos">The properties, which are necessary for a graphic presenter.</param>
    /// <param name="parentArea">The parent area.</param>
    public ArticleViewModel(Article article, GraphicMetaInfos graphicMetaInfos, GraphicBaseViewModel parentArea)
      : base(graphicMetaInfos)
    {
      this.Article = article;
      this._parentArea = parentArea;

      this.ScaleFactor = 1;

      this.DefineArticleImagePresenter(this.Article);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ArticleViewModel" /> class.
    /// </summary>
    /// <param name="article">The article.</param>
    /// <param name="graphicMetaInfos">The properties, which are necessary for a graphic presenter.</param>
    /// <param name="parentArea">The parent area.</param>
    /// <param name="imageType">Type of the image.</param>
    public ArticleViewModel(Article article, GraphicMetaInfos graphicMetaInfos, GraphicBaseViewModel parentArea, ImageTypes imageType)
      : base(graphicMetaInfos)
    {
      this.Article = article;
      this._parentArea = parentArea;
      this.ImageType = imageType;

      this.ScaleFactor = 1;

      this.DefineArticleImagePresenter(this.Article);
    }

    #endregion Public Constructors

    #region Public Properties

    /// <summary>
    /// Gets the position of the article area.
    /// </summary>
    public override Tuple<double, double> AreaPosition
    {
      get
      {
        var parent = this._parentArea as ArticleViewModel;

        if (parent == null)
        {
          return base.AreaPosition;
        }

        if (parent.SlotOrientation == this.SlotOrientation)
        {
          return base.AreaPosition;
        }

        // The parent is an article drawn in a different slot orientation, so the position is given
        // in the parent's axes: X and Y swap. For example, (10, 40) becomes (40, 10).
        return new Tuple<double, double>(base.AreaPosition.Item2, base.AreaPosition.Item1);
      }
    }

    /// <summary>
    /// Gets the size of the article area.
    /// </summary>
    public override Tuple<double, double> AreaSize
    {
      get
      {
        var parent = this._parentArea as ArticleViewModel;

        if (parent == null)
        {
          return base.AreaSize;
        }

        if (parent.SlotOrientation == this.SlotOrientation)
        {
          return base.AreaSize;
        }

        // Same swap as AreaPosition. A 20 x 80 area inside a parent with a different orientation
        // reports 80 x 20, so the sizes match the rotated drawing.
        return new Tuple<double, double>(base.AreaSize.Item2, base.AreaSize.Item1);
      }
    }

    /// <summary>
    /// Gets the article.
    /// </summary>
    public Article Article { get; private set; }

    /// <summary>
    /// Gets the customize properties.
    /// </summary>
    public ObservableCollection<XamlRendererCustomizeProperty> CustomizeProperties =>
      this._customizeProperties ?? (this._customizeProperties = new ObservableCollection<XamlRendererCustomizeProperty>());

    /// <summary>
    /// Gets the orientation that the template of the parent area gives the area of this article's slot, or null when
    /// it gives none.
    /// </summary>
    public AreaOrientations? GraphicOrientation
    {
      get
      {
        if (this._slot == null || this._parentArea == null || string.IsNullOrEmpty(this._parentArea.GraphicTemplateId))
        {
          return null;
        }

        // The slot's area is found by its SlotId, as when the parent places its sub areas.
        var areaProperties = this.GraphicService.GetGraphicAreaProperties(this._parentArea.GraphicTemplateId).ToList();
        var slotArea = areaProperties.FirstOrDefault(item => item.PropertyEnum == AreaPropertyKeys.SlotId && Convert.ToInt32(item.Value) == this._slot.SlotTypeId);
        var orientation = slotArea == null ? null : areaProperties.FirstOrDefault(item => item.AreaName == slotArea.AreaName && item.PropertyEnum == AreaPropertyKeys.Orientation);

        return orientation == null ? (AreaOrientations?)null : (AreaOrientations)Enum.Parse(typeof(AreaOrientations), orientation.Value);
      }
    }

    /// <summary>
    /// Gets the image identifier.
    /// </summary>
    //---------------------------------------------------
    //--ImageId--
    //- Segment
    //-- empty slot
    //--- has module - no module
    //---- GraphicProfileId + Slot_Empty_ + mlfb+SlotOrientation
    //--- has module - with modules
    //---- GraphicProfileId + Slot_ + mlfb's+SlotOrientation
    //- no slot (main rack or slot with empty graph) with mlfb
    //-- GraphicProfileId + Article_ + mlfb+SlotOrientation
    public override string ImageId
    {
      get
      {
        var customGraphicProfile = this.GetBaseImageId();

        //slot is set?
        if (null != this._slot)
        {
          if (SlotHelper.HasModule(this.GraphicMetaInfo.SolutionGraph, this._slot))
          {
            // With no module the key uses the parent article. Otherwise each article in the slot
            // adds its Mlfb and its slot position in the rack, joined by "_". For example, X at
            // position 1 and Y at position 2 give "Slot_X_1_Y_2" followed by the orientation. If
            // an article has no incoming slot, its part ends in "X_" with no position.
            return null == this.SolutionGraph.GetModule(_slot) ?
              customGraphicProfile + "Slot_Empty_" + SlotHelper.GetParentArticle(this.SolutionGraph, this._slot).Mlfb + this.SlotOrientation :
              customGraphicProfile + "Slot_" + this.GraphicMetaInfo.SolutionGraph.GetArticles(this._slot).Select(article => article.Mlfb + "_" + this.GraphicMetaInfo.SolutionGraph.GetIncomingEdges(article).OfType<Slot>().FirstOrDefault()?.SlotPositionInRack).Aggregate((mlfb, mlfb2) => mlfb + "_" + mlfb2) + this.SlotOrientation;
          }

          // The slot has no module for this graph, so the key falls back to the rack Mlfb.
          return customGraphicProfile + "Slot_Empty_" + this.SolutionGraph.GetRack(this._slot).Mlfb + this.SlotOrientation;
        }

        return customGraphicProfile + "Article_" + this.Article.Mlfb + this.SlotOrientation;
      }
    }

    /// <summary>
    /// Gets or sets the scale factor of the article.
    /// </summary>
    public double ScaleFactor
    {
      get => this._scaleFactor;
      set
      {
        // Equals (unlike ==) treats NaN as equal to NaN, so assigning the same value, NaN
        // included, raises no change notification.
        if (this._scaleFactor.Equals(value))
        {
          return;
        }

        this._scaleFactor = value;

        this.RaisePropertyChanged(() => this.ScaleFactor);
      }
    }

    /// <summary>
    /// Gets the corresponding slot.
    /// </summary>
    public Slot Slot => this._slot;

    /// <summary>
    /// Gets the name of the slot.
    /// </summary>
    public string SlotName => this.Slot?.Name;

    /// <summary>
    /// Gets or sets the orientation of the slot, which is a parent of an article.
    /// </summary>
    public SlotOrientations SlotOrientation
    {
      get => this._slotOrientation;
      set
      {
        this._slotOrientation = value;

        this.RaisePropertyChanged(() => this.SlotOrientation);
      }
    }

    /// <summary>
    /// Gets or sets the XAML content.
    /// </summary>
    public XElement XamlContent
    {
      get => this._xamlContent;
      set
      {
        this._xamlContent = value;

        this.RaisePropertyChanged(() => this.XamlContent);
      }
    }

    #endregion Public Properties

    /// <summary>
    /// Adds the network interfaces.
    /// </summary>
    /// <param name="networkInterfaces">The network interface.</param>
    public void AddNetworkInterfaces(IEnumerable<NetworkInterface> networkInterfaces)
    {
      var networkComponents = networkInterfaces.Select(networkInterface => new NetworkInterfaceViewModel(networkInterface, this.GraphicMetaInfo));

      // The collection is replaced, not appended to, so an earlier set of network components is
      // discarded.
      this.NetworkComponents = new ObservableCollection<NetworkInterfaceViewModel>(networkComponents);
    }

    /// <summary>
    /// Adds the ports.
    /// </summary>
    /// <param name="ports">The ports.</param>
    public void AddPorts(IEnumerable<Port> ports)
    {
      // Ports replace any network interfaces set earlier, since both use NetworkComponents.
      this.NetworkComponents = new ObservableCollection<PortViewModel>(ports.Select(port => new PortViewModel(port, this.GraphicMetaInfo)));
    }

    /// <summary>
    /// Converts a tuple into an <see cref="XamlRendererCustomizeProperty"/> instance.
    /// </summary>
    /// <param name="customizedProperties"> The customized properties.</param>
    private IEnumerable<XamlRendererCustomizeProperty> ConvertTupleToXamlRendererCustomizeProperty(IEnumerable<Tuple<string, string, string>> customizedProperties)
    {
      var properties = new List<XamlRendererCustomizeProperty>();

      // A null input yields an empty list, so callers can call ToList and AddRange on the result
      // without a null check.
      if (null == customizedProperties)
      {
        return properties;
      }

      properties.AddRange(customizedProperties.Select(customizedProperty => new XamlRendererCustomizeProperty(customizedProperty.Item1, customizedProperty.Item2, customizedProperty.Item3)));

      return properties;
    }

    /// <summary>
    /// Defines the action fields.
    /// </summary>
    /// <returns>Created action field area presenter.</returns>
    private IEnumerable<IGraphicPresenterArea> DefineActionFields()
    {
      var actionFieldAreaPresenters = new List<IGraphicPresenterArea>();
      // Area properties are grouped by area name. Each group whose area type is ActionField
      // becomes one action-field presenter.
      var actionFieldGraphicAreaProperties = this.GraphicService.GetGraphicAreaProperties(this.GraphicTemplateId).GroupBy(item => item.AreaName).Where(area => this.GraphicService.GetGraphicAreaType(area.Key) == AreaTypes.ActionField);
      foreach (var actionFieldGraphicAreaProperty in actionFieldGraphicAreaProperties)
      {
        var actionFieldAreaPresenter = new ActionFieldAreaViewModel(actionFieldGraphicAreaProperty, this.GraphicMetaInfo);
        GraphicVisualizationHelper.SetStandardImageProperties(actionFieldGraphicAreaProperty, this, actionFieldAreaPresenter);
        actionFieldAreaPresenters.Add(actionFieldAreaPresenter);
      }

      return actionFieldAreaPresenters;
    }

    /// <summary>
    /// Defines the article image presenter.
    /// </summary>
    /// <param name="article">The article.</param>
    private void DefineArticleImagePresenter(Article article)
    {
      #region Argument check

      // A null article or an empty Mlfb gets the article fallback image, and Article is left
      // unchanged.
      if (string.IsNullOrEmpty(article?.Mlfb))
      {
        this.DefineEmptyImagePresenter(FallbackImageTypes.Article);
        return;
      }

      #endregion Argument check

      this.Article = article;
      var device = this.SolutionGraph.GetDevice(article);

      // The device's own graphic is used only when it has a positive width and height. Otherwise
      // the normal image lookup below handles this article too.
      if ("OtherDeviceArticle" == article.Mlfb)
      {
        var otherDeviceGraphic = OtherDeviceHelper.GetGraphic(device);
        if (null != otherDeviceGraphic && otherDeviceGraphic.Width > 0 && otherDeviceGraphic.Height > 0)
        {
          this.GraphicSource = otherDeviceGraphic;
          this.GraphicWidth = otherDeviceGraphic.Width;
          this.GraphicHeight = otherDeviceGraphic.Height;
          return;
        }
      }
      // The image type is checked in order: Default, then Potential. Every other type tries the
      // Marked image, then the Default image, and also builds sub-areas and action fields.
      if (this.ImageType == ImageTypes.Default)
      {
        this.DefineNormalImagePresenter(article.Mlfb, FallbackImageTypes.Article, ImageTypes.Default);
        return;
      }
      // This uses this.Slot, or the article's incoming slot when this.Slot is null (article constructors).
      if (this.ImageType == ImageTypes.Potential)
      {
        var potentialSlot = this.Slot ?? this.SolutionGraph.GetIncomingEdges(article).OfType<Slot>().FirstOrDefault();
        this.DefinePotentialImagePresenter(potentialSlot, device, FallbackImageTypes.Article, this.ImageType);
        return;
      }
      this.DefineNormalImagePresenter(article.Mlfb, FallbackImageTypes.Unknown, ImageTypes.Marked, ImageTypes.Default);
      var idComposite = this.GetAllMlfbAsComposite(article);
      if (null == idComposite)
      {
        return;
      }

      // Sub ids that CalculateRemovableSubIds returns are left out of the sub-areas. The remaining
      // ones keep their composite order.
      var removableSubIds = this.CalculateRemovableSubIds(idComposite);
      // Sub-presenters are built without an image type, so they take the Default branch and never
      // nest further sub-areas themselves.
      var subAreaPresenters = idComposite.SubIds.Except(removableSubIds).Select(subIds => new ArticleViewModel(subIds.Article, this.GraphicMetaInfo, this)).ToList();
      this.CalculateGraphicAreas(idComposite, subAreaPresenters);

      this.SubImageAreas = new ObservableCollection<IGraphicPresenterArea>(subAreaPresenters);

      // Action fields are defined after the sub-areas have been sized from the composite.
      this.ActionFields = this.DefineActionFields();
    }

    /// <summary>
    /// Define empty slot presenter.
    /// </summary>
    private void DefineEmptySlotImage()
    {
      var rack = SlotHelper.GetParentArticle(this.SolutionGraph, this._slot);
      if (null == rack)
      {
        this.DefineEmptyImagePresenter(FallbackImageTypes.Article);
        return;
      }

      this.DefineNormalImagePresenter(rack.Mlfb, FallbackImageTypes.Article, ImageTypes.Empty);
    }

    /// <summary>
    /// Defines the potential image presenter.
    /// </summary>
    /// <param name="slot">The slot.</param>
    /// <param name="device">The device.</param>
    /// <param name="fallbackImageType">Type of the fallback image.</param>
    /// <param name="preferredImageTypes">The preferred image types.</param>
    public void DefinePotentialImagePresenter(Slot slot, Device device, FallbackImageTypes fallbackImageType, params ImageTypes[] preferredImageTypes)
    {
      var localeComponent = ServiceLocator.Current.GetInstance<ILocaleAppComponent>();

      var productService = ServiceLocator.Current.GetInstance<IArticleImageService>();
      var distributionProperties = productService.GetPotentialDistributionOnSlot(slot, device, this.SolutionGraph, this.ProductService);
      var customizeProperties = this.ConvertTupleToXamlRendererCustomizeProperty(distributionProperties).ToList();

      //Set Labels for Titlebar
      var module = this.SolutionGraph.GetModule(slot);
      // The "Overprint" property names the type first. When it is empty, the localized article
      // text for the current culture is used.
      var typeName = this.ProductService.GetArticlePropertyValue(module.Mlfb, "Overprint").AsString();
      if (string.IsNullOrEmpty(typeName))
      {
        typeName = this.ProductService.GetArticleText(module.Mlfb, localeComponent.CurrentCulture, null);
      }
      customizeProperties.Add(new XamlRendererCustomizeProperty("Content", "Label_TypeName", typeName));
      // The Mlfb is shown as the subtype label in the title bar.
      customizeProperties.Add(new XamlRendererCustomizeProperty("Content", "Label_SubTypeName", module.Mlfb));

      // XamlContent becomes null if the potential-distribution XAML cannot be loaded, because
      // GetXamlImageContent logs the error and returns null.
      this.XamlContent = this.GetXamlImageContent(customizeProperties, this.SolutionGraph.GetParent<Rack>(slot));
      // Properties are appended to the existing collection, not replacing it.
      this.CustomizeProperties.AddRange(customizeProperties);
      // The scale is derived from the whole CustomizeProperties collection, including entries
      // added before this call.
      this.ScaleFactor = ImageGeneratorHelper.GetPotentialDistributionXamlScaleFactor(this.CustomizeProperties);
    }

    /// <summary>
    /// Defines the slot image presenter.
    /// </summary>
    /// <param name="slot">The slot.</param>
    private void DefineSlotImagePresenter(Slot slot)
    {
      if (null == slot)
      {
        return;
      }

      var slotArticle = this.SolutionGraph.GetMasterArticle(slot);
      if (null == slotArticle)
      {
        // A slot with no master article shows the rack's empty-slot image, is resized as an empty
        // slot, and can still offer action fields.
        this.DefineEmptySlotImage();

        GraphicVisualizationHelper.CustomizeEmptySlotSize(this);

        //Slot may have action fields
        this.ActionFields = this.DefineActionFields();
        return;
      }

      this.DefineArticleImagePresenter(slotArticle);

      // Sub-slot graphics replace any SubImageAreas that DefineArticleImagePresenter set just
      // before.
      var subSlots = ArticleHelper.GetSubSlots(this.SolutionGraph, slotArticle).ToList();
      if (!subSlots.Any())
      {
        return;
      }

      this.DefineSubslotsGraphics(subSlots);
    }

    /// <summary>
    /// Define the slot images of the sub slots.
    /// </summary>
    /// <param name="subSlots">The sub slots.</param>
    private void DefineSubslotsGraphics(IEnumerable<Slot> subSlots)
    {
      // Only a list passes this check. Any other sequence leaves SubImageAreas untouched.
      var subSlotsCollection = subSlots as IList<Slot>;

      if (null == subSlotsCollection)
      {
        return;
      }

      this.SubImageAreas = new ObservableCollection<IGraphicPresenterArea>(GraphicVisualizationHelper.GetSubSlots(subSlotsCollection, this));
    }

    /// <summary>
    /// Disposes elements dependent on the graphic to suppress memory leaks.
    /// </summary>
    public override void Dispose()
    {
      base.Dispose();

      // References to the article and parent are dropped so the graph objects are not kept alive
      // by this presenter.
      this.Article = null;
      this._parentArea = null;
    }

    /// <summary>
    /// Exports the image of this instance [synchronously].
    /// </summary>
    /// <param name="imageEncoder">The image encoder.</param>
    /// <param name="outputFormat">The output format.</param>
    /// <param name="resolution">The resolution.</param>
    /// <returns>A image according to the <paramref name="imageEncoder"/> and <paramref name="outputFormat"/> arguments otherwise null.</returns>
    public override object ExportImage(ImageEncoders imageEncoder = ImageEncoders.Png, ImageExportFormats outputFormat = ImageExportFormats.PngImage, double resolution = 96)
    {
      try
      {
        var exportOptions = new GraphicExportOptions
        {
          Encoder = imageEncoder,
          Format = outputFormat,
          Resolution = resolution,
          RenderMode = RenderModes.Lazy
        };

        // Lazy render mode is used for export. Any failure is logged and reported as a null
        // result.
        return GraphicExportHelper.GetExportImage<ArticleGraphicView>(this, exportOptions);
      }
      catch (Exception e)
      {
        this.Logger.Error(new GraphicPresenterException("Graphic export failed. For more information see at inner exception.", e), this);
        return null;
      }
    }

    /// <summary>
    /// Exports the image of this instance [asynchronously].
    /// </summary>
    /// <param name="exportCompletedCallBack">The callback, which is executed when export was completed. An evaluable result if the bounded method is referred to <see cref="M:System.Windows.Media.Visual.RenderToBitmap" />.</param>
    /// <param name="imageEncoder">The image encoder.</param>
    /// <param name="outputFormat">The output format.</param>
    /// <param name="resolution">The resolution.</param>
    public override void ExportImageAsync(Action<object> exportCompletedCallBack, ImageEncoders imageEncoder = ImageEncoders.Png, ImageExportFormats outputFormat = ImageExportFormats.PngImage, double resolution = 96)
    {
      try
      {
        var exportOptions = new GraphicExportOptions
        {
          Encoder = imageEncoder,
          Format = outputFormat,
          Resolution = resolution,
          RenderMode = RenderModes.Lazy
        };

        // Exceptions thrown while starting the export are logged here, and the callback is not
        // invoked from this method.
        GraphicExportHelper.GetExportImageAsync<ArticleGraphicView>(this, exportCompletedCallBack, exportOptions);
      }
      catch (Exception e)
      {
        this.Logger.Error(new GraphicPresenterException("Graphic export failed. For more information see at inner exception.", e), this);
      }
    }

    /// <summary>
    /// Calculates the all mlfb as composite.
    /// </summary>
    /// <param name="article">The article.</param>
    /// <returns>Composite of all relevant mlfbs.</returns>
    private IdentifierComposite GetAllMlfbAsComposite(Article article)
    {
      var composite = new IdentifierComposite(article);

      // An article that is not in the graph yields a composite with no sub ids.
      if (!this.SolutionGraph.ExistsIdentifiable(article))
      {
        return composite;
      }

      var subArticles = this.SolutionGraph.GetDirectArticles(article).ToList();
      // Extra sub-articles from the helper are added after the direct ones, so they come later in
      // SubIds.
      subArticles.AddRange(GraphicVisualizationHelper.GetAdditionalSubArticles(this.SolutionGraph, article, this.ProductService));

      if (!subArticles.Any())
      {
        return composite;
      }

      // The call recurses through the graph, so each sub-article carries its own nested composite.
      composite.SubIds = subArticles.Select(this.GetAllMlfbAsComposite).ToList();

      return composite;
    }

    /// <summary>
    /// Gets the empty slot image.
    /// </summary>
    /// <param name="rack">The rack.</param>
    /// <returns>A slot image.</returns>
    private string GetEmptySlotImage(IArticle rack)
    {
      var rackImageProperties = this.ProductService.GetArticleImageProperties(rack.Mlfb, null);
      if (rackImageProperties.GetKeyValue("BaseXaml") == null)
      {
        // The rack must declare a "BaseXaml" image property. Without it, no empty-slot image can
        // be named.
        throw new GraphicPresenterException("This filename does not exist.");
      }

      return rackImageProperties.GetKeyValue("BaseXaml");
    }

    /// <summary>
    /// Gets the corresponding <see cref="IIdentifiable{TId}" />.
    /// </summary>
    /// <returns>The corresponding object.</returns>
    public override IIdentifiable<string> GetIdentifiable()
    {
      // The article takes precedence over the slot, so a slot holding a module is identified by
      // its master article.
      if (null != this.Article)
      {
        return this.Article;
      }

      return this._slot;
    }

    /// <summary>
    /// Gets the identifier id.
    /// </summary>
    /// <returns>Identifier id.</returns>
    public override string GetIdentifierId()
    {
      // A slot without an article is identified by its slot id. With neither set, this returns
      // null.
      if (null != this.Article)
      {
        return this.Article.Mlfb;
      }

      return this._slot?.Id;
    }

    /// <summary>
    /// Gets the network items.
    /// </summary>
    /// <param name="imageType">Type of the image.</param>
    /// <returns>Elements in the network with the defined image type.</returns>
    private IEnumerable<GraphElement> GetNetworkItems(ImageTypes imageType)
    {
      // Ports are collected across all matching network interfaces. Other image types return the
      // interfaces themselves.
      if (imageType == ImageTypes.Ports)
      {
        return NetworkHelper.GetNetworkInterfaces(this.SolutionGraph, this.Article, this.GetNetworkTypesForImageType(this.ImageType), false).SelectMany(ni => NetworkHelper.GetPorts(this.SolutionGraph, ni)).ToList();
      }

      return NetworkHelper.GetNetworkInterfaces(this.SolutionGraph, this.Article, this.GetNetworkTypesForImageType(this.ImageType), false).ToList();
    }

    /// <summary>
    /// Gets the XAML image content.
    /// </summary>
    /// <param name="xamlCustomizeProperties">The XAML customize properties.</param>
    /// <param name="rack">The rack in which the slot is located</param>
    /// <returns>
    /// A xaml template for a empty slot or potential distribution slot image.
    /// </returns>
    private XElement GetXamlImageContent(IEnumerable<XamlRendererCustomizeProperty> xamlCustomizeProperties, Rack rack)
    {
      try
      {
        var imageService = ServiceLocator.Current.GetInstance<IImageResourceService>();
        var property = xamlCustomizeProperties.FirstOrDefault(n => n.PropertyName == "PotentialDistributionXaml");
        // A "PotentialDistributionXaml" property takes precedence over the rack's base XAML.
        // Exceptions from either lookup, including the one GetEmptySlotImage throws, are caught
        // below.
        return XElement.Load(property == null ? imageService.GetPotentialDistributionImage(this.GetEmptySlotImage(rack)) : imageService.GetPotentialDistributionImage(property.PropertyValue));
      }
      catch (Exception e)
      {
        this.Logger.Warning(new Exception("Colud not load potential distribution xaml.", e), this);
        return null;
      }
    }

    /// <summary>
    /// Refreshes the presenter.
    /// </summary>
    public override void RefreshPresenter()
    {
      // The presenter is reset first, so the Define methods start from an empty state. A slot
      // presenter is always rebuilt through its slot, never through Article.
      this.ResetPresenter();

      if (null != this._slot)
      {
        this.DefineSlotImagePresenter(this._slot);
        return;
      }

      this.DefineArticleImagePresenter(this.Article);
    }

    /// <summary>
    /// Resizes the network components.
    /// </summary>
    /// <param name="resizeCoefficient">The resize coefficient.</param>
    internal override void ResizeNetworkComponents(double resizeCoefficient)
    {
      base.ResizeNetworkComponents(resizeCoefficient);

      #region Argument check

      // Only article-based presenters have network items to fit.
      if (null == this.Article)
      {
        return;
      }

      var networkItems = this.GetNetworkItems(this.GraphicMetaInfo.ImageType).ToList();
      if (!networkItems.Any())
      {
        return;
      }

      #endregion Argument check

      // Big ports fit three per row, the others four. With 10 items and no big port that is 4 per
      // row, so rowCount = ceil(10 / 4) = 3.
      var itemsInRow = networkItems.Any(this.IsBigPort) ? 3 : 4;
      var rowCount = Math.Ceiling(networkItems.Count / (double) itemsInRow);
#pragma warning disable RECS0017 // Possible compare of value type with 'null'
      var currentWidth = this.GraphicWidth != null ? this.GraphicWidth.GetValueOrDefault() : 0;
#pragma warning restore RECS0017 // Possible compare of value type with 'null'
      // Each row needs 16 units scaled by the coefficient, plus a 1.35 margin. With 3 rows and
      // coefficient 1 that is 16 * 3 * 1.35 = 64.8. The width only grows, so a wider graphic keeps
      // its width.
      var newWidth = Math.Max(currentWidth, 16 * rowCount * resizeCoefficient * 1.35);

      // Sub-areas widen by the same ratio as this graphic so they stay proportional. For example,
      // 48 -> 64.8 gives a factor of 1.35. Without a current width they are left unscaled.
      var scaleFactor = currentWidth > 0 ? newWidth / currentWidth : 1;
      foreach (var networkEquippedArea in this.SubImageAreas.OfType<GraphicBaseViewModel>())
      {
        networkEquippedArea.GraphicWidth *= scaleFactor;
      }

      this.GraphicWidth = newWidth;
    }

    /// <summary>
    /// Resizes the sub image areas.
    /// </summary>
    public override void ResizeSubImageAreas()
    {
      var graphicAreaProperties = this.GraphicService.GetGraphicAreaProperties(this.GraphicTemplateId).ToList();

      foreach (var subImageArea in this.SubImageAreas.OfType<ArticleViewModel>())
      {
        //Slot is referenced in graphic area property item child nodes
        var suitableArea = graphicAreaProperties.FirstOrDefault(item => item.PropertyEnum == AreaPropertyKeys.SlotId && Convert.ToInt32(item.Value) == subImageArea.Slot.SlotTypeId);
        if (suitableArea == null)
        {
          continue;
        }

        var articleGraphicAreaProperties = graphicAreaProperties.Where(item => item.AreaName == suitableArea.AreaName).ToList();
        if (articleGraphicAreaProperties.Any())
        {
          //non rotated
          if (this.SlotOrientation == subImageArea.SlotOrientation)
          {
            GraphicVisualizationHelper.SetStandardArticleImageProperties(articleGraphicAreaProperties, this, subImageArea);
          }

          //rotated
          else
          {
            GraphicVisualizationHelper.SetRotateImageProperties(articleGraphicAreaProperties, this, subImageArea);
          }

          // Each placed sub-area then sizes its own sub-areas, so the whole tree is resized
          // top-down.
          subImageArea.ResizeSubImageAreas();
        }
      }
    }
  }
}
