/*
 * Builds rack-based devices and decides where modules may be plugged, as overrides of the
 * WithRackDeviceFactory and S71200DeviceFactory hooks. Each factory names its device type, builds
 * racks and slots through a type-specific helper, and answers CanPlugInto for a slot and module.
 * Most ET200 factories check in the same order: the slot must be empty, the product rules must
 * allow it, a neighbour rule may apply, and then the catalog filter decides. The ET200M factory
 * also trims and renames slots when an interface module is added. The AS-i factory adds a slave
 * network interface to modules that lack one.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific;
using Cyravex.Business.SelectionTool.Specific.AsInterface;
using Cyravex.Business.SelectionTool.Specific.Controller.S71200;
using Cyravex.Units;


namespace Cyravex.Base.Prism.SelectionTool.DeviceCreation.WithRackDeviceFactories
{
  /// <summary>
  /// CMS1200 variant of the S7-1200 factory; it keeps the inherited device type and plug rules and
  /// replaces only how the device is created.
  /// </summary>
  internal class Cms1200DeviceFactory : S71200DeviceFactory
  {
    #region constructor

    public Cms1200DeviceFactory(ILocaleAppComponent localeAppComponent, IAccessoryTypeService accessoryTypeService,
      IProductService productService, ISolutionGraph solutionGraph, bool modifyExistingDevice)
      : base(localeAppComponent, accessoryTypeService, productService, solutionGraph, modifyExistingDevice)
    {
    }

    #endregion

    #region public methods

    /// <summary>
    /// The order matters. Device is assigned and registered in the project graph first, because
    /// AddRackWithSlots and AddArticle take no device argument and work on the factory's current
    /// Device. The name only labels the device; the ordered article comes from the product data,
    /// not from the caller.
    /// </summary>
    public override Device CreateDeviceInternal(Project project, string name)
    {
      Device = SolutionFactory.CreateDevice(name, DeviceType);

      ProjectHelper.AddDevice(SolutionGraph, project, Device);

      // Runs after Device is set, so the rack and slots are built for this device and not a
      // previous one.
      AddRackWithSlots();

      // Marks the device itself as an ordered item before its base article is attached.
      Device.IsOrder = true;

      // The article number is looked up fresh on each call, so a change in the product data takes
      // effect without touching this class.
      string mlfb = GetMlfb();

      AddArticle(mlfb);

      return Device;
    }

    #endregion

    #region private methods

    /// <summary>
    /// Reads the "BasicMlfb" property of the fixed "CMS1200" product entry and converts it to a
    /// string; it does not use the device name or any slot.
    /// </summary>
    private string GetMlfb()
    {
      return ProductService.GetArticlePropertyValue("CMS1200", "BasicMlfb").AsString();
    }

    #endregion
  }

  ///<summary>
  ///Diese Fabrik erzeugt AS-i Geräte
  ///</summary>
  internal class AsInterfaceDeviceFactory : WithRackDeviceFactory
  {
    #region constructor

    public AsInterfaceDeviceFactory(ILocaleAppComponent localeAppComponent, IAccessoryTypeService accessoryTypeService,
      IProductService productService, ISolutionGraph solutionGraph, bool modifyExistingDevice)
      : base(localeAppComponent, accessoryTypeService, productService, solutionGraph, modifyExistingDevice)
    {
    }

    #endregion

    #region protected methods

    protected override string DeviceType
    {
      get { return "AsInterface"; }
    }

    /// <summary>
    /// The base interfaces are added first. After that, a module gets at most one AS-Interface
    /// interface: if one already exists, because the base call or an earlier run added it, nothing
    /// more is created.
    /// </summary>
    protected override void AddNetworkInterfaces(Article article)
    {
      base.AddNetworkInterfaces(article);

      Module module = article as Module;
      // Articles that are not modules, such as a plain Article, leave after the base call and
      // never get an AS-i slave interface.
      if (module == null ||
          ArticleHelper.GetNetworkInterfaces(SolutionGraph, module).Any(nI => nI.NetworkType == "AsInterface"))
        return;

      var networkInterface =
        AsInterfaceHelper.CreateSlaveNetworkInterface(SolutionGraph, module);

      // The flag marks the interface as generated rather than user-made, so it can be told apart
      // later.
      networkInterface.SetProperty("CreatedByAutoRule", true);
    }

    protected override void AddRackWithSlotsInternal(Device device)
    {
      AsInterfaceHelper.CreateRackAndSlots(SolutionGraph, device);
    }
    
    /// <summary>
    /// Only occupancy counts here; the AS-i factory applies no product-rule or catalog check, so
    /// any module fits any empty slot.
    /// </summary>
    protected override bool CanPlugInto(Device device, Slot slot, Module module)
    {
      return IsSlotFree(slot);
    }
    
    #endregion
  }

  /// <summary>
  /// Generic CMS factory whose device type is passed in at construction instead of being fixed, so
  /// one class serves several CMS variants.
  /// </summary>
  internal class CmsDeviceFactory : WithRackDeviceFactory
  {
    #region constructors

    public CmsDeviceFactory(ILocaleAppComponent localeAppComponent, IAccessoryTypeService accessoryTypeService,
      IProductService productService, ISolutionGraph solutionGraph, bool modifyExistingDevice, string deviceTypeId)
      : base(localeAppComponent, accessoryTypeService, productService, solutionGraph, modifyExistingDevice)
    {
      // DeviceType is a get-only auto property, so this constructor assignment is the only place
      // it is set. It stays the same for the factory's lifetime.
      DeviceType = deviceTypeId;
    }

    #endregion

    #region protected methods

    protected override string DeviceType { get; }

    /// <summary>
    /// Uses the S7-1200 rack helper for the rack, then fills the rack with this factory's own slot
    /// layout instead of the S7-1200 one.
    /// </summary>
    protected override void AddRackWithSlotsInternal(Device device)
    {
      Cyravex.Business.SelectionTool.Model.Rack rack = S71200Helper.CreateRack(SolutionGraph, device);
      CreateSlots(SolutionGraph, rack);
    }

    /// <summary>
    /// Accepts every slot and module, even occupied slots; nothing in this factory limits
    /// placement.
    /// </summary>
    protected override bool CanPlugInto(Device device, Slot slot, Module module)
    {
      return true;
    }

    #endregion

    #region private methods

    /// <summary>
    /// Builds the slots from the product data for the rack's Mlfb and the device type. If that
    /// yields nothing, it adds exactly one unnamed slot instead. For example, a rack whose Mlfb is
    /// "Rack", or a device of type "CMS1000", always ends up with one slot created from "".
    /// </summary>
    private void CreateSlots(ISolutionGraph solutionGraph, Rack rack)
    {
      // Records whether the product data supplied at least one slot; this decides whether the
      // fallback slot is needed.
      bool addedModuleSlots = false;
      if (rack.Mlfb != "Rack")
      {
        // CMS1000 and CMS2000 never query slot types, so they always take the single-slot fallback
        // below.
        if (
          !new List<string>
          {
            "CMS1000",
            "CMS2000"
          }.Contains(DeviceType))
        {
          // Slots are added in ascending SlotPositionInRack order, whatever order the product
          // service returns them in. For example, positions 3, 1, 2 are added as 1, 2, 3.
          foreach (SlotType slot in ProductService.GetSlotTypes(rack.Mlfb, DeviceType, rack.RackType).OrderBy(item => item.SlotPositionInRack))
          {
            Slot newSlot = SolutionFactory.CreateSlot(slot);
            RackHelper.AddSlot(solutionGraph, rack, newSlot);
            addedModuleSlots = true;
          }
        }
      }
      // Also covers an empty slot-type list from the product service, so every rack built here has
      // at least one slot.
      if (!addedModuleSlots)
      {
        Slot newSlot = SolutionFactory.CreateSlot("");
        RackHelper.AddSlot(solutionGraph, rack, newSlot);
      }
    }

    #endregion
  }

  /// <summary>
  /// Erzeugt ein Et200 AL IO System.
  /// Die Einsteckregeln sind im Regelwerk festgelegt.
  /// </summary>
  internal class Et200AlDeviceFactory : WithRackDeviceFactory
  {
    #region constructors

    public Et200AlDeviceFactory(ILocaleAppComponent localeAppComponent, IAccessoryTypeService accessoryTypeService,
      IProductService productService, ISolutionGraph solutionGraph, bool modifyExistingDevice)
      : base(localeAppComponent, accessoryTypeService, productService, solutionGraph, modifyExistingDevice)
    {
    }

    #endregion

    #region protected methods

    protected override string DeviceType
    {
      get { return "ET200_AL"; }
    }

    protected override void AddRackWithSlotsInternal(Device device)
    {
      Cyravex.Business.SelectionTool.Specific.IoSystems.Al.Helper.CreateConcreteRacksAndSlots(device, SolutionGraph);
    }

    /// <summary>
    /// The ET200 AL check order is: the slot must be free, the product rules must allow it, the
    /// left-neighbour rule applies from position 1 upward, and the catalog filter decides last.
    /// </summary>
    protected override bool CanPlugInto(Device device, Slot slot, Module module)
    {
      if (!IsSlotFree(slot))
      {
        return false;
      }

      // Product rules for the "ET200_AL" type can veto the slot before any neighbour or catalog
      // check runs.
      if (!ProductService.AllowToSelectSlot(slot, module.Mlfb, true, "ET200_AL",
        SolutionGraph))
      {
        return false;
      }

      //Interface modules are only allowed if the previous slot is occupied
      if (slot.SlotPositionInRack > 0)
      {
        // The neighbour is found by position within the same rack, not by list index, so gaps in
        // the numbering leave prevSlot null and skip the rule.
        Rack rack = SolutionGraph.GetParent<Rack>(slot);
        Slot prevSlot =
          RackHelper.GetSlots(SolutionGraph, rack).FirstOrDefault(s => s.SlotPositionInRack == (slot.SlotPositionInRack - 1));
        if (prevSlot != null)
        {
          // When the left neighbour is empty, the answer depends only on the interface-module
          // group and the catalog filter is not consulted. For example, a slot at position 3 with
          // position 2 empty rejects an interface module and accepts any other module outright.
          if (!SlotHelper.HasModule(SolutionGraph, prevSlot))
          {
            return !ProductService.IsMemberOfArticleGroup(module.Mlfb, "Interfacemodule");
          }
        }
      }

      // Reached when the neighbour rule does not apply or the left slot is occupied; the wrapper
      // is built per call for this device.
      var calalogFilterWrapper = new CatalogFilterWrapper(ProductService, SolutionGraph, device);
      //Only check if the module fit into the device and rack
      return calalogFilterWrapper.CanPlugInto(slot, module);
    }

    #endregion
  }

  /// <summary>
  /// Erzeugt ein Et200Eco IO System.
  /// Die Einsteckregeln sind im Regelwerk festgelegt.
  /// </summary>
  internal class Et200EcoDeviceFactory : WithRackDeviceFactory
  {
    #region constructors

    public Et200EcoDeviceFactory(ILocaleAppComponent localeAppComponent, IAccessoryTypeService accessoryTypeService,
      IProductService productService, ISolutionGraph solutionGraph, bool modifyExistingDevice)
      : base(localeAppComponent, accessoryTypeService, productService, solutionGraph, modifyExistingDevice)
    {
    }

    #endregion

    #region protected methods

    protected override string DeviceType
    {
      get { return "ET200_ECO"; }
    }

    protected override void AddRackWithSlotsInternal(Device device)
    {
      Cyravex.Business.SelectionTool.Specific.IoSystems.eco.Helper.CreateRackAndSlotsForEco(device, SolutionGraph);
    }

    /// <summary>
    /// ET200 ECO uses only the occupancy, product-rule and catalog checks; there is no neighbour
    /// rule.
    /// </summary>
    protected override bool CanPlugInto(Device device, Slot slot, Module module)
    {
      if (SlotHelper.HasModule(SolutionGraph, slot))
      {
        return false;
      }

      if (!ProductService.AllowToSelectSlot(slot, module.Mlfb, true, "ET200_ECO",
        SolutionGraph))
      {
        return false;
      }

      var calalogFilterWrapper = new CatalogFilterWrapper(ProductService, SolutionGraph, device);

      //Only check if the module fit into the device and rack
      return calalogFilterWrapper.CanPlugInto(slot, module);
    }

    #endregion
  }

  /// <summary>
  /// Erzeugt ein Et200EcoPn IO System.
  /// Die Einsteckregeln sind im Regelwerk festgelegt.
  /// </summary>
  internal class Et200EcoPnDeviceFactory : WithRackDeviceFactory
  {
    #region constructors

    public Et200EcoPnDeviceFactory(ILocaleAppComponent localeAppComponent, IAccessoryTypeService accessoryTypeService,
      IProductService productService, ISolutionGraph solutionGraph, bool modifyExistingDevice)
      : base(localeAppComponent, accessoryTypeService, productService, solutionGraph, modifyExistingDevice)
    {
    }

    #endregion

    #region protected methods

    protected override string DeviceType
    {
      get { return "ET200_ECOPN"; }
    }

    protected override void AddRackWithSlotsInternal(Device device)
    {
      Cyravex.Business.SelectionTool.Specific.IoSystems.eco.Helper.CreateRackAndSlotsForEcoPn(device, SolutionGraph);
    }

    /// <summary>
    /// Same checks as the ECO factory, with the "ET200_ECOPN" type passed to the product rules.
    /// </summary>
    protected override bool CanPlugInto(Device device, Slot slot, Module module)
    {
      if (SlotHelper.HasModule(SolutionGraph, slot))
      {
        return false;
      }

      if (!ProductService.AllowToSelectSlot(slot, module.Mlfb, true, "ET200_ECOPN",
        SolutionGraph))
      {
        return false;
      }

      var calalogFilterWrapper = new CatalogFilterWrapper(ProductService, SolutionGraph, device);

      //Only check if the module fit into the device and rack
      return calalogFilterWrapper.CanPlugInto(slot, module);
    }

    #endregion
  }

  /// <summary>
  /// Erzeugt ein Et200Isp IO System.
  /// Die Einsteckregeln sind im Regelwerk festgelegt.
  /// </summary>
  internal class Et200IspDeviceFactory : WithRackDeviceFactory
  {
    #region constructors

    public Et200IspDeviceFactory(ILocaleAppComponent localeAppComponent, IAccessoryTypeService accessoryTypeService,
      IProductService productService, ISolutionGraph solutionGraph, bool modifyExistingDevice)
      : base(localeAppComponent, accessoryTypeService, productService, solutionGraph, modifyExistingDevice)
    {
    }

    #endregion

    #region protected methods

    protected override string DeviceType
    {
      get { return "ET200_ISP"; }
    }

    protected override void AddRackWithSlotsInternal(Device device)
    {
      Cyravex.Business.SelectionTool.Specific.IoSystems.Isp.Helper.CreateRack(device, SolutionGraph);
    }

    /// <summary>
    /// Same rule set and thresholds as the AL factory: the neighbour rule applies from position 1
    /// upward, and an empty left slot decides the case without the catalog filter.
    /// </summary>
    protected override bool CanPlugInto(Device device, Slot slot, Module module)
    {
      if (SlotHelper.HasModule(SolutionGraph, slot))
      {
        return false;
      }

      if (!ProductService.AllowToSelectSlot(slot, module.Mlfb, true, "ET200_ISP",
        SolutionGraph))
      {
        return false;
      }

      //Interface modules are only allowed if the previous slot is occupied
      if (slot.SlotPositionInRack > 0)
      {
        Rack rack = SolutionGraph.GetParent<Rack>(slot);
        Slot prevSlot =
          RackHelper.GetSlots(SolutionGraph, rack).FirstOrDefault(s => s.SlotPositionInRack == (slot.SlotPositionInRack - 1));
        if (prevSlot != null)
        {
          if (!SlotHelper.HasModule(SolutionGraph, prevSlot))
          {
            return !ProductService.IsMemberOfArticleGroup(module.Mlfb, "Interfacemodule");
          }
        }
      }

      var calalogFilterWrapper = new CatalogFilterWrapper(ProductService, SolutionGraph, device);
      //Only check if the module fit into the device and rack
      return calalogFilterWrapper.CanPlugInto(slot, module);
    }

    #endregion
  }

  /// <summary>
  /// Erzeugt ein Et200M IO System.
  /// Die Einsteckregeln sind im Regelwerk festgelegt.
  /// </summary>
  internal class Et200MDeviceFactory : WithRackDeviceFactory
  {
    #region constructors

    public Et200MDeviceFactory(ILocaleAppComponent localeAppComponent, IAccessoryTypeService accessoryTypeService,
      IProductService productService, ISolutionGraph solutionGraph, bool modifyExistingDevice)
      : base(localeAppComponent, accessoryTypeService, productService, solutionGraph, modifyExistingDevice)
    {
    }

    #endregion

    #region protected methods

    protected override string DeviceType
    {
      get { return "ET200_M"; }
    }

    /// <summary>
    /// Before an interface module is placed, the rack's slots are trimmed and, for Profibus,
    /// renamed to fit that module's maximum module count. Other articles skip this and go straight
    /// to the base AddArticle.
    /// </summary>
    public override Article AddArticle(Rack rack, string slotName, string mlfb)
    {
      FactoryHasDevice();

      //Remove unnecessary slots we have to create a max slot count for each bgr
      if (ProductService.IsMemberOfArticleGroup(mlfb, "Interfacemodule"))
      {
        // Works on the first rack of the current Device, not on the rack passed in.
        RenameAndRemoveUnnecessarySlots(ProductService, SolutionGraph, mlfb);
      }

      return base.AddArticle(rack, slotName, mlfb);
    }

    protected override void AddRackWithSlotsInternal(Device device)
    {
      Cyravex.Business.SelectionTool.Specific.IoSystems.M.Helper.CreateRackAndSlots(device, SolutionGraph);
    }

    /// <summary>
    /// ET200M starts the neighbour rule at position 2, so a slot at position 1 never depends on
    /// slot 0; position 2 checks position 1.
    /// </summary>
    protected override bool CanPlugInto(Device device, Slot slot, Module module)
    {
      if (SlotHelper.HasModule(SolutionGraph, slot))
      {
        return false;
      }

      if (!ProductService.AllowToSelectSlot(slot, module.Mlfb, true, "ET200_M",
        SolutionGraph))
      {
        return false;
      }

      //Interface modules are only allowed if the previous slot is occupied
      if (slot.SlotPositionInRack > 1)
      {
        Rack rack = SolutionGraph.GetParent<Rack>(slot);
        Slot prevSlot =
          RackHelper.GetSlots(SolutionGraph, rack).FirstOrDefault(s => s.SlotPositionInRack == (slot.SlotPositionInRack - 1));
        if (prevSlot != null)
        {
          if (!SlotHelper.HasModule(SolutionGraph, prevSlot))
          {
            return !ProductService.IsMemberOfArticleGroup(module.Mlfb, "Interfacemodule");
          }
        }
      }

      var calalogFilterWrapper = new CatalogFilterWrapper(ProductService, SolutionGraph, device);
      //Only check if the module fit into the device and rack
      return calalogFilterWrapper.CanPlugInto(slot, module);
    }

    //Remove slots searching for profinet interface modules
    private static void RemoveUnnecessarySlotsForProfinetIm(ISolutionGraph solutionGraph, Rack rack,
      IList<Slot> slotNames, int maxModulesCount)
    {
      // The slot count is taken from the name of the last slot, not from the list length. If that
      // name is not a number, TryParse yields 0, times becomes zero or negative, and no slot is
      // removed.
      int lastSlotPositionInRack;
      int.TryParse(slotNames.Last().Name, out lastSlotPositionInRack);
      int times = lastSlotPositionInRack - maxModulesCount;
      // For example, a last slot named "11" with a MaxModuleCount of 8 gives times = 3, so
      // RemoveSlot receives the index of the last slot, then that index minus 1, then minus 2.
      for (int i = 0; i < times; i++)
      {
        // slotNames is not changed by the removal, so IndexOf(Last()) stays the same on each pass
        // and only the subtraction of i moves the index.
        RackHelper.RemoveSlot(solutionGraph, rack, slotNames.IndexOf(slotNames.Last()) - i);
      }
    }

    /// <summary>
    /// Reads the interface module's network type and maximum module count, then chooses the
    /// Profinet or Profibus slot layout for the device's first rack.
    /// </summary>
    private void RenameAndRemoveUnnecessarySlots(IProductService productService, ISolutionGraph graph, string mlfb)
    {
      ValueWithUnit networkType = productService.GetArticlePropertyValue(mlfb, "NetworkInterfaceType");
      ValueWithUnit maxModuleCount = productService.GetArticlePropertyValue(mlfb, "MaxModuleCount");
      // Only the first rack is changed; any further racks of the device are left as they are.
      Rack rack = DeviceHelper.GetRacks(graph, Device).FirstOrDefault();
      List<Slot> slotNames = RackHelper.GetSlots(graph, rack).ToList();
      //Check the networktype, use the correct slotnames
      switch (networkType.AsString())
      {
        case "Profinet":
          RemoveUnnecessarySlotsForProfinetIm(graph, rack, slotNames, maxModuleCount.AsInt());
          break;
        case "Profibus":
          RenameAndRemoveUnnecessarySlotsForProfibusIm(graph, rack, slotNames, maxModuleCount.AsInt());
          break;
        default:
          // Any network type other than Profinet or Profibus, including a missing one, stops the
          // article from being added.
          throw new DeviceFactoryException("NetworkType is not supported.");
      }
    }

    //The first slot must be 2, the second 4 for profibus interfaces
    private static void RenameAndRemoveUnnecessarySlotsForProfibusIm(ISolutionGraph solutionGraph, Rack rack,
      IList<Slot> slotNames, int maxModulesCount)
    {
      int lastSlotPositionInRack;
      int.TryParse(slotNames.Last().Name, out lastSlotPositionInRack);
      // times is computed from the last slot's name before any renaming, so the renamed values
      // below do not change how many slots are removed.
      int times = lastSlotPositionInRack - maxModulesCount;

      //Check if a slot exists which have to be renamed to 2
      Slot zeroSlot = slotNames.FirstOrDefault(slot => slot.Name == "0");
      if (zeroSlot != null)
      {
        // The slot named "0" becomes "2", and the slot named "1" becomes "4". If no slot has that
        // name, the rename is skipped.
        zeroSlot.Name = "2";
      }
      Slot oneSlot = slotNames.FirstOrDefault(slot => slot.Name == "1");
      if (oneSlot != null)
      {
        oneSlot.Name = "4";
      }

      // The selection is by position, which renaming does not change. Slots at positions above 2
      // get the names 5, 6, 7 and so on, in list order.
      IEnumerable<Slot> slotsToRename = slotNames.Where(slot => slot.SlotPositionInRack > 2);
      int counter = 5;
      foreach (Slot slot in slotsToRename)
      {
        slot.Name = counter.ToString();
        counter++;
      }
      // Removal runs after the renaming and uses the same index pattern as the Profinet case,
      // counting down from the last slot in the list.
      for (int i = 0; i < times; i++)
      {
        RackHelper.RemoveSlot(solutionGraph, rack, slotNames.IndexOf(slotNames.Last()) - i);
      }
    }

    #endregion
  }

  /// <summary>
  /// Erzeugt ein Et200Mp IO System.
  /// Die Einsteckregeln sind im Regelwerk festgelegt.
  /// </summary>
  internal class Et200MpDeviceFactory : WithRackDeviceFactory
  {
    #region constructors

    public Et200MpDeviceFactory(ILocaleAppComponent localeAppComponent, IAccessoryTypeService accessoryTypeService,
      IProductService productService, ISolutionGraph solutionGraph, bool modifyExistingDevice)
      : base(localeAppComponent, accessoryTypeService, productService, solutionGraph, modifyExistingDevice)
    {
    }

    #endregion

    #region protected methods

    protected override string DeviceType
    {
      get { return "ET200_MP"; }
    }

    protected override void AddRackWithSlotsInternal(Device device)
    {
      Cyravex.Business.SelectionTool.Specific.IoSystems.Mp.Helper.CreateRackEt200Mp(device, SolutionGraph);
    }

    /// <summary>
    /// ET200MP applies the neighbour rule from position 3 upward and forbids three groups next to
    /// an empty slot instead of one.
    /// </summary>
    protected override bool CanPlugInto(Device device, Slot slot, Module module)
    {
      if (SlotHelper.HasModule(SolutionGraph, slot))
      {
        return false;
      }

      if (!ProductService.AllowToSelectSlot(slot, module.Mlfb, true, "ET200_MP",
        SolutionGraph))
      {
        return false;
      }

      //CPUs, interface and power modules are only allowed if the previous slot is occupied
      if (slot.SlotPositionInRack >= 3)
      {
        Rack rack = SolutionGraph.GetParent<Rack>(slot);
        Slot prevSlot =
          RackHelper.GetSlots(SolutionGraph, rack).FirstOrDefault(s => s.SlotPositionInRack == (slot.SlotPositionInRack - 1));
        if (prevSlot != null)
        {
          if (!SlotHelper.HasModule(SolutionGraph, prevSlot))
          {
            // With the left slot empty, CPUs, interface modules and power modules are all
            // rejected. Any other module is accepted here without the catalog filter.
            return
              !ProductService.IsMemberOfArticleGroup(module.Mlfb, "Cpu")
              && !ProductService.IsMemberOfArticleGroup(module.Mlfb,
                "Interfacemodule")
              && !ProductService.IsMemberOfArticleGroup(module.Mlfb, "Powermodule");
          }
        }
      }

      var calalogFilterWrapper = new CatalogFilterWrapper(ProductService, SolutionGraph, device);
      //Only check if the module fit into the device and rack
      return calalogFilterWrapper.CanPlugInto(slot, module);
    }
    #endregion
  }

  /// <summary>
  /// Erzeugt ein Et200Pro IO System.
  /// Die Einsteckregeln sind im Regelwerk festgelegt.
  /// </summary>
  internal class Et200ProDeviceFactory : WithRackDeviceFactory
  {
    #region constructors

    public Et200ProDeviceFactory(ILocaleAppComponent localeAppComponent, IAccessoryTypeService accessoryTypeService,
      IProductService productService, ISolutionGraph solutionGraph, bool modifyExistingDevice)
      : base(localeAppComponent, accessoryTypeService, productService, solutionGraph, modifyExistingDevice)
    {
    }

    #endregion

    #region protected methods

    protected override string DeviceType
    {
      get { return "ET200_PRO"; }
    }

    protected override void AddRackWithSlotsInternal(Device device)
    {
      Cyravex.Business.SelectionTool.Specific.IoSystems.Pro.Helper.CreateRackAndSlots(device, SolutionGraph);
    }

    /// <summary>
    /// Same three-group neighbour rule as ET200MP, but it starts at position 2, so position 2
    /// already depends on position 1 being occupied.
    /// </summary>
    protected override bool CanPlugInto(Device device, Slot slot, Module module)
    {
      if (SlotHelper.HasModule(SolutionGraph, slot))
      {
        return false;
      }

      if (!ProductService.AllowToSelectSlot(slot, module.Mlfb, true, "ET200_PRO",
        SolutionGraph))
      {
        return false;
      }

      //CPUs, interface and power modules are only allowed if the previous slot is occupied
      if (slot.SlotPositionInRack >= 2)
      {
        Rack rack = SolutionGraph.GetParent<Rack>(slot);
        Slot prevSlot =
          RackHelper.GetSlots(SolutionGraph, rack).FirstOrDefault(s => s.SlotPositionInRack == (slot.SlotPositionInRack - 1));
        if (prevSlot != null)
        {
          if (!SlotHelper.HasModule(SolutionGraph, prevSlot))
          {
            return
              !ProductService.IsMemberOfArticleGroup(module.Mlfb, "Cpu")
              && !ProductService.IsMemberOfArticleGroup(module.Mlfb,
                "Interfacemodule")
              && !ProductService.IsMemberOfArticleGroup(module.Mlfb, "Powermodule");
          }
        }
      }

      var calalogFilterWrapper = new CatalogFilterWrapper(ProductService, SolutionGraph, device);
      //Only check if the module fit into the device and rack
      return calalogFilterWrapper.CanPlugInto(slot, module);
    }

    #endregion
  }
}
