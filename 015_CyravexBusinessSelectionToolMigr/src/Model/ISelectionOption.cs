/*
 * Selectable identifiable option with a flag marking whether it is an article option.
 */
using System;
using Cyravex.ComponentModel;

namespace Cyravex.Business.SelectionTool.Migration.Model
{
    public interface ISelectionOption : IIdentifiable, INotifyObjectChanged, IDisposable, ISelectable
    {
        bool IsArticleOption { get; set; }
    }
}
