using Microsoft.Practices.Prism.Commands;
using Cyravex.Windows.Prism;

namespace Cyravex.Base.Windows.Prism.ViewModels
{
	/// <summary>
	/// Ableitbare Basis Implementierung für Editierversionen von ModuleViewmodels die den EditArea benutzen.
    /// Das Viewmodel implementiert auch die Standard Properties und Commands zur Nutzung im StandardEditArea User Control.
    /// Misst man bestimmte Typisierte Properties verfügbar machen kann um den Zugriff aus anderen Controls/ ViewModels zu vereinfachen.
	/// </summary>
	public abstract class BaseEditAreaViewModel : ViewModelBase
    {
        #region Init

        /// <summary>
        /// All eight commands are created once here and never replaced; their setters are private,
        /// so bindings keep the same instances.
        /// </summary>
        protected BaseEditAreaViewModel()
		{
			this.ChangeAccessoriesCommand = new DelegateCommand(this.OnChangeAccessoriesCommandExecute, this.OnChangeAccessoriesCommandCanExecute);
			this.ChangeModuleCommand = new DelegateCommand( this.OnChangeModuleCommandExecute, this.OnChangeModuleCommandCanExecute );
			this.CloseCommand = new DelegateCommand( this.OnCloseCommandExecute, this.OnCloseCommandCanExecute );
            this.CopyCommand = new DelegateCommand(this.OnCopyCommandExecute, this.OnCopyCommandCanExecute);
			this.DeleteCommand = new DelegateCommand( this.OnDeleteCommandExecute, this.OnDeleteCommandCanExecute );
            this.PasteCommand = new DelegateCommand(this.OnPasteCommandExecute, this.OnPasteCommandCanExecute);
			this.ShowInfoCommand = new DelegateCommand( this.OnShowInfoCommandExecute, this.OnShowInfoCommandCanExecute );
			this.ShowPropertiesCommand = new DelegateCommand( this.OnShowPropertiesCommandExecute, this.OnShowPropertiesCommandCanExecute );
		}

        #endregion

		#region Properties

        /// <summary>
        /// MetaCommand "ChangeAccessories" - Zubehör ändern()
        /// </summary>
        /// <value>
        /// DelegateCommand
        /// </value>
        public DelegateCommand ChangeAccessoriesCommand { get; private set; }

        /// <summary>
        /// Visible-Property des ChangeAccessories-Commands
        /// </summary>
        /// <value>
        /// bool
        /// </value>
        public virtual bool ChangeAccessoriesVisible
        {
            // Visibility defaults: ChangeAccessories, ChangeModule, Close and Delete are visible,
            // Copy, Paste, ShowInfo and ShowProperties hidden; override per edit area.
            get { return true; }
        }        

        /// <summary>
        /// MetaCommand "ChangeModule" - Modul wechseln
        /// </summary>
        /// <value>
        /// DelegateCommand
        /// </value>
        public DelegateCommand ChangeModuleCommand { get; private set; }

        /// <summary>
        /// Visible-Property des ChangeModule-Commands
        /// </summary>
        /// <value>
        /// bool
        /// </value>
        public virtual bool ChangeModuleVisible
		{
			get { return true; }
		}

        /// <summary>
        /// MetaCommand "Close" - Schließen
        /// </summary>
        /// <value>
        /// DelegateCommand
        /// </value>
        public DelegateCommand CloseCommand { get; private set; }
				
		/// <summary>
		/// Visible-Property des Close-Commands
		/// </summary>
		/// <value>
		/// bool
		/// </value>
		public virtual bool CloseVisible
		{
			get { return true; }
		}        

        /// <summary>
        /// MetaCommand "Copy" - Kopieren
        /// </summary>
        /// <value>
        /// DelegateCommand
        /// </value> 
        public DelegateCommand CopyCommand { get; private set; }

        /// <summary>
        /// Visible-Property des Copy-Commands
        /// </summary>
        /// <value>
        /// bool
        /// </value>
        public virtual bool CopyVisible
        {
            get { return false; }
        }

        /// <summary>
        /// MetaCommand "Delete" - Löschen
        /// </summary>
        /// <value>
        /// DelegateCommand
        /// </value> 
        public DelegateCommand DeleteCommand { get; private set; }

        /// <summary>
        /// Visible-Property des Delete-Commands
        /// </summary>
        /// <value>
        /// bool
        /// </value>
        public virtual bool DeleteVisible
		{
			get { return true; }
		}

        /// <summary>
        /// MetaCommand "Paste" - Einfügen
        /// </summary>
        /// <value>
        /// DelegateCommand
        /// </value>
        public DelegateCommand PasteCommand { get; private set; }

        /// <summary>
        /// Visible-Property des Paste-Commands
        /// </summary>
        /// <value>
        /// bool
        /// </value>
        public virtual bool PasteVisible
        {
            get { return false; }
        }

        /// <summary>
        /// MetaCommand "ShowInfo" - Details
        /// </summary>
        /// <value>
        /// DelegateCommand 
        /// </value>
        public DelegateCommand ShowInfoCommand { get; private set; }
				
		/// <summary>
		/// Visible-Property des ShowInfo-Commands
		/// </summary>
		/// <value>
		/// bool
		/// </value>
		public virtual bool ShowInfoVisible
		{
			get { return false; }
		}

        /// <summary>
        /// MetaCommand "ShowProperties" - Eigenschaften
        /// </summary>
        /// <value>
        /// DelegateCommand 
        /// </value>
        public DelegateCommand ShowPropertiesCommand { get; private set; }
				
		/// <summary>
		/// Visible-Property des ShowProperties-Commands
		/// </summary>
		/// <value>
		/// bool
		/// </value>
		public virtual bool ShowPropertiesVisible
		{
			get { return false; }
		}

		/// <summary>
		/// TextId des ChangeModuleCommands
		/// </summary>
		/// <value>
		/// string
		/// </value>
		public virtual string ChangeModuleTextId
		{
			// Text id for the change-module button; override to show a different label.
			get { return "EditArea.ChangeModule"; }
		}
        #endregion
		
	
		#region OnChangeAccessories
		/// <summary>
		/// CanExecute des ChangeAccessories-MetaCommands
		/// </summary>
		/// <returns></returns>
		public virtual bool OnChangeAccessoriesCommandCanExecute()
		{
			// All CanExecute methods default to true and all Execute methods do nothing; a visible
			// command without an override is enabled but has no effect.
			return true;
		}
		
		/// <summary>
		/// Execute des ChangeAccessories-MetaCommands
		/// </summary>
		public virtual void OnChangeAccessoriesCommandExecute()
		{
		} 
		#endregion		
		
		#region OnChangeModule
		/// <summary>
		/// CanExecute des ChangeModule-MetaCommands
		/// </summary>
		/// <returns></returns>
		public virtual bool OnChangeModuleCommandCanExecute()
		{
			return true;
		}
		
		/// <summary>
		/// Execute des ChangeModule-MetaCommands
		/// </summary>
		public virtual void OnChangeModuleCommandExecute()
		{
		} 
		#endregion
		
		
		
		#region OnClose
		/// <summary>
		/// CanExecute des Close-MetaCommands
		/// </summary>
		/// <returns></returns>
		public virtual bool OnCloseCommandCanExecute()
		{
			return true;
		}

		/// <summary>
		/// Execute des Close-MetaCommands
		/// </summary>
		public virtual void OnCloseCommandExecute()
		{
		} 
		#endregion		

        #region OnCopy
        /// <summary>
        /// CanExecute des Copy-MetaCommands
        /// </summary>
        /// <returns></returns>
        public virtual bool OnCopyCommandCanExecute()
        {
            return true;
        }

        /// <summary>
        /// Execute des Copy-MetaCommands
        /// </summary>
        public virtual void OnCopyCommandExecute()
        {
        } 
        #endregion
		
		#region OnDelete
		/// <summary>
		/// CanExecute des Delete-MetaCommands
		/// </summary>
		/// <returns></returns>
		public virtual bool OnDeleteCommandCanExecute()
		{
			return true;
		}

		/// <summary>
		/// Execute des Delete-MetaCommands
		/// </summary>
		public virtual void OnDeleteCommandExecute()
		{
		} 
		#endregion
		
		#region OnPaste
		/// <summary>
		/// CanExecute des Paste-MetaCommands
		/// </summary>
		/// <returns></returns>
		public virtual bool OnPasteCommandCanExecute()
		{
			return true;
		}

		/// <summary>
		/// Execute des Paste-MetaCommands
		/// </summary>
		public virtual void OnPasteCommandExecute()
		{
		} 
		#endregion
		
		#region OnShowInfo
		/// <summary>
		/// CanExecute des ShowInfo-MetaCommands
		/// </summary>
		/// <returns></returns>
		public virtual bool OnShowInfoCommandCanExecute()
		{
			return true;
		}

		/// <summary>
		/// Execute des ShowInfo-MetaCommands
		/// </summary>
		public virtual void OnShowInfoCommandExecute()
		{
		} 
		#endregion
		
		#region OnShowProperties
		/// <summary>
		/// CanExecute des ShowProperties-MetaCommands
		/// </summary>
		/// <returns></returns>
		public virtual bool OnShowPropertiesCommandCanExecute()
		{
			return true;
		}

		/// <summary>
		/// Execute des ShowProperties-MetaCommands
		/// </summary>
		public virtual void OnShowPropertiesCommandExecute()
		{
		} 
		#endregion
    }
}
