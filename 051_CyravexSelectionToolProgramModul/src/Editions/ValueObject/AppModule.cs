/*
 * Holds a module name and whether it is hidden. Both are set by the constructor and stay settable,
 * and neither setter raises a property-change notification.
 */
using Cyravex.ComponentModel;

namespace Cyravex.SelectionTool.Program.Modules.Editions.ValueObject
{
  class AppModule : NotificationObject
  {
    #region Constructors

    public AppModule(string name, bool isHidden)
    {
      Name = name;
      IsHidden = isHidden;
    }

    #endregion

    public bool IsHidden
    {
      get;
      set;
    }

    public string Name
    {
      get;
      set;
    }
  }
}
