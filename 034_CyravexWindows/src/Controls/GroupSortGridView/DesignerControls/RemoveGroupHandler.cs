namespace Cyravex.Windows.Controls.GroupSortGridView.DesignerControls
{
    /// <summary>
    /// Delegat für das entfernen einer Gruppe
    /// </summary>
    /// <param name="groupName">Name der Gruppe die entfernt werden soll</param>
    public delegate void RemoveGroupHandler(string groupName);
}
