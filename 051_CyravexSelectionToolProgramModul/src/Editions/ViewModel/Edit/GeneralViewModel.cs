/*
 * Holds editable copies of an edition's author, description, name, version and modification time
 * for a form. Load copies them from the Edition, and Save writes back all except the modification
 * time. HasChanges compares the same four fields as Save, and a change of Name is also announced
 * through NameChanged.
 */
using System;
using System.Linq.Expressions;
using Cyravex.Business.SelectionTool.Services.Editions;

namespace Cyravex.SelectionTool.Program.Modules.Editions.ViewModel.Edit
{
    internal sealed class GeneralViewModel : EditionEditViewModelBase
    {
        #region Fields

        private string _author;
        private string _description;
        private string _modifiedDateTime;
        private string _name;
        private string _version;

        #endregion

        public GeneralViewModel(Edition edition) : base(edition)
        {
            Load();
        }

        #region Events

        /// <summary>
        /// Raised with the new name after the property notification, and only when Name really
        /// changes; the call from Load in the constructor runs before any handler can be attached.
        /// </summary>
        public event Action<string> NameChanged;

        #endregion

        #region Properties

        public string Author
        {
            get { return _author; }
            set
            {
                if (value == _author) return;
                _author = value;
                RaisePropertyChanged(() => Author);
            }
        }

        public string Description
        {
            get { return _description; }
            set
            {
                if (value == _description) return;
                _description = value;
                RaisePropertyChanged(() => Description);
            }
        }

        /// <summary>
        /// Loaded from the edition but never saved or compared in HasChanges, so editing it never
        /// counts as a change.
        /// </summary>
        public string ModifiedDateTime
        {
            get { return _modifiedDateTime; }
            set
            {
                if (value == _modifiedDateTime) return;
                _modifiedDateTime = value;
                RaisePropertyChanged(() => ModifiedDateTime);
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                if (value == _name) return;
                _name = value;
                RaisePropertyChanged(() => Name);
                if (NameChanged != null)
                {
                    NameChanged(value);
                }
            }
        }

        public string Version
        {
            get { return _version; }
            set
            {
                if (value == _version) return;
                _version = value;
                RaisePropertyChanged(() => Version);
            }
        }

        public override string ViewTextId
        {
            get { return GeneralTextId; }
        }

        #endregion

        /// <summary>
        /// String comparison is by value, and null differs from an empty string, so clearing a
        /// field that was null in the edition counts as a change.
        /// </summary>
        public override bool HasChanges()
        {
            return Edition.Author != Author ||
                   Edition.Version != Version ||
                   Edition.Description != Description ||
                   Edition.Name != Name;
        }

        public override void Load()
        {
            Author = Edition.Author;
            Description = Edition.Description;
            Name = Edition.Name;
            Version = Edition.Version;
            ModifiedDateTime = Edition.ModifiedDateTime;
        }

        /// <summary>
        /// Copies only the four fields that HasChanges compares.
        /// </summary>
        public override void Save()
        {
            Edition.Author = Author;
            Edition.Description = Description;
            Edition.Name = Name;
            Edition.Version = Version;
        }
    }
}
