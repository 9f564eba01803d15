/*
 * Lets the user choose whether each of two fixed app modules is hidden, and writes those choices
 * back to the edition. Load builds one AppModule per listed name from the matching edition entry.
 * HasChanges compares those flags with the edition. Save replaces the edition's whole module set
 * with the current list.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.SelectionTool.Program.Modules.Editions.ValueObject;

namespace Cyravex.SelectionTool.Program.Modules.Editions.ViewModel.Edit
{
	internal sealed class ModulesViewModel : EditionEditViewModelBase
	{
		private IEnumerable<AppModule> _appModules;
		/// <summary>
		/// This list decides which modules are shown and which Save writes; edition entries for any
		/// other name are dropped on Save.
		/// </summary>
		private readonly IEnumerable<string> _replaceableAppModules = new List<string>
		{
			@"SolutionNavigation.Dc24VConfigurator",
			@"CloudShortcutButton"
		};

		public ModulesViewModel(Edition edition) : base(edition)
		{
			Load();
		}

		public IEnumerable<AppModule> AppModules
		{
			get { return _appModules; }
			set
			{
				if (Equals(value, _appModules))
					return;

				_appModules = value;
				RaisePropertyChanged(() => AppModules);
			}
		}

		public override string ViewTextId => ModulesTextId;

		public override bool HasChanges()
		{
			// Edition entries for modules no longer offered also count as changes.
			if (Edition.AppModules.Any(module => !_replaceableAppModules.Contains(module.Object)))
				return true;

			// A listed module with no edition entry counts as visible, so leaving it shown is no
			// change, while hiding it is.
			return AppModules.Any(appModule => appModule.IsHidden != (Edition.AppModules
				.FirstOrDefault(module => module.Object == appModule.Name)?.IsHidden ?? false));
		}

		public override void Load()
		{
			LoadAppModulesFromEdition();
		}

		private void LoadAppModulesFromEdition()
		{
			var appModules = new List<AppModule>();

			foreach (string replaceableAppModule in _replaceableAppModules)
			{
				HideableBusinessObject editionModule = Edition.AppModules
					.FirstOrDefault(module => module.Object == replaceableAppModule);
				bool isHidden = editionModule?.IsHidden ?? false;

				appModules.Add(new AppModule(replaceableAppModule, isHidden));
			}

			AppModules = appModules;
		}

		public override void Save()
		{
			// After Save both listed modules have an entry, hidden or not, so a later Load reads
			// back exactly these flags.
			Edition.AppModules.Clear();
			Edition.AppModules.UnionWith(AppModules.Select(appModule =>
				new HideableBusinessObject(appModule.Name, appModule.IsHidden)));
		}
	}
}
