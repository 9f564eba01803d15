// Declares the namespace Cyravex.Helpers.Extensions, which src/IO/DirectoryConstants.cs and
// src/Graph/IXNode.cs import while using none of its members; it holds no types.
namespace Cyravex.Helpers.Extensions
{
}
