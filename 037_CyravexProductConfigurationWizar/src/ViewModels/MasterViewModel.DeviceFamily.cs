namespace Cyravex.Product.ConfigurationWizard.ViewModels
{
    /// <summary>
    /// Passes a change of the device family on to the owner of the wizard.
    /// </summary>
    public partial class MasterViewModel
    {
        private void OnDeviceFamilyChanged()
        {
            FamilyChanged?.Invoke();
        }
    }
}
