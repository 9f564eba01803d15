namespace Cyravex.Business.ProductDefinition.Messages
{
    public class CanDeleteInputElementMessage
    {
        /// <summary>
        /// Answer to whether an input element may be deleted; it cannot change after construction.
        /// </summary>
        public CanDeleteInputElementMessage(bool canDelete)
        {
            CanDelete = canDelete;
        }

        public bool CanDelete { get; private set; }
    }
}
