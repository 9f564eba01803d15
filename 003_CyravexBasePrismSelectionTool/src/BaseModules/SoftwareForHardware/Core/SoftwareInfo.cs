namespace Cyravex.Base.Prism.SelectionTool.BaseModules.SoftwareForHardware.Core
{
    /// <summary>
    /// A software device type offered by a selector; Mlfb is empty when the type alone is created.
    /// </summary>
    public class SoftwareInfo
    {
        public SoftwareInfo(string software, bool canBeCreate = true, string mlfb = null)
        {
            Software = software;
            CanBeCreate = canBeCreate;
            Mlfb = mlfb;
        }

        public bool CanBeCreate { get; }

        public string Mlfb { get; }

        public string Software { get; }
    }
}
