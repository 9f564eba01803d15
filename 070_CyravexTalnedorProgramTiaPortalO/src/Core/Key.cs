/*
 * An option key: Name names the option, and the optional Prefix groups related options, such as
 * the base-unit options.
 */
namespace Cyravex.Talnedor.Program.TiaPortalOpenness.Core
{
    public class Key
    {
        #region Constructors and Destructors

        public Key(string name, string prefix = null)
        {
            Prefix = prefix;
            Name = name;
        }

        #endregion

        #region Properties

        public string Prefix { get; }

        public string Name { get; }

        #endregion
    }
}
