/*
 * Code-behind for the HTML builder editor, a text box for a template plus a tab control.
 * Dependency properties receive the view model's snippet and add-input commands, highlight
 * patterns, template and selection. Snippets come from three places: a single dropped tree item, a
 * context menu built when a tree drop carries several hints, and dropped palette items. Each one
 * is routed through InsertCodeSnippetCommand. The command's InsertCodeSnippetRequested event then
 * splices the resulting text into the text box at its selection. Changing tabs turns the view
 * model's preview on or off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Sollador.DataSpider.WebStudio.Designer.Views;
using Sollador.DataSpider.WebStudio.Designer.Views.ToolPalette;
using Sollador.DataSpider.WebStudio.Designer.Views.Editor;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Views.Controls.Menu;
using Sollador.DataSpider.WebStudio.Mapper.Views.Schema;
using Infragistics.DragDrop;

namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Views
{
	public partial class HtmlBuilderEditor : UserControl, IEditor, IDisposable, IToolPaletteItemDropTarget
	{
		public IHighlightPattern[] HighlightPatterns
		{
			get { return (IHighlightPattern[])GetValue(HighlightPatternsProperty); }
			set { SetValue(HighlightPatternsProperty, value); }
		}

		/// <summary>
		/// Its change callback receives the new pattern array.
		/// </summary>
		public static readonly DependencyProperty HighlightPatternsProperty =
			DependencyProperty.Register("HighlightPatterns", typeof(IHighlightPattern[]), typeof(HtmlBuilderEditor),
			new PropertyMetadata((d, e) => ((HtmlBuilderEditor)d).OnHighlightPatternsPropertyChanged((IHighlightPattern[])e.NewValue)));
		
		public string VelocityTemplate
		{
			get { return (string)GetValue(VelocityTemplateProperty); }
			set { SetValue(VelocityTemplateProperty, value); }
		}

		public static readonly DependencyProperty VelocityTemplateProperty =
			DependencyProperty.Register("VelocityTemplate", typeof(string), typeof(HtmlBuilderEditor),
			new PropertyMetadata((d, e) => ((HtmlBuilderEditor)d).OnVelocityTemplatePropertyChanged((string)e.NewValue)));
		
		public System.Windows.Input.ICommand InsertCodeSnippetCommand
		{
			get { return (System.Windows.Input.ICommand)GetValue(InsertCodeSnippetCommandProperty); }
			set { SetValue(InsertCodeSnippetCommandProperty, value); }
		}

		/// <summary>
		/// Whenever a new command value is assigned, the change callback subscribes this editor to
		/// that command's InsertCodeSnippetRequested event. That subscription is the only path by
		/// which snippet text reaches the text box.
		/// </summary>
		public static readonly DependencyProperty InsertCodeSnippetCommandProperty =
			DependencyProperty.Register("InsertCodeSnippetCommand", typeof(InsertCodeSnippetCommand), typeof(HtmlBuilderEditor),
			new PropertyMetadata((d, e) => ((HtmlBuilderEditor)d).OnInsertCodeSnippetCommandChanged((InsertCodeSnippetCommand)e.NewValue)));
		
		public AddInputDataCommand AddInputDataCommand
		{
			get { return (AddInputDataCommand)GetValue(AddInputDataCommandProperty); }
			set { SetValue(AddInputDataCommandProperty, value); }
		}

		/// <summary>
		/// No change callback is registered. The value is only read when an add-input palette item
		/// is dropped, and it is skipped there while it is null.
		/// </summary>
		public static readonly DependencyProperty AddInputDataCommandProperty =
			DependencyProperty.Register("AddInputDataCommand", typeof(AddInputDataCommand), typeof(HtmlBuilderEditor), new PropertyMetadata(null));

		public string SelectedText
		{
			get { return (string)GetValue(SelectedTextProperty); }
			set { SetValue(SelectedTextProperty, value); }
		}

		/// <summary>
		/// Written from the text box selection in OnTextBoxSelectionChanged.
		/// </summary>
		public static readonly DependencyProperty SelectedTextProperty =
			DependencyProperty.Register("SelectedText", typeof(string), typeof(HtmlBuilderEditor), new PropertyMetadata(null));

		public HtmlBuilderEditor()
		{
			this.InitializeComponent();

			// Tab changes drive the view model's IsPreviewVisible flag, which requests a server
			// preview when it becomes true.
			this.Tab.SelectionChanged += OnTabSelectionChanged;
			this.TextBox.TextChanged += WebStudio.Views.Controls.TextBoxInputHelper.NewHandler();
		}

		public void Dispose()
		{ }

		public EditorCanvas Canvas
		{
			// This editor has no EditorCanvas, so IEditor.Canvas returns null.
			get { return null; }
		}

		public IEditorViewModel ViewModel
		{
			// The view model is this control's DataContext, read as an HtmlBuilderEditorViewModel.
			get { return ControlUtil.CastDataContext<HtmlBuilderEditorViewModel>(this); }
		}
		
		public void Activate()
		{ }

		private void OnTabSelectionChanged(object sender, SelectionChangedEventArgs selectionChangedEventArgs)
		{
			// Index 1 turns the preview on, and every other index turns it off.
			if (this.Tab.SelectedIndex == 1)
			{
				((HtmlBuilderEditorViewModel)this.ViewModel).IsPreviewVisible = true;
			}
			else
			{
				((HtmlBuilderEditorViewModel)this.ViewModel).IsPreviewVisible = false;
			}
		}

		/// <summary>
		/// Drop data is expected to be an ICodeSnippetHint array. An empty array does nothing, and
		/// one hint is inserted at once. With several hints, a temporary context menu is opened at
		/// the drop point. In that menu a null entry becomes a separator, and each other hint
		/// becomes an item that runs InsertCodeSnippetCommand with that hint. For example, [a,
		/// null, b] gives a, separator, b, separator, then a cancel item whose action is empty.
		/// </summary>
		private void OnInputTreeItemDrop(object sender, DropEventArgs e)
		{
			var snippetViewModels = (ICodeSnippetHint[]) e.Data;
			if (snippetViewModels.Length == 1)
			{
				this.InsertCodeSnippetCommand.Execute(snippetViewModels[0]);
			}
			else if (snippetViewModels.Length > 1)
			{
				List<IMenuItemViewModel> viewModels = new List<IMenuItemViewModel>();
				foreach (var viewModel in snippetViewModels)
				{
					if (viewModel == null)
					{
						viewModels.Add(new MenuSeparatorViewModel());
					}
					else
					{
						viewModels.Add(new CommandMenuItemViewModel(viewModel.Title, this.InsertCodeSnippetCommand, viewModel));
					}
				}
				viewModels.Add(new MenuSeparatorViewModel());
				viewModels.Add(new CommandMenuItemViewModel("取り消し", (param) => { }));
				// The text box's current menu items are saved here, and the callback given to Open
				// puts them back. This keeps the temporary drop menu from replacing the text box's
				// usual menu.
				var currentItems = CommandContextMenu.GetCommandItems(TextBox);
				CommandContextMenu.SetCommandItems(TextBox, viewModels.ToArray());
				CommandContextMenu.Open(TextBox, e.GetPosition(TextBox), () => CommandContextMenu.SetCommandItems(TextBox, currentItems));
			}
		}

		private void OnInsertCodeSnippetCommandChanged(InsertCodeSnippetCommand insertCodeSnippetCommand)
		{
			insertCodeSnippetCommand.InsertCodeSnippetRequested += OnInsertCodeSnippetRequested;
		}

		/// <summary>
		/// Replaces the current selection with the snippet text, keeping the text before
		/// SelectionStart and after the selection's end. For example, with "abcdef", SelectionStart
		/// 2, SelectionLength 2 and snippet "X", the result is "ab" + "X" + "ef" = "abXef". With no
		/// selection the snippet is simply inserted at the caret.
		/// </summary>
		private void OnInsertCodeSnippetRequested(object sender, EventArgs<string> args)
		{
			this.TextBox.Text = this.TextBox.Text.Substring(0, this.TextBox.SelectionStart) + args.Arg + this.TextBox.Text.Substring(this.TextBox.SelectionStart + this.TextBox.SelectionLength);
		}

		private void OnTreeItemDragLeave(object sender, DragDropEventArgs e)
		{ }

		private void OnTreeItemDragOver(object sender, DragDropMoveEventArgs e)
		{
			// Gives the text box focus while a tree item is dragged over it, so that the text box
			// is the active control when the drop lands.
			this.TextBox.Focus();
		}

		private void OnHighlightPatternsPropertyChanged(IHighlightPattern[] highlightPatterns)
		{
			foreach (var pattern in highlightPatterns)
			{ }
		}
		
		private void OnVelocityTemplatePropertyChanged(string velocityTemplate)
		{ }

		/// <summary>
		/// The two checks are independent, and a drop only does something when the matching command
		/// is set. A snippet palette item passes its own hint to the command, while an add-input
		/// item runs with a null parameter.
		/// </summary>
		public void OnToolPaletteItemDropped(PalletItemDropEventArgs e)
		{
			if (e.PaletteItem is InsertCodeSnippetPaletteItemViewModel && this.InsertCodeSnippetCommand != null)
			{
				this.InsertCodeSnippetCommand.Execute(((InsertCodeSnippetPaletteItemViewModel) e.PaletteItem).CodeSnippetHint);
			}
			if (e.PaletteItem is AddInputDataPaletteItemViewModel && this.AddInputDataCommand != null)
			{
				this.AddInputDataCommand.Execute(null);
			}
		}

		public void OnToolPaletteItemDragOver(PalletItemDragEventArgs e)
		{
			this.TextBox.Focus();
		}

		private void OnTextBoxSelectionChanged(object sender, RoutedEventArgs e)
		{
			// SelectionLength 0 yields an empty string, not null.
			this.SelectedText = this.TextBox.Text.Substring(this.TextBox.SelectionStart, this.TextBox.SelectionLength);
		}
	}
}
