/*
 * Turns one article-import outcome into display text. Each concrete kind fixes a text id, and
 * ToString looks up that format string through the text provider and inserts the Mlfb as
 * placeholder {0}. There are three kinds: a duplicate Mlfb, a successfully imported Mlfb and an
 * Mlfb that was not found.
 */
using Cyravex.Text;

namespace Cyravex.SelectionTool.Program.Modules.Editions.ValueObject
{
  abstract class ImportResult
  {
    #region Constructors

    protected ImportResult(ITextProvider<string> textProvider, string formatStringId, string mlfb)
    {
      _textProvider = textProvider;
      _formatStringId = formatStringId;
      _mlfb = mlfb;
    }

    #endregion
    #region Methods

    public override string ToString()
    {
      // The format string is looked up on every call, not stored. For example, a format "{0}: x"
      // with Mlfb "A1" yields "A1: x". A format with no {0} leaves the Mlfb out.
      return string.Format(_textProvider.GetText(_formatStringId), _mlfb);
    }

    #endregion

    #region Members

    private readonly string _formatStringId;
    private readonly string _mlfb;
    private readonly ITextProvider<string> _textProvider;

    #endregion
  }

  class DuplicateMlfbError : ImportResult
  {
    #region Constructors

    public DuplicateMlfbError(ITextProvider<string> textProvider, string mlfb)
      : base(textProvider, "Editions.Articles.CSV.DuplicateMlfb", mlfb)
    {
    }

    #endregion
  }

  class SuccessfulImport : ImportResult
  {
    #region Constructors

    public SuccessfulImport(ITextProvider<string> textProvider, string mlfb)
      : base(textProvider, "Editions.Articles.CSV.SuccessfullyImportedMlfb", mlfb)
    {
    }

    #endregion
  }

  class UnknownMlfbError : ImportResult
  {
    #region Constructors

    public UnknownMlfbError(ITextProvider<string> textProvider, string mlfb)
      : base(textProvider, "Editions.Articles.CSV.MlfbNotFound", mlfb)
    {
    }

    #endregion
  }
}
