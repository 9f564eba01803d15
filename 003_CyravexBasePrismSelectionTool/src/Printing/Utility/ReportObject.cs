/*
 * Pairs an identifiable with its report bookmark and a list of child entries, forming a tree.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Stimulsoft.Report.Components;

namespace Cyravex.Base.Prism.SelectionTool.Printing.Utility
{
  public class ReportObject
  {
    #region Constructors

    public ReportObject(Identifiable identifiable, StiBookmark bookmark)
    {
      Identifiable = identifiable;
      Bookmark = bookmark;
    }

    #endregion Constructors

    #region Properties

    public Identifiable Identifiable { get; set; }
    public StiBookmark Bookmark { get; set; }
    /// <summary>
    /// Not set by the constructor, so it stays null until assigned.
    /// </summary>
    public List<ReportObject> Children { get; set; }

    #endregion Properties
  }
}
