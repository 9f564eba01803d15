using System.Runtime.CompilerServices;

// Until the locale component exists the tests build the database service from its cache groups.
[assembly: InternalsVisibleTo("Cyravex.SelectionTool.Platform.Tests")]
[assembly: InternalsVisibleTo("Cyravex.SelectionTool.Business.Rules.Tests")]
[assembly: InternalsVisibleTo("Cyravex.Business.SelectionTool.Migration.Tests")]
[assembly: InternalsVisibleTo("Cyravex.Talnedor.Base.UserSelection.Engine.Tests")]
[assembly: InternalsVisibleTo("Cyravex.SelectionTool.Business.Calculation.Tests")]
[assembly: InternalsVisibleTo("Cyravex.SelectionTool.Business.Filters.Tests")]
