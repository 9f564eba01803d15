namespace Cyravex.Business.ProductDefinition.Model.AccessoryMatrix
{
    public class ArticleMappingContainer : BaseObjects.InputElement
	{
        public ArticleMappingContainer(string name, string typeName, bool initializeId) : base(name, typeName, initializeId)
        {
        }

        /// <summary>
        /// Always creates a new id and uses this class's name as the type.
        /// </summary>
        public ArticleMappingContainer(string name, ArticleMappingContainerType articleMappingContainerType) : this(name, typeof(ArticleMappingContainer).Name, true)
        {
            ArticleMappingContainerType = articleMappingContainerType;
        }

        [PersistentAttribute]
        public ArticleMappingContainerType ArticleMappingContainerType { get; set; }
    }
}
