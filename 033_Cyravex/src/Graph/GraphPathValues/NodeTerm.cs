using System;
using System.Text;

namespace Cyravex.Graph.GraphPathValues
{
    /// <summary>
    /// A terminal term which generates part of the query parameters of the graph path of a node.
    /// </summary>
    public class NodeTerm : TerminalTerm<NodeContext, string>
    {
        /// <summary>
        /// The braces are passed as format arguments because literal braces in a format string
        /// would have to be escaped.
        /// </summary>
        public const string NodeTermStringFormat = @"N{0}{1}{2}";

        /// <summary>
        /// Generates the query parameters enclosed in a N{} node type to be used in a graph path where the query params are enclosed in a G{} context.
        /// </summary>
        /// <returns>
        /// A string containing the query parameters for a node, e.g. if <see cref="NodeContext.Property"/> is "Id" and <see cref="NodeContext.IncludeType"/> is true:
        /// N{Type=MyNode Property=Id PropertyValue='123456-789'}
        /// </returns>
        /// <exception cref="TerminalTermException">If <see cref="NodeContext.Node"/> is null.</exception>
        public override string Interpret(NodeContext context)
        {
            this.Input = context;

            var nodeTerm = new StringBuilder();
            
            if(context.Node == null)
            {
                throw new TerminalTermException("NodeContext.Input.Node is null");
            }

            if(context.IncludeType)
            {
                // The type is written as the short class name, which matches the name comparison
                // done when the path is parsed.
                nodeTerm.Append(String.Format("Type={0}", context.Node.GetType().Name));
            }

            if (!String.IsNullOrEmpty(context.Property))
            {
                // A space separates the entries only when the type was written before them.
                if(nodeTerm.Length > 0)
                {
                    nodeTerm.Append(" ");
                }
                nodeTerm.Append(String.Format("Property={0}", context.Property));
                nodeTerm.Append(" ");
                // The value is quoted but not escaped, so a value containing a quote or '}' cannot
                // be read back from the path.
                nodeTerm.Append(String.Format("PropertyValue='{0}'", context.Node.GetProperty(context.Property)));
            }

            return String.Format(NodeTermStringFormat, "{", nodeTerm, "}");
        }
    }
}
