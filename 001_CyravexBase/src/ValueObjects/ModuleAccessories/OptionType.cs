namespace Cyravex.Base.ValueObjects.ModuleAccessories
{
    /// <summary>
    /// Count arguments of an option edit by the kind of edit. Only article options carry an item
    /// count, so value and list edits pass 0, as the configuration wizard does for them.
    /// </summary>
    public struct OptionType
    {
        public const int Value = 0;

        public const int List = 0;
    }
}
