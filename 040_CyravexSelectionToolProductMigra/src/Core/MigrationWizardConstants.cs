namespace Cyravex.SelectionTool.Product.MigrationWizard.Core
{
    public class MigrationWizardConstants
    {
        #region Enums

        /// <summary>Which migration type shall be executed.</summary>
        public enum MigrationTypes
        {
            /// <summary>Migrate a device type.</summary>
            DeviceType,
            /// <summary>Migrate only the selected device.</summary>
            Device
        }

        /// <summary>Page direction to switch, when clicking next or back buttons.</summary>
        public enum PageDirection
        {
            /// <summary>SWitch to the previous migration view model.</summary>
            Back = -1,
            /// <summary>SWitch to the next migration view model.</summary>
            Next = 1
        }
        #endregion
    }
}
