namespace Cyravex.Talnedor.Base.UserSelection.Engine.Model
{
    public static class UserSelectionConfiguratorOptionalValueExtensions
    {
        /// <summary>
        /// False when the option has no value, so reading it never throws.
        /// </summary>
        public static bool ValueIsEqualTo<T>(this UserSelectionConfiguratorOptionalValue<T> option, T value)
        {
            return option.HasValue && Equals(option.Value, value);
        }

        /// <summary>
        /// True while the option has no value.
        /// </summary>
        public static bool HasNotValue(this UserSelectionConfiguratorOptionalValueBase option)
        {
            return !option.HasValue;
        }
    }
}
