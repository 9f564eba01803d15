/*
 * An observable collection of FileInfo items, marked serializable.
 */
using System;
using System.Collections.ObjectModel;

namespace Cyravex.IO
{
    [Serializable]
    public class FileCollection : ObservableCollection<FileInfo>
    {
    }
}
