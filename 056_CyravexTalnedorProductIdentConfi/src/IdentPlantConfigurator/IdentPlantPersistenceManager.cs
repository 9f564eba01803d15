/*
 * Stores and restores the Ident plant configurator's option selections as key/value pairs under
 * the "UserSelections" key of the owning identifiable. The identifiable may also hold selections
 * for other trees, so every read is filtered by the TreeId of the model's first root node. Load
 * pushes the matching entries into the model. Save merges the model's current selections back
 * without touching other trees. Update reapplies stored data only when it differs from the last
 * sorted snapshot kept in _orderedLastSavedPairs.
 */
namespace Cyravex.Talnedor.Product.IdentConfigurator.IdentPlantConfigurator
{
  using System.Collections.Generic;
  using System.Linq;

  using Business.SelectionTool.Helper;
  using Business.SelectionTool.Model;
  using Graph;

  using Cyravex.Logging;
  using Talnedor.Base.UserSelection.Engine.Core;
  using Talnedor.Base.UserSelection.Engine.Helper;
  using Talnedor.Base.UserSelection.Engine.Model;

  internal class IdentPlantPersistenceManager : UserSelectionPersistenceManager
  {
    #region Fields

    private readonly IUserSelectionService _userSelectionService;

    /// <summary>
    /// Holds the last saved or loaded selections sorted by key, so Update can tell whether stored
    /// data changed; it is null until Load, Save or Update has run.
    /// </summary>
    private IEnumerable<KeyValuePair<string, string>> _orderedLastSavedPairs;

    #endregion

    #region Constructors and Destructors

    public IdentPlantPersistenceManager(
      ILogger logger,
      Identifiable identifiable,
      IUserSelectionService userSelectionService)
      : base(logger, identifiable, userSelectionService)
    {
      this._userSelectionService = userSelectionService;
    }

    #endregion

    #region Public Methods

    public override bool Load(IGraph model, IModelInitializer modelInitializer)
    {
      var userSelections = UserSelectionPersistenceHelper.GetUserSelections(
          this.Identifiable,
          ConvertOldDevice,
          "UserSelections");

      // Caches the full stored set, including other trees' entries, sorted by key so that Update's
      // ordered comparison is not affected by storage order.
      this._orderedLastSavedPairs = userSelections.OrderBy(x => x.Key);

      return LoadSaveHelper.UpdateUserSelections(this.GetUserSelectionsForModel(model, userSelections), model, modelInitializer, this.Logger);
    }

    public override void Save(IGraph model, IEnumerable<System.Tuple<string, int>> mlfbs)
    {
      var rootNodeName = GetRootNodeName(model);

      var userSelections = UserSelectionPersistenceHelper.GetUserSelections(
          this.Identifiable,
          ConvertOldDevice,
          "UserSelections");

      var modelUserSelections = UserSelectionHelper.GetUserSelections(model);

      // Replaces this tree's stored entries with the model's current ones. For example, if the
      // root TreeId is "IdentPlant", every stored key starting with "IdentPlant" is dropped, and
      // the remaining keys plus the model's keys are saved together.
      this._orderedLastSavedPairs =
        userSelections.Where(u => !u.Key.StartsWith(rootNodeName))
          .Concat(modelUserSelections)
          .OrderBy(x => x.Key);

      // The same sorted sequence is both written out and kept as the snapshot, so a following
      // Update on unchanged storage returns false.
      LoadSaveHelper.SaveUserSelection(this._orderedLastSavedPairs, this.Identifiable, Enumerable.Empty<System.Tuple<string, int>>(), this.MlfbsToKeep, this._userSelectionService, this.UserSelectionsKey);
    }

    public override bool Update(IGraph model, IModelInitializer modelInitializer)
    {
      var updatedUserSelections = UserSelectionPersistenceHelper.GetUserSelections(this.Identifiable, ConvertOldDevice, "UserSelections").OrderBy(x => x.Key);

      // Unchanged stored data returns false and leaves the model as it is. This throws if none of
      // Load, Save or Update has set the field before.
      if (this._orderedLastSavedPairs.SequenceEqual(updatedUserSelections))
      {
        return false;
      }

      this._orderedLastSavedPairs = updatedUserSelections;

      // Only entries whose key starts with the current root TreeId are passed on. The snapshot
      // still holds the whole sorted set.
      LoadSaveHelper.UpdateUserSelections(this.GetUserSelectionsForModel(model, updatedUserSelections), model, modelInitializer, this.Logger);

      return true;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Passed to the helper as the conversion for old devices. It yields no pairs, so no extra
    /// selections come from it.
    /// </summary>
    private static IEnumerable<KeyValuePair<string, string>> ConvertOldDevice(Device identifiable)
    {
      yield break;
    }

    /// <summary>
    /// Throws if the model has no root nodes or if the first root is not a
    /// UserSelectionConfiguratorBusinessObject. Load, Save and Update all depend on this call.
    /// </summary>
    private static string GetRootNodeName(IGraph model)
    {
      return ((UserSelectionConfiguratorBusinessObject)model.RootNodes.First()).TreeId;
    }

    private IEnumerable<KeyValuePair<string, string>> GetUserSelectionsForModel(IGraph model,
     IEnumerable<KeyValuePair<string, string>> userSelections)
    {
      var rootNodeName = GetRootNodeName(model);

      // This is a plain string prefix test, so a key from a tree whose id merely starts with the
      // same text also passes.
      return userSelections.Where(u => u.Key.StartsWith(rootNodeName));
    }

    #endregion
  }
}
