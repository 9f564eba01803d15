namespace Cyravex.Business.SelectionTool.Model
{
    /// <summary>
    /// A condition of a property grid category: Type "Inclusion" or "Exclusion" of the articles
    /// whose property Key has the Value.
    /// </summary>
    public class Condition
    {
        public Condition(string groupId, string categoryId, string key, string value, string type)
        {
            SelectionGroup = groupId;
            SelectionCategory = categoryId;
            Key = key;
            Value = value;
            Type = type;
        }

        public string SelectionGroup { get; private set; }

        public string SelectionCategory { get; private set; }

        public string Key { get; private set; }

        public string Value { get; private set; }

        public string Type { get; private set; }
    }
}
