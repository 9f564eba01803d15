namespace Cyravex.Business.ProductDefinition.Helper
{
    public class TextIdHelper
    {
        private const string DescriptionPostfix = ".Description";

        /// <summary>
        /// Builds "module.family." plus "type." when a type is given, then prepends it to id unless
        /// id already starts with it; isDescription appends ".Description".
        /// </summary>
        public static string NormalizedTextsProgramId(string moduleName, string deviceFamily, string deviceType, string id, bool isDescription = false)
        {
            // since texts in mdm for sirius families are now in family IndustrialControls, this is a clean solution. Naming sucks but it's a starting point.
            if (deviceFamily == "Sirius")
            {
                // Sirius texts are looked up under the IndustrialControls family.
                deviceFamily = "IndustrialControls";
            }
            var programId = string.Format("{0}.{1}.", moduleName, deviceFamily);
            if (!string.IsNullOrEmpty(deviceType))
            {
                programId = string.Format("{0}{1}.", programId, deviceType);
            }
            if (id.StartsWith(programId))
            {
                return isDescription ? id + DescriptionPostfix : id;
            }
            return isDescription ? programId + id + DescriptionPostfix : programId + id;
        }
    }
}
