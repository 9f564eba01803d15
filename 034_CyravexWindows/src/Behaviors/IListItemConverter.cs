/*
 * Maps items from a master list to a target list and back.
 */
using System;

namespace Cyravex.Windows.Behaviors
{
    public interface IListItemConverter
    {
        object Convert(object masterListItem);
        object ConvertBack(object targetListItem);
    }
}
