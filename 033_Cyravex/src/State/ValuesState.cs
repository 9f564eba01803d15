/*
 * Gives a state an untyped list of values that is created as an ArrayList on first access. Reset
 * empties that list and keeps the same instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Cyravex.State
{
    public partial interface IValuesState : IState, IResetable
    {
    }

    public class ValuesState : State, IValuesState
    {
       public ValuesState()
       {
          this.Type = "ValuesState";
       }

       private IList _values;

       public IList Values
       {
          get
          {
            return this._values ?? (this._values = new ArrayList());
          }
       }

       public void Reset()
       {
           this.Values.Clear();
       }
    }
}
