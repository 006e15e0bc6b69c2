/*
 * View model behind the HTML builder editor for a single data-processing call component. It keeps
 * the component's template text in sync with the model. On every change it refreshes the used-data
 * bindings, writes the TEMPLATE property through the script service's configurator, and applies
 * that configuration asynchronously. It also supplies the input tree, the snippet command, the
 * context menu items and the palette categories that the editor and palette items call back into.
 * When IsPreviewVisible becomes true, it sends the template to the designer service and exposes
 * the returned preview address.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Project;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.HtmlBuilder.Models;
using Sollador.DataSpider.WebStudio.Designer.Views;
using Sollador.DataSpider.WebStudio.Designer.Views.Editor;
using Sollador.DataSpider.WebStudio.Designer.Views.ToolPalette;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.WebStudio.Mapper.Views.Schema;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Views.Controls.Menu;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Util;

namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Views
{
	public class HtmlBuilderEditorViewModel : DesignerBaseViewModel, IEditorViewModel, IDesignerPartViewModel, IDisposable
	{
		/// <summary>
		/// The component being edited. It supplies the initial template, title, icon and script,
		/// and it is the target of configuration applies.
		/// </summary>
		private readonly DataProcessingCallComponentModel htmlAdapterComponent;
		private readonly ProjectModel project;

		private readonly HtmlBuilderTreeViewModel inputTreeViewModel;

		/// <summary>
		/// Shared by the UI service, the input tree, the snippet command and every add-input
		/// command built here.
		/// </summary>
		private readonly HtmlBuilderContext htmlBuilderContext;
		/// <summary>
		/// One binding for each used-data kind: components, script variables and property
		/// variables. All of them are refreshed whenever the template changes.
		/// </summary>
		private readonly UsedDataPropertyBinding[] bindings;
		private readonly DataProcessingOperationPropertyConfigurator propertyConfigurator;

		public HtmlBuilderEditorViewModel(DesignerContext designerContext, DataProcessingCallComponentModel htmlAdapterComponent, ProjectModel project)
			: base(designerContext)
		{
			this.htmlBuilderContext = new HtmlBuilderContext(designerContext, htmlAdapterComponent);
			// Registered before anything else uses the context, because HighlightPatterns looks
			// this service up again on every read.
			this.htmlBuilderContext.ServiceContainer.RegisterUiService<IHtmlBuilderUiService>(new HtmlBuilderUiService(htmlBuilderContext, htmlAdapterComponent));

			this.htmlAdapterComponent = htmlAdapterComponent;
			this.project = project;

			var clipboardService = designerContext.GetService<IClipboardService>();
			// The input tree's clipboard is a wrapper around the shared mapping-tree clipboard
			// from the clipboard service.
			var inputTreeClipboard = new DelegateClipboard<ICopyableItemContainer<MappingTreeNodeViewModel>, MappingTreeNodeViewModel>(clipboardService.GetMappingTreeClipboard());
			this.inputTreeViewModel = new HtmlBuilderTreeViewModel(this.htmlBuilderContext, htmlAdapterComponent, inputTreeClipboard);

			// Assigned to the field directly, bypassing the setter, so loading the editor does not
			// apply configuration or raise change notifications.
			this.velocityTemplate = ((SimpleProperty)htmlAdapterComponent.GetProperty("TEMPLATE")).Value;

			var scriptService = designerContext.GetService<IScriptService>();
			this.propertyConfigurator = (DataProcessingOperationPropertyConfigurator)scriptService.CreatePropertyConfigurator(htmlAdapterComponent);

			this.bindings = new[]
				{
					new UsedDataPropertyBinding(UsedDataItemDefinition.UsedDataComponentDefinition, this.propertyConfigurator),
					new UsedDataPropertyBinding(UsedDataItemDefinition.UsedScriptVariableDefinition, this.propertyConfigurator),
					new UsedDataPropertyBinding(UsedDataItemDefinition.UsedPropertyVariableDefinition, this.propertyConfigurator),
				};

			// This must run before commandItems is built, because those menu items read the
			// InsertCodeSnippetCommand property. That property returns this field, which would
			// still be null if the order were reversed.
			this.insertCodeSnippetCommand = new InsertCodeSnippetCommand(this.htmlBuilderContext);
			// Context menu entries. The add-input item takes its own AddInputDataCommand instance,
			// and the snippet items pass hints built with null or empty arguments.
			this.commandItems = new IMenuItemViewModel[]
				{
					new CommandMenuItemViewModel("入力データの追加", this.AddInputDataCommand, null),
					new MenuSeparatorViewModel(),
					new CommandMenuItemViewModel("スクリプト変数の挿入", this.InsertCodeSnippetCommand, new ScriptVariableCodeSnippetHint(null)),
					new CommandMenuItemViewModel("コンポーネント変数の挿入", this.InsertCodeSnippetCommand, new ComponentVariableCodeSnippetHint("", "")),
					new MenuSeparatorViewModel(),
					new CommandMenuItemViewModel("繰り返し処理の挿入", this.InsertCodeSnippetCommand, new LoopCodeSnippetHint(null)),
					new CommandMenuItemViewModel("繰り返し処理で囲む", this.InsertCodeSnippetCommand, new SurroundingLoopCodeSnippetHint(null)),
					new MenuSeparatorViewModel(),
					new CommandMenuItemViewModel("条件分岐処理の挿入", this.InsertCodeSnippetCommand, new ConditionCodeSnippetHint(null)),
					new CommandMenuItemViewModel("条件分岐処理で囲む", this.InsertCodeSnippetCommand, new SurroundingConditionCodeSnippetHint(null)),
				};
		}

		public void Initialize()
		{ }

		public void Dispose()
		{ }

		public HtmlBuilderContext HtmlBuilderContext
		{
			get { return this.htmlBuilderContext; }
		}

		public string Title
		{
			get { return this.htmlAdapterComponent.Name; }
		}

		public string IconUri
		{
			get { return this.htmlAdapterComponent.IconUri.ToString(); }
		}

		public DataModel RelatedModel
		{
			get { return this.htmlAdapterComponent; }
		}

		public EditorType EditorType
		{
			get { return EditorType.HTMLBuilder; }
		}

		public ProjectModel Project
		{
			get { return this.project; }
		}

		public ScriptContent Script
		{
			get { return this.htmlAdapterComponent.Script; }
		}

		public EditorCanvasViewModel CanvasViewModel
		{
			get { return null; }
		}

		public MappingTreeViewModel InputTreeViewModel
		{
			get { return this.inputTreeViewModel; }
		}

		private readonly InsertCodeSnippetCommand insertCodeSnippetCommand;
		public InsertCodeSnippetCommand InsertCodeSnippetCommand
		{
			get { return this.insertCodeSnippetCommand; }
		}

		public AddInputDataCommand AddInputDataCommand
		{
			// A new command is built on every read, so callers never share an instance.
			get { return new AddInputDataCommand(this.HtmlBuilderContext, this.htmlAdapterComponent); }
		}

		public IHighlightPattern[] HighlightPatterns
		{
			get { return this.htmlBuilderContext.ServiceContainer.GetUiService<IHtmlBuilderUiService>().HighlightPatterns; }
		}

		private IEnumerable commandItems;
		public IEnumerable CommandItems
		{
			get { return this.commandItems; }
			private set
			{
				if (this.commandItems == value)
				{
					return;
				}

				this.commandItems = value;
				NotifyPropertyChanged("CommandItems");
			}
		}

		private string velocityTemplate;
		public string VelocityTemplate
		{
			get { return this.velocityTemplate; }
			// Unchanged values are ignored. Otherwise the new text goes to every binding, then to
			// the configurator's TEMPLATE property, and then the configuration is applied to the
			// component asynchronously. The configurator must expose a property named TEMPLATE, or
			// First throws. A failed apply is reported through UserNotification, while success is
			// silent.
			set
			{
				if (this.velocityTemplate == value)
				{
					return;
				}

				this.velocityTemplate = value;
				foreach (var binding in this.bindings)
				{
					binding.UpdateVelocityTemplate(this.velocityTemplate);
				}
				((SimpleProperty)propertyConfigurator.GetProperties().First(prop => prop.Name == "TEMPLATE")).Value = this.velocityTemplate;
				propertyConfigurator.ApplyConfigAsync(htmlAdapterComponent, true,
				                                      exception =>
				                                      	{
				                                      		if (exception != null)
				                                      		{
																UserNotification.Error(exception);
				                                      		}
				                                      	});

				NotifyPropertyChanged("VelocityTemplate");
			}
		}

		private string selectedText;
		public string SelectedText
		{
			get { return this.selectedText; }
			// Passing the selection to the snippet command gives it the current selection at the
			// moment it runs.
			set
			{
				if (this.selectedText == value)
				{
					return;
				}

				this.selectedText = value;
				this.InsertCodeSnippetCommand.SelectedText = this.selectedText;
				NotifyPropertyChanged("SelectedText");
			}
		}

		private bool isPreviewVisible;
		public bool IsPreviewVisible
		{
			get { return this.isPreviewVisible; }
			// Only a change to true sends a request, and each such change sends a new one, while
			// switching to false just notifies. The request carries the current template as
			// content. The reply's first result supplies a fileId, so a fileId of "42" gives
			// "designerService/previewHtml/42".
			set
			{
				if (this.isPreviewVisible == value)
				{
					return;
				}

				this.isPreviewVisible = value;
				NotifyPropertyChanged("IsPreviewVisible");

				if (this.isPreviewVisible)
				{
					var request = Request.CreateCommand("pushPreviewHtml")
						.Param("content", this.VelocityTemplate).Request;
					StudioContext.PostCommandAsync("designerService", request, response =>
						{
							PreviewSourceUri = "designerService/previewHtml/" + response.Results[0].GetParam("fileId").Text;
						}, true, true);
				}
			}
		}

		private string previewSourceUri;
		public string PreviewSourceUri
		{
			get { return this.previewSourceUri; }
			set
			{
				if (this.previewSourceUri == value)
				{
					return;
				}

				this.previewSourceUri = value;
				NotifyPropertyChanged("PreviewSourceUri");
			}
		}

		public Clipboard<ICopyableItemContainer<IconViewModel>, IconViewModel> Clipboard { get; set; }

		public void SetupCommands(IMenuProvider provider)
		{ }

		public void SetupExtensionMenuCommands(IMenuProvider provider)
		{ }

		/// <summary>
		/// Raises the change notification without replacing the list, so bound menus read
		/// CommandItems again.
		/// </summary>
		public void NotifyCommandItemsChanged()
		{
			NotifyPropertyChanged("CommandItems");
		}

		/// <summary>
		/// A null callback is ignored. Otherwise one category is built with three subcategories.
		/// The first holds the add-input item, the second the HTML and HTML5 template snippets, and
		/// the third the loop and condition snippets. The result is handed to the callback
		/// synchronously.
		/// </summary>
		public void LoadToolPaletteItemCategories(Action<List<PaletteItemCategoryViewModel>> loaded)
		{
			if (loaded == null)
			{
				return;
			}

			var categories = new List<PaletteItemCategoryViewModel>();
			var mainCategory = new PaletteItemCategoryViewModel("基本");

			var inputSubCategory = new PaletteItemSubCategoryViewModel("入力データ", false);
			inputSubCategory.AddPaletteItem(new AddInputDataPaletteItemViewModel(this));
			mainCategory.AddSubCategory(inputSubCategory);

			var templateSubCategory = new PaletteItemSubCategoryViewModel("HTMLテンプレート", false);
			templateSubCategory.AddPaletteItem(new InsertCodeSnippetPaletteItemViewModel(this, new HtmlTemplateCodeSnippetHint()));
			templateSubCategory.AddPaletteItem(new InsertCodeSnippetPaletteItemViewModel(this, new Html5TemplateCodeSnippetHint()));
			mainCategory.AddSubCategory(templateSubCategory);
			var logicSubCategory = new PaletteItemSubCategoryViewModel("ロジック", false);
			logicSubCategory.AddPaletteItem(new InsertCodeSnippetPaletteItemViewModel(this, new LoopCodeSnippetHint(null)));
			logicSubCategory.AddPaletteItem(new InsertCodeSnippetPaletteItemViewModel(this, new ConditionCodeSnippetHint(null)));
			mainCategory.AddSubCategory(logicSubCategory);

			categories.Add(mainCategory);
			loaded(categories);
		}
	}
}
