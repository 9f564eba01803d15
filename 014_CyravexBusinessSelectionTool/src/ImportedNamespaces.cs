// Declares namespaces that files of this part import while using none of their members; they hold
// no types here: Cyravex.Business.Data (Model/DeviceType.cs, Model/ProductStatus.cs), Cyravex.Business.Selection
// and Cyravex.Business.SelectionTool.Extensions (Model/IdentifiableAssociationHelper.cs), Cyravex.Configuration
// (Services/Editions/Edition.cs), Cyravex.Linq.Expressions (Model/ArticleConnection.cs,
// Model/IdentifiableAssociationHelper.cs), Cyravex.Serialization (Model/HwConfigImportDevice.cs), Cyravex.Utilities
// (Model/CatalogItem.cs), Cyravex.Business.SelectionTool.Model.OntologyClass (Helper/UnknownDeviceTypeNetworking.cs)
// and Cyravex.Business.SelectionTool.Model.Sorter (Model/Network/NetworkHelper.cs).
namespace Cyravex.Business.Data
{
}

namespace Cyravex.Business.Selection
{
}

namespace Cyravex.Business.SelectionTool.Extensions
{
}

namespace Cyravex.Configuration
{
}

namespace Cyravex.Linq.Expressions
{
}

namespace Cyravex.Serialization
{
}

namespace Cyravex.Utilities
{
}

namespace Cyravex.Business.SelectionTool.Model.OntologyClass
{
}

namespace Cyravex.Business.SelectionTool.Model.Sorter
{
}
