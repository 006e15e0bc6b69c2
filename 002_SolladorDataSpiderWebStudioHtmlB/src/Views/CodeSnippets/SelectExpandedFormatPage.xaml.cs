/*
 * Shows the wizard page where the user chooses how a code snippet is expanded, from a list of
 * format entries rendered as radio buttons, next to a highlighted preview of the code. Setting
 * ExpandedFormatTypes fills the selector and checks the first entry. Checking a radio button sets
 * SelectedFormat from that button's data context, which marks the entry checked and toggles the
 * XhmltOrHtml5 control. CodeSnippetText replaces the preview text and recolours it. Finish is
 * available as soon as the page initialises its buttons.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;
using Sollador.DataSpider.WebStudio.HtmlBuilder.Models;

namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Views.CodeSnippets
{
    public partial class SelectExpandedFormatPage : WizardDialogPage
    {
        /// <summary>
        /// Its default is null, and the callback runs only when a different array is assigned. It
        /// rebinds the selector and pre-checks the first entry.
        /// </summary>
        public static readonly DependencyProperty ExpandedFormatTypesProperty = DependencyProperty.Register(
            "ExpandedFormatTypes",
            typeof(ExpandedFormatTypeViewModel[]),
            typeof(SelectExpandedFormatPage),
            new PropertyMetadata(
                delegate(DependencyObject d, DependencyPropertyChangedEventArgs e)
                {
                    var page = (SelectExpandedFormatPage) d;
                    page.OnExpandedFormatTypesProperty((ExpandedFormatTypeViewModel[]) e.NewValue);
                }
            ));

        /// <summary>
        /// The callback fires only when a different entry is assigned, so re-selecting the current
        /// format does nothing.
        /// </summary>
        public static readonly DependencyProperty SelectedFormatProperty = DependencyProperty.Register(
            "SelectedFormat",
            typeof(ExpandedFormatTypeViewModel),
            typeof(SelectExpandedFormatPage),
            new PropertyMetadata(
                delegate(DependencyObject d, DependencyPropertyChangedEventArgs e)
                {
                    var page = (SelectExpandedFormatPage) d;
                    page.OnSelectedFormatPropertyChanged((ExpandedFormatTypeViewModel) e.NewValue);
                }
            ));

        /// <summary>
        /// Only redraws the preview. Unlike the target-node page, the text does not affect which
        /// buttons are enabled.
        /// </summary>
        public static readonly DependencyProperty CodeSnippetTextProperty = DependencyProperty.Register(
            "CodeSnippetText",
            typeof(string),
            typeof(SelectExpandedFormatPage),
            new PropertyMetadata(
                delegate(DependencyObject d, DependencyPropertyChangedEventArgs e)
                {
                    var page = (SelectExpandedFormatPage) d;
                    page.OnCodeSnippetTextPropertyChanged((string) e.NewValue);
                }
            ));


        /// <summary>
        /// Each assigned collection is passed pattern by pattern to the highlighter attached to the
        /// preview box.
        /// </summary>
        public static readonly DependencyProperty HighlightPatternsProperty = DependencyProperty.Register(
            "HighlightPatterns",
            typeof(IEnumerable<IHighlightPattern>),
            typeof(SelectExpandedFormatPage),
            new PropertyMetadata(
                null,
                delegate(DependencyObject d, DependencyPropertyChangedEventArgs e)
                {
                    var page = (SelectExpandedFormatPage) d;
                    page.OnHighlightPatternsPropertyChanged((IEnumerable<IHighlightPattern>) e.NewValue);
                }
            ));

        /// <summary>
        /// Run with a null parameter each time the page is opened, and skipped when unset.
        /// </summary>
        public static readonly DependencyProperty OpenedCommandProperty = DependencyProperty.Register(
            "OpenedCommand",
            typeof(ICommand),
            typeof(SelectExpandedFormatPage),
            new PropertyMetadata(null)
            );

        private readonly SyntaxHighlighter highlighter;

        public SelectExpandedFormatPage()
        {
            InitializeComponent();
            // Must come after InitializeComponent, because the preview box is created by the XAML
            // load.
            highlighter = new SyntaxHighlighter(PreviewTextBox);

            Opened += delegate
            {
                if (OpenedCommand != null)
                {
                    OpenedCommand.Execute(null);
                }
            };
        }

        public ExpandedFormatTypeViewModel[] ExpandedFormatTypes
        {
            get { return (ExpandedFormatTypeViewModel[]) GetValue(ExpandedFormatTypesProperty); }
            set { SetValue(ExpandedFormatTypesProperty, value); }
        }

        public ExpandedFormatTypeViewModel SelectedFormat
        {
            get { return (ExpandedFormatTypeViewModel) GetValue(SelectedFormatProperty); }
            set { SetValue(SelectedFormatProperty, value); }
        }

        public string CodeSnippetText
        {
            get { return (string) GetValue(CodeSnippetTextProperty); }
            set { SetValue(CodeSnippetTextProperty, value); }
        }

        public IEnumerable<IHighlightPattern> HighlightPatterns
        {
            get { return (IEnumerable<IHighlightPattern>) GetValue(HighlightPatternsProperty); }
            set { SetValue(HighlightPatternsProperty, value); }
        }

        public ICommand OpenedCommand
        {
            get { return (ICommand) GetValue(OpenedCommandProperty); }
            set { SetValue(OpenedCommandProperty, value); }
        }

        public override void InitButtons()
        {
            // Back, Cancel and Finish are enabled from the start and Next stays off, whatever
            // format or text is present.
            IsCancelEnabled = true;
            IsBackEnabled = true;
            IsFinishEnabled = true;
            IsNextEnabled = false;
        }

        private void OnSelectedFormatPropertyChanged(ExpandedFormatTypeViewModel expandedFormatTypeViewModel)
        {
            // Marking the entry checked keeps the model in step even when SelectedFormat is set
            // from code rather than by a click. The XhmltOrHtml5 control follows the chosen
            // format's IsEnabledXhtmlOrHtml5 flag.
            expandedFormatTypeViewModel.IsChecked = true;
            XhmltOrHtml5.IsEnabled = expandedFormatTypeViewModel.IsEnabledXhtmlOrHtml5;
        }

        private void OnRadioButtonChecked(object sender, RoutedEventArgs e)
        {
            // The sender is treated as a RadioButton whose DataContext is one of the format
            // entries bound through FormatSelector's ItemsSource.
            var radioButton = (RadioButton) sender;
            SelectedFormat = (ExpandedFormatTypeViewModel) radioButton.DataContext;
        }

        private void OnCodeSnippetTextPropertyChanged(string codeSnippetText)
        {
            PreviewTextBox.SelectAll();
            // Assigning Selection.Text after SelectAll replaces the entire preview content with
            // the new plain text before recolouring.
            PreviewTextBox.Selection.Text = codeSnippetText;
            highlighter.Refresh();
        }

        private void OnExpandedFormatTypesProperty(ExpandedFormatTypeViewModel[] expandedFormatTypes)
        {
            FormatSelector.ItemsSource = expandedFormatTypes;
            // An empty array leaves every entry unchecked, and this method itself does not change
            // SelectedFormat.
            if (expandedFormatTypes.Length > 0)
            {
                expandedFormatTypes[0].IsChecked = true;
            }
        }

        private void OnHighlightPatternsPropertyChanged(IEnumerable<IHighlightPattern> highlightPatterns)
        {
            // This loop adds patterns and removes none.
            foreach (IHighlightPattern pattern in highlightPatterns)
            {
                highlighter.AddHilightPattern(pattern);
            }
        }
    }
}
