/*
 * A single selectable expansion-format option. It carries a description, the ExpansionFormatType
 * it selects and an XHTML/HTML5 flag, all fixed at construction, plus an IsChecked flag the view
 * may set.
 */
namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Views.CodeSnippets
{
	using Sollador.DataSpider.WebStudio.HtmlBuilder.Models;

	public class ExpandedFormatTypeViewModel
	{
		/// <summary>
		/// enabledXhtmlOrHtml5 defaults to true. The "no expansion" entry in
		/// SelectExpandedFormatPageViewModel passes false.
		/// </summary>
		public ExpandedFormatTypeViewModel(string description, ExpansionFormatType type, bool enabledXhtmlOrHtml5 = true)
		{
			this.Description = description;
			this.ExpansionFormatType = type;
			this.IsEnabledXhtmlOrHtml5 = enabledXhtmlOrHtml5;
		}

		public ExpansionFormatType ExpansionFormatType { get; private set; }

		public string Description { get; private set; }

		public bool IsEnabledXhtmlOrHtml5 { get; private set; }

		public bool IsChecked { get; set; }
	}
}
