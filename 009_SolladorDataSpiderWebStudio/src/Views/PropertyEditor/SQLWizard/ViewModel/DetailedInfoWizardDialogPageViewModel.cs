/*
 * Holds the detail page of the SQL wizard. The ORDER BY and WHERE view models are both created
 * here with the same SQLWizardViewModel, so they read and change one shared wizard state, and the
 * page exposes them for binding.
 */
using System.Collections.Generic;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.SQLWizard;
using Sollador.DataSpider.WebStudio.Resources.PropertyEditor.SQLWizard;
using System.ComponentModel.DataAnnotations;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.SQLWizard.ViewModel
{
	public class DetailedInfoWizardDialogPageViewModel : StudioBaseViewModel
	{
		OrderByClauseSettingControlViewModel orderByClauseSettingControlViewModel;
		WhereClauseSettingControlViewModel whereClauseSettingControlViewModel;

		/// <summary>
		/// Starts empty, and the getter hands out this same list, so callers add GROUP BY columns
		/// to it directly.
		/// </summary>
		List<ColumnInfo> groupByList;

		public DetailedInfoWizardDialogPageViewModel(StudioContext context,
			SQLWizardViewModel sqlWizardViewModel)
			: base(context)
		{
			this.orderByClauseSettingControlViewModel = new OrderByClauseSettingControlViewModel(context, sqlWizardViewModel);
			this.whereClauseSettingControlViewModel = new WhereClauseSettingControlViewModel(context, sqlWizardViewModel);

			this.groupByList = new List<ColumnInfo>();

		}

		public OrderByClauseSettingControlViewModel OrderByClauseSettingControlViewModel
		{
			get { return this.orderByClauseSettingControlViewModel; }
		}

		public WhereClauseSettingControlViewModel WhereClauseSettingControlViewModel
		{
			get { return this.whereClauseSettingControlViewModel; }
		}

		public List<ColumnInfo> GroupByList
		{
			get { return this.groupByList; }
		}
	}
}
