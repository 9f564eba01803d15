using System;

namespace Cyravex.SelectionTool.Program.DecsionGraphEditor
{
    /// <summary>
    /// Thrown by the editor's view models when the graph they work on lacks a required part.
    /// </summary>
    [Serializable]
    public class DecisionGraphEditorException : Exception
    {
        public DecisionGraphEditorException(string message) : base(message)
        {
        }
    }
}
