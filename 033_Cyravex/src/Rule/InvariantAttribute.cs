namespace Cyravex.Rule
{
    /// <summary>
    /// Names the invariant a rule checks, e.g. "RULES>S7_400>Redundant_PowerSupply_ErrorType".
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Class, Inherited = false)]
    public class InvariantAttribute : System.Attribute
    {
        public InvariantAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
