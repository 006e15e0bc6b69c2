/*
 * Wizard page for choosing how a loop snippet is expanded and which HTML version it targets. Each
 * choice is written into the shared LoopCodeSnippet, the code is regenerated, and the
 * CodeSnippetText setter then refreshes the preview. For Table and SingleSheet, the preview is
 * posted to the designer service, and the file id it returns becomes the preview URI. Otherwise
 * the preview URI is cleared. OpenedCommand produces the first text.
 */
namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Views.CodeSnippets
{
	using System;
	using System.Text.RegularExpressions;
	using System.Windows.Input;

	using Sollador.DataSpider.Framework.Util;
	using Sollador.DataSpider.WebStudio.Designer.Views;
	using Sollador.DataSpider.WebStudio.HtmlBuilder.Models;
	using Sollador.DataSpider.WebStudio.Models.Communication;

	public class SelectExpandedFormatPageViewModel : DesignerBaseViewModel
	{
        private readonly HtmlBuilderContext context;
		private readonly LoopCodeSnippet snippet;
		/// <summary>
		/// Literal CSS braces are doubled because String.Format fills {0} with the snippet text.
		/// </summary>
		private static readonly string HtmlPreviewDocumentTemplate = 
			"<html>\r\n<head>\r\n<style>\r\ntable, th, td {{ border: 1px #1C79C6 solid; }}\r\ntable {{\r\nfont-size: 80%;\r\nwidth: 100%;\r\nborder-collapse: collapse;\r\n}}\r\nth {{ background-color: #ACE9FF}}\r\n</style>\r\n</head>\r\n<body>\r\n{0}\r\n</body>\r\n</html>\r\n";
		/// <summary>
		/// Static, so these instances, including their mutable IsChecked flags, are shared by every
		/// page instance.
		/// </summary>
		private static readonly ExpandedFormatTypeViewModel[] expandedFormatTypes =
			new[]
			{
				new ExpandedFormatTypeViewModel("展開せずに挿入", ExpansionFormatType.None, false),
				new ExpandedFormatTypeViewModel("テーブル形式に展開して挿入", ExpansionFormatType.Table),
				new ExpandedFormatTypeViewModel("単票形式に展開して挿入", ExpansionFormatType.SingleSheet),
			};
		private ExpandedFormatTypeViewModel selectedFormat;
		private string codeSnippetText;
		private bool xhtmlOrHtml5;
		private string htmlPreviewSourceUri;

		public SelectExpandedFormatPageViewModel(HtmlBuilderContext context, LoopCodeSnippet snippet)
            : base (context.DesignerContext)
		{
            this.snippet = snippet;
            this.context = context;
			// The None entry is selected initially, but snippet.ExpansionFormatType is not written
			// here. It changes only once SelectedFormat is set.
			this.selectedFormat = SelectExpandedFormatPageViewModel.expandedFormatTypes[0];
		}

		public string Title { get { return "繰り返し処理の展開形式の選択"; } }

		public string Description { get { return "繰り返し処理の展開形式を選択して下さい"; } }

		public string ImageUri { get { return "/WebStudio.HtmlBuilder;component/Images/ForeachLoopModel.png"; } }

		public string CodeSnippetText
		{
			get
			{
				return this.codeSnippetText;
			}
			set
			{
				if (this.codeSnippetText == value) return;
				this.codeSnippetText = value;
				NotifyPropertyChanged("CodeSnippetText");
				// The preview is refreshed only when the text actually changes.
				this.UpdateHtmlPreview();
			}
		}

		public string HtmlPreviewSourceUri
		{
			get
			{
				return this.htmlPreviewSourceUri;
			}
			set
			{
				if (this.htmlPreviewSourceUri == value) return;
				this.htmlPreviewSourceUri = value;
				this.NotifyPropertyChanged("HtmlPreviewSourceUri");
			}
		}

		public bool IsXhtmlOrHtml5
		{
			get
			{
				return this.xhtmlOrHtml5;
			}
			set
			{
				if (this.xhtmlOrHtml5 == value) return;
				this.xhtmlOrHtml5 = value;
                // true maps to Html5 and false to Html4, before the code is regenerated from the
                // updated snippet.
                this.snippet.HtmlVersion = this.xhtmlOrHtml5 ? HtmlVersion.Html5 : HtmlVersion.Html4;
				this.CodeSnippetText = this.snippet.GenerateCode();
				this.NotifyPropertyChanged("IsXhtmlOrHtml5");
			}
		}

		public ExpandedFormatTypeViewModel[] ExpandedFormatTypes
		{
			get
			{
				return SelectExpandedFormatPageViewModel.expandedFormatTypes;
			}
		}

		public ExpandedFormatTypeViewModel SelectedFormat
		{
			get
			{
				return this.selectedFormat;
			}
			set
			{
				// The type has no operator overload, so this is reference equality.
				if (this.selectedFormat == value) return;
				this.selectedFormat = value;
				// Written before regeneration so that GenerateCode sees the new expansion type.
				this.snippet.ExpansionFormatType = this.selectedFormat.ExpansionFormatType;
				NotifyPropertyChanged("SelectedFormat");
				this.UpdateCodeSnippetText();
			}
		}

		public IHighlightPattern[] HighlightPatterns { get { return this.context.ServiceContainer.GetUiService<IHtmlBuilderUiService>().HighlightPatterns; } }

		public ICommand OpenedCommand
		{
			get
			{
				// A new command instance is returned on every read.
				return new SimpleCommand()
				{
					ExecuteAction = (param) =>
					{
						this.UpdateCodeSnippetText();
					}
				};
			}
		}

		private void UpdateCodeSnippetText()
		{
			this.CodeSnippetText = this.snippet.GenerateCode();
		}

		private void UpdateHtmlPreview()
		{
			// The preview depends on the current format, not only on the text.
			var expandedFormatType = selectedFormat.ExpansionFormatType;
			if (expandedFormatType == ExpansionFormatType.Table ||
			    expandedFormatType == ExpansionFormatType.SingleSheet)
			{
				// Strips everything from a '#' to the end of its line, because '.' does not match
				// newlines. For example, "a # x\n<tr>" becomes "a \n<tr>".
				var comment = new Regex("#.*");
				var content = String.Format(HtmlPreviewDocumentTemplate, comment.Replace(this.codeSnippetText, ""));
				var request = Request.CreateCommand("pushPreviewHtml").Param("content", content).Request;
				// The callback runs when the response arrives, reading "fileId" from the first
				// result to build the preview path.
				this.StudioContext.PostCommandAsync("designerService", request, (response) =>
					{
						var fileId = response.Results[0].GetParam("fileId").Text;
						this.HtmlPreviewSourceUri = "designerService/previewHtml/" + fileId;
					},
					true, true);
			}
			else
			{
				// None, and any other format, shows no preview.
				this.HtmlPreviewSourceUri = null;
			}
		}
	}
}
