/*
 * Selection state exposing one catalog item stored under the "CatalogItem" key; the constructor
 * also registers the "Device" and "Project" input keys.
 */
namespace Cyravex.Business.SelectionTool.States
{
  using System.Collections.Generic;
  using Collections.Generic;
  using Model;

  /// <summary>
  /// State after a catalog item has been selected.
  /// </summary>
  public class CatalogItemSelectedState : SelectionState
  {
    public CatalogItemSelectedState()
    {
      InputKeys.Add("CatalogItem");
      InputKeys.Add("Device");
      InputKeys.Add("Project");
    }

    public CatalogItem CatalogItem
    {
      get { return KeyValues.GetKeyValue("CatalogItem") as CatalogItem; }
      set { KeyValues.SetKeyValue("CatalogItem", value); }
    }

    public override IEnumerable<IIdentifiable<string>> SelectedObjects
    {
      get
      {
        // Always yields one element, null included, so IsSingleSelection is always true here.
        yield return CatalogItem;
      }
    }
  }
}
