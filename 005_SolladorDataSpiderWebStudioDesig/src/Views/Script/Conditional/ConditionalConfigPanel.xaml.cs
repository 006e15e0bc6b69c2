/*
 * Hosts the condition editor: Init builds a ConditionalConfigViewModel for the script and loop
 * flag and makes it the data context, and Finish asks it to compile the condition. Init must run
 * before Finish, because the view model is null until then.
 */
using System;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script.Conditional
{
	public partial class ConditionalConfigPanel : UserControl
	{
		public ConditionalConfigPanel(ScriptContent scriptContent, bool loop)
		{
			InitializeComponent();
			this.scriptContent = scriptContent;
			this.loop = loop;
		}

		public void Init()
		{
			Init(null);
		}

		public void Init(Action callback)
		{
			// Each call replaces the previous view model; the callback runs once supported
			// relations arrive.
			this.viewModel = new ConditionalConfigViewModel(this.scriptContent, this.loop, callback);
			this.DataContext = this.viewModel;
		}

		public void Finish(Action callback)
		{
			this.viewModel.UpdateProperties(callback);
		}

		#region Fields
		private ConditionalConfigViewModel viewModel;
		private readonly ScriptContent scriptContent;
		private readonly bool loop;
		#endregion

	}
}
