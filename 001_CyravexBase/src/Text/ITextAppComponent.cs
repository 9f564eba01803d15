/*
 * A disposable string text provider that also looks up text for enum values.
 */
using System;
using Cyravex.Text;

namespace Cyravex.Base.Text
{
    public interface ITextAppComponent : ITextProvider<string>, IDisposable
    {
        string GetText(Enum enumValue, string splitter = "_");
    }
}
