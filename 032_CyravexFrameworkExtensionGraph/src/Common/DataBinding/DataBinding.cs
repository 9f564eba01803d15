// XGraphExtensions names Cyravex.Common and Cyravex.Common.DataBinding in its using lines; this
// declares both namespaces, which hold no types here.
namespace Cyravex.Common.DataBinding
{
}
