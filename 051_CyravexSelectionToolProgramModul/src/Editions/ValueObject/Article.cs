/*
 * Pairs an article's Mlfb string with a nullable hidden flag, so null, true and false are all
 * possible states.
 */
namespace Cyravex.SelectionTool.Program.Modules.Editions.ValueObject
{
  class Article
  {
    #region Constructors

    public Article(string mlfb, bool? isHidden)
    {
      Mlfb = mlfb;
      IsHidden = isHidden;
    }

    #endregion

    public bool? IsHidden
    {
      get;
      set;
    }

    public string Mlfb
    {
      get;
      set;
    }
  }
}
