using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Cyravex.Talnedor.Base.UserSelection.Engine.Tests")]
