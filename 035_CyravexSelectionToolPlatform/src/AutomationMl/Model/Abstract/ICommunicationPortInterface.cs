namespace Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract
{
    /// <summary>
    /// Interface of a port that internal links point at, known by ID and name.
    /// </summary>
    internal interface ICommunicationPortInterface
    {
        string ID { get; set; }

        string Name { get; set; }
    }
}
