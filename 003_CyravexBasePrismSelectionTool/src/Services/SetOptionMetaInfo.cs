using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;
using Cyravex.Business.ProductDefinition.Model.Structure;

namespace Cyravex.Base.Prism.SelectionTool.Services
{
    /// <summary>
    /// Wrapper to store input information for an option change
    /// </summary>
    public class SetOptionMetaInfo
    {
        /// <summary>
        /// Normaly 1 but maybe a batch material is involved
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// New value
        /// </summary>
        public object NewValue { get; set; }
        /// <summary>
        /// Option
        /// </summary>
        public Option Option { get; set; }

        /// <summary>
        /// Option value
        /// </summary>
        public OptionValue OptionValue { get; set; }

        /// <summary>
        /// Parameter should be set with option value or option
        /// </summary>
        public InputElement ProcessorInputElement => (InputElement)OptionValue ?? Option;

        /// <summary>
        /// Product def
        /// </summary>
        public IProductDefinitionGraph ProductDefinitionGraph { get; set; }
    }
}
