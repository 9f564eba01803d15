// Stand-in for Unity 3's lifetime managers (not served by any registry): a registration without one builds
// a new object per resolve; ContainerControlledLifetimeManager keeps the first one built (a singleton).
namespace Microsoft.Practices.Unity
{
    public abstract class LifetimeManager
    {
        internal abstract object GetValue();

        internal abstract void SetValue(object newValue);
    }

    public class ContainerControlledLifetimeManager : LifetimeManager
    {
        private object _value;

        internal override object GetValue()
        {
            return _value;
        }

        internal override void SetValue(object newValue)
        {
            _value = newValue;
        }
    }
}
