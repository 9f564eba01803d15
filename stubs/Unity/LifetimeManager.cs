// Stand-in for Unity 3's lifetime managers (not served by any registry): a registration without one builds
// a new object per resolve; ContainerControlledLifetimeManager keeps the first one built (a singleton).
namespace Microsoft.Practices.Unity
{
    public abstract class LifetimeManager
    {
        public abstract object GetValue();

        public abstract void SetValue(object newValue);
    }

    public class ContainerControlledLifetimeManager : LifetimeManager
    {
        private object _value;

        public override object GetValue()
        {
            return _value;
        }

        public override void SetValue(object newValue)
        {
            _value = newValue;
        }
    }
}
