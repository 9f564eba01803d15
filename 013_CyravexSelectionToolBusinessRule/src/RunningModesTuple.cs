/*
 * Pair of master and slave running-mode flags. Both are set only by the constructor; a default
 * instance has both false.
 */
using System.Diagnostics;

namespace Cyravex.SelectionTool.Business.Rules
{
  [DebuggerDisplay(value: "Master={Master}, Slave={Slave}")]
  public struct RunningModesTuple
  {
    public RunningModesTuple(bool master, bool slave)
    {
      Master = master;
      Slave = slave;
    }
    public bool Master { get; private set; }
    public bool Slave { get; private set; }
  }
}
