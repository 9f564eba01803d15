using System;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.MigrationConsultingSupport.Auto
{
	/// <summary>
	/// Rule to create the migration consulting support article base on the setting of him is offline or not.
	/// </summary>
	public class CreateArticleAutoRule : BaseCreateArticleAutoRule
	{
		/// <summary>
		/// Insert a new fact that the rule successfully create a article
		/// </summary>
		public override void Then()
		{
			base.Then();

			// Records that the rule has run, so rules that wait for it can go on.
			MarkAsDone<CreateArticleAutoRule>();
		}

		public override Boolean When()
		{
			if (!base.When())
			{
				return false;
			}

			// Only migration consulting support devices are handled.
			return IterateDevices(D => D.DeviceTypeId == "MigrationConsultingSupport");
		}
	}
}
