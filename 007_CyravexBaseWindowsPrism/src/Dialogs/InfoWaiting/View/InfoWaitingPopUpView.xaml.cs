/*
 * Code-behind for the waiting popup window; it only loads the window's markup.
 */
using System.Windows;



namespace Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting.View
{
public partial class InfoWaitingPopUpView : Window
{

public InfoWaitingPopUpView()
{
InitializeComponent();
}





}
}
