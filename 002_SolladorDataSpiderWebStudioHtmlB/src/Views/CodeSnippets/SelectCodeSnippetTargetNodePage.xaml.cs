/*
 * Shows the wizard page where the user picks a target node from a mapping tree and sees a
 * syntax-highlighted preview of the generated code snippet. A tree selection is written to
 * SelectedNode. Whoever supplies the snippet sets CodeSnippetText, which redraws the preview and
 * decides whether Next and Finish are available. HighlightPatterns feeds colouring rules into a
 * highlighter bound to the preview box. OpenedCommand lets the caller run work each time the page
 * is opened.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Mapper.Views.Schema;
using Sollador.DataSpider.WebStudio.HtmlBuilder.Models;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;
using System.Collections.Generic;
using System.Windows.Input;

namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Views.CodeSnippets
{
    public partial class SelectCodeSnippetTargetNodePage : WizardDialogPage
    {
        /// <summary>
        /// Set only from the tree's selection handler below, and stays null until the user picks a
        /// node.
        /// </summary>
        public static readonly DependencyProperty SelectedNodeProperty = DependencyProperty.Register(
            "SelectedNode",
            typeof(MappingTreeNodeViewModel),
            typeof(SelectCodeSnippetTargetNodePage),
            new PropertyMetadata(null)
            );

        /// <summary>
        /// This metadata constructor takes only a callback, so the default is null. The callback
        /// fires only when the value actually changes, so assigning the same string again neither
        /// redraws the preview nor re-evaluates the buttons.
        /// </summary>
        public static readonly DependencyProperty CodeSnippetTextProperty = DependencyProperty.Register(
            "CodeSnippetText",
            typeof(string),
            typeof(SelectCodeSnippetTargetNodePage),
            new PropertyMetadata(
                delegate (DependencyObject d, DependencyPropertyChangedEventArgs e)
                {
                    var page = (SelectCodeSnippetTargetNodePage)d;
                    page.OnCodeSnippetTextPropertyChanged((string)e.NewValue);
                }
            ));

        /// <summary>
        /// Each assigned collection is handed to the highlighter pattern by pattern.
        /// </summary>
        public static readonly DependencyProperty HighlightPatternsProperty = DependencyProperty.Register(
            "HighlightPatterns",
            typeof(IEnumerable<IHighlightPattern>),
            typeof(SelectCodeSnippetTargetNodePage),
            new PropertyMetadata(
                null,
                delegate (DependencyObject d, DependencyPropertyChangedEventArgs e)
                {
                    var page = (SelectCodeSnippetTargetNodePage)d;
                    page.OnHighlightPatternsPropertyChanged((IEnumerable<IHighlightPattern>)e.NewValue);
                }
            ));

        /// <summary>
        /// Run with a null parameter whenever the page raises Opened; when it is null, opening the
        /// page does nothing extra.
        /// </summary>
        public static readonly DependencyProperty OpenedCommandProperty = DependencyProperty.Register(
            "OpenedCommand",
            typeof(ICommand),
            typeof(SelectCodeSnippetTargetNodePage),
            new PropertyMetadata(null)
            );

        private readonly SyntaxHighlighter highlighter;

        public SelectCodeSnippetTargetNodePage()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because PreviewTextBox only exists once the XAML
            // has been loaded.
            highlighter = new SyntaxHighlighter(PreviewTextBox);
            TreePanel.SelectionChanged += OnTreeItemSelectionChanged;

            Opened += delegate
            {
                if (OpenedCommand != null)
                {
                    OpenedCommand.Execute(null);
                }
            };

            // Forces the tree's scroll area to lay out left to right, whatever flow direction it
            // would otherwise inherit.
            TreePanel.ScrollViewer.FlowDirection = FlowDirection.LeftToRight;
        }

        public MappingTreeNodeViewModel SelectedNode
        {
            get { return (MappingTreeNodeViewModel)GetValue(SelectedNodeProperty); }
            set { SetValue(SelectedNodeProperty, value); }
        }

        public string CodeSnippetText
        {
            get { return (string)GetValue(CodeSnippetTextProperty); }
            set { SetValue(CodeSnippetTextProperty, value); }
        }

        public IEnumerable<IHighlightPattern> HighlightPatterns
        {
            get { return (IEnumerable<IHighlightPattern>)GetValue(HighlightPatternsProperty); }
            set { SetValue(HighlightPatternsProperty, value); }
        }

        public ICommand OpenedCommand
        {
            get { return (ICommand)GetValue(OpenedCommandProperty); }
            set { SetValue(OpenedCommandProperty, value); }
        }

        public override void InitButtons()
        {
            // Next and Finish start disabled, and only a non-empty CodeSnippetText turns them on.
            IsNextEnabled = false;
            IsFinishEnabled = false;
            IsCancelEnabled = true;
        }

        private void OnTreeItemSelectionChanged(object sender, SelectionChangedEventArgs selectionChangedEventArgs)
        {
            // A change that only removes items leaves SelectedNode as it was. When several items
            // are added, only the first is used.
            if (selectionChangedEventArgs.AddedItems.Count > 0)
            {
                SelectedNode = (MappingTreeNodeViewModel) selectionChangedEventArgs.AddedItems[0];
            }
        }

        private void OnCodeSnippetTextPropertyChanged(string codeSnippetText)
        {
            // Selecting everything before inserting replaces the whole preview document with a
            // single run of the new text. Refresh then recolours it with the registered patterns.
            PreviewTextBox.SelectAll();
            PreviewTextBox.Selection.Insert(new Run {Text = codeSnippetText});
            highlighter.Refresh();

            // For example, setting "abc" enables Finish, and a later change to "" disables both
            // Next and Finish again.
            if (string.IsNullOrEmpty(codeSnippetText))
            {
                IsNextEnabled = false;
                IsFinishEnabled = false;
            }
            else
            {
                // Next is offered only when the wizard has a later page. Otherwise IsNextEnabled
                // keeps its earlier value, which is false from InitButtons.
                if (WizardDialog.HasNextPage)
                {
                    IsNextEnabled = true;
                }
                IsFinishEnabled = true;
            }
        }

        private void OnHighlightPatternsPropertyChanged(IEnumerable<IHighlightPattern> highlightPatterns)
        {
            // Patterns are only ever added here, and nothing on this page clears patterns
            // registered by an earlier value.
            foreach (IHighlightPattern pattern in highlightPatterns)
            {
                highlighter.AddHilightPattern(pattern);
            }
        }
    }
}
