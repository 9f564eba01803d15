/*
 * Holds the cancel callback and the flag that says whether a cancel stops the waiting popup before
 * the callback runs.
 */
using System;



namespace Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting
{

public class ProcessInformation
{

public ProcessInformation(Action cancelCallback, bool autoClose = true)
{
AutoClose = autoClose;
CancelCallback = cancelCallback;
}



public bool AutoClose { get; private set; }

public Action CancelCallback { get; private set; }

}
}
