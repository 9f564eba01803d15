using System.Collections.Generic;
using Cyravex.Base.ValueObjects.ModuleAccessories;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Graph;

namespace Cyravex.Base.Services
{
    /// <summary>
    /// Interface to read business information about an accessory type devices
    /// </summary>
    public interface IAccessoryTypeReader
    {
        /// <summary>
        /// Name of the accesories type
        /// </summary>
        string AccessoriesType { get; }

        /// <summary>
        /// Graph to read the accessory type information from
        /// </summary>
        IXGraph AccessoriesTypeGraph { get; }

        /// <summary>
        /// All accessory group business objects to seletc from
        /// </summary>
        IList<IBusinessObject> AccessoryGroups { get; }

        /// <summary>
        /// Returns whether this device type's structure has accessories
        /// </summary>
        bool HasAccessoryStructure { get; }

        /// <summary>
        /// Retruns whether the given mlfb is a valid begin mlfb of the accessoies type mlfb
        /// </summary>
        bool IsValid { get; }

        /// <summary>
        /// Mlfb for which this acessories type reader should be created
        /// </summary>
        string Mlfb { get; }

        /// <summary>
        /// The currently selected accessory group
        /// </summary>
        IBusinessObject SelectedAccessoryGroup { get; }

        /// <summary>
        /// Creates a new instance of IAccessoryTypeReader usiing all the options of the current instance
        /// </summary>
        IAccessoryTypeReader CreateInstanceForSameAccessoryType(string mlfb);

        /// <summary>
        /// Edit the option value of the given business object in all articles defined by the 
        /// option value
        /// </summary>
        void EditOption(IBusinessObject option, IBusinessObject optionValue, object newValue, int count);

        /// <summary>
        /// Edit the option value of the business object defined by the given option name
        /// </summary>
        IBusinessObject EditOption(string optionName, object newValue, EditOptionMode editOptionMode);

        /// <summary>
        /// Filter the options and values and set invalid options and option values onto invalid
        /// </summary>
        void Filter(ISolutionGraph solutionGraph, Device device, Slot currentSlot);

        /// <summary>
        /// Additional accessory fix ordering numbers which should be navigable.
        /// </summary>
        IEnumerable<string> GetAdditionalAccessory();

        /// <summary>
        /// Selects all accessories which are defined by the current settings of this instance of
        /// IAccessoryTypeReader
        /// </summary>
        IEnumerable<IArticle> GetArticles();

        /// <summary>
        /// Fast connector ordering numbers which should be navigable.
        /// </summary>
        IEnumerable<string> GetFastConnectors();

        /// <summary>
        /// Returns the articles that remain after filtering for this solution graph, catalog mlfb,
        /// target slot and device.
        /// </summary>
        IEnumerable<IArticle> GetFilteredArticles(ISolutionGraph solutionGraph, string catalogMlfb, Slot targetSlot, Device device);

        /// <summary>
        /// Returns a dictionary to describe the necessary graph paths in a serialized um moduleaccessory values
        /// </summary>
        /// <param name="selectMode">Gets whether this instance's session only values or also the default values should be used</param>
        IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> GetGraphPathValues(GraphPathValuesSelectMode selectMode = GraphPathValuesSelectMode.UseUserValueAndDefaultValue);

        /// <summary>
        /// Suboption ordering numbers which should be navigable
        /// </summary>
        IEnumerable<string> GetMemoryCards();

        /// <summary>
        /// Non infeed accessory ordering numbers which should be navigable.
        /// </summary>
        IEnumerable<string> GetNonInfeedAccessories();

        /// <summary>
        /// Spring contact ordering numbers which should be navigable.
        /// </summary>
        IEnumerable<string> GetSpringContacts();

        /// <summary>
        /// Visibility check by option name, whereas IsVisible takes a business object.
        /// </summary>
        bool IsOptionVisible(string optionName);

        bool IsVisible(IBusinessObject businessObject);

        /// <summary>
        /// Selects only the articles defined by the given mlfbs
        /// </summary>
        void RestoreSelection(IEnumerable<string> mlfb);

        /// <summary>
        /// Selects the option values defined by the given graph path values
        /// </summary>
        /// <param name="graphPathValuesList"></param>
        void RestoreSelection(IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> graphPathValuesList);

        /// <summary>
        /// Processes the editor with the current state
        /// </summary>
        void SimplyRunProcessor();

        /// <summary>
        /// Changes the selected accessory group to the given target group.
        /// </summary>
        void SwitchAccessoryGroup(IBusinessObject targetGroup);
    }
}
