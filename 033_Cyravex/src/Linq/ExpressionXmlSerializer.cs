using System.IO;
using System.Linq.Expressions;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace Cyravex.Linq
{
    /// <summary>
    /// Expression visitor that builds XML elements describing the nodes it visits.
    /// </summary>
    public class ExpressionXmlSerializer : ExpressionVisitor
    {
        private XDocument _doc;
        private XElement _lastAddedElement;

        /// <summary>
        /// Serializes an expression into a stream.
        /// </summary>
        /// <param name="stream">Stream into which the expression is serialized.</param>
        /// <exception cref="System.ArgumentNullException">Occurs when parameter stream is null.</exception>
        public void Serialize(Stream stream)
        {
            if (stream == null)
            {
                throw new System.ArgumentNullException("stream");
            }

            Serialize(stream, false);
        }

        /// <summary>
        /// Serializes an expression into a stream.
        /// </summary>
        /// <param name="stream">Stream into which the expression is serialized.</param>
        /// <param name="setFormatting">Determines whether the serialized output is formatted or not.</param>
        /// <exception cref="System.ArgumentNullException">Occurs when parameter stream is null.</exception>
        public void Serialize(Stream stream, bool setFormatting)
        {
            // The writer is flushed but not closed, so the caller still owns the stream.
            var writer = new XmlTextWriter(stream, Encoding.UTF8);
            if (setFormatting)
            {
                SetWriterFormatting(writer);
            }

            Serialize(writer);

            writer.Flush();
        }

        /// <summary>
        /// Serializes an expression into the specified XML writer.
        /// </summary>
        /// <param name="writer">XML writer into which the target expression is serialized.</param>
        /// <exception cref="System.ArgumentNullException">Thrown when parameter is null.</exception>
        public void Serialize(XmlWriter writer)
        {
            if (writer == null)
            {
                throw new System.ArgumentNullException("writer");
            }

            // Writes the element built for the last visited expression as the document's root.
            _doc = new XDocument(new XDeclaration("1.0", "utf-8", "yes"), _lastAddedElement);
            _doc.Save(writer);
        }

        /// <summary>
        /// Sets format and structure of the xml generated.
        /// </summary>
        /// <param name="writer">Reference to the active <see cref="System.Xml.XmlTextWriter">XmlTextWriter</see>.</param>
        protected static void SetWriterFormatting(XmlTextWriter writer)
        {
            if (writer == null)
            {
                throw new System.ArgumentNullException("writer");
            }

            writer.Formatting = System.Xml.Formatting.Indented;
            writer.Indentation = 2;
            writer.IndentChar = ' ';
        }

        /// <summary>
        /// Each visit starts a new element and makes it the parent for the binary node that
        /// follows, so only the most recent element keeps its children. Once the operands are
        /// visited, the node's own element is the current one again.
        /// </summary>
        public override Expression Visit(Expression node)
        {
            XElement Parent = new XElement("Expression");
            Parent.Add(new XElement("CanReduce", node.CanReduce));
            Parent.Add(new XElement("NodeType", node.NodeType));
            Parent.Add(new XElement("Type", node.Type));
            _lastAddedElement = Parent;
            Expression visited = base.Visit(node);
            _lastAddedElement = Parent;
            return visited;
        }

        protected override Expression VisitBinary(BinaryExpression node)
        {
            XElement Parent = new XElement("BinaryExpression");
            Parent.Add(new XElement("CanReduce", node.CanReduce));
            Parent.Add(new XElement("Conversion", node.Conversion));
            Parent.Add(new XElement("IsLifted", node.IsLifted));
            Parent.Add(new XElement("IsLiftedToNull", node.IsLiftedToNull));
            // Operands are stored as their ToString text, not as nested elements.
            Parent.Add(new XElement("Left", node.Left));
            Parent.Add(new XElement("NodeType", node.NodeType));
            Parent.Add(new XElement("Right", node.Right));
            Parent.Add(new XElement("Type", node.Type));
            _lastAddedElement.Add(Parent);

            return base.VisitBinary(node);
        }
    }
}
