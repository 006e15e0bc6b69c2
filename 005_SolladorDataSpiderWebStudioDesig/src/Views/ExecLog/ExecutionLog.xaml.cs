/*
 * Shows a log as rich text by mirroring an observable collection of Paragraph objects into the
 * Blocks of the TextBox control. Assigning Paragraphs subscribes to that collection's change
 * notifications. Each add, remove, replace or reset is posted to the Dispatcher, so the Blocks
 * change on the UI thread in the order the changes arrived.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Sollador.DataSpider.WebStudio.Designer.Views.ExecLog
{
	public partial class ExecutionLog : UserControl
	{
		public static readonly DependencyProperty ParagraphsProperty = DependencyProperty.Register(
			"Paragraphs", typeof (IEnumerable), typeof (ExecutionLog),
			new PropertyMetadata((d, e) => ((ExecutionLog) d).OnParagraphsPropertyChanged((IEnumerable) e.NewValue)));

		public IEnumerable Paragraphs
		{
			get { return (IEnumerable) GetValue(ParagraphsProperty); }
			set { SetValue(ParagraphsProperty, value); }
		}

		public ExecutionLog()
		{
			InitializeComponent();
		}

		private void OnParagraphsPropertyChanged(IEnumerable paragraphs)
		{
			// Only changes made after assignment reach the view: items already in the collection
			// are not added, and a collection without change notification is ignored.
			if (paragraphs is INotifyCollectionChanged)
			{
				var observableCollection = (INotifyCollectionChanged) paragraphs;
				observableCollection.CollectionChanged += delegate(object s, NotifyCollectionChangedEventArgs e)
				                                          	{
				                                          		switch (e.Action)
				                                          		{
				                                          			case NotifyCollectionChangedAction.Add:
				                                          				AppendParagraph(e.NewItems);
				                                          				break;
				                                          			case NotifyCollectionChangedAction.Remove:
				                                          				// Removes one block at the starting index, which
				                                          				// assumes the Blocks hold exactly this collection's
				                                          				// paragraphs in the same order.
				                                          				RemoveParagraph(e.OldStartingIndex);
				                                          				break;
				                                          			case NotifyCollectionChangedAction.Replace:
				                                          				ReplaceParagraph(e.NewStartingIndex, e.NewItems);
				                                          				break;
				                                          			case NotifyCollectionChangedAction.Move:
				                                          				// Moves are ignored, so after a move the Blocks keep
				                                          				// their old order.
				                                          				break;
				                                          			case NotifyCollectionChangedAction.Reset:
				                                          				Clear();
				                                          				break;
				                                          		}
				                                          	};
			}
		}

		/// <summary>
		/// 문장을 추가한다.
		/// </summary>
		/// <param name="paragraphs">문장 목록</param>
		public void AppendParagraph(IList paragraphs)
		{
			// The list is read later on the UI thread; each item must be a Paragraph, or the
			// foreach cast throws.
			Dispatcher.BeginInvoke(() =>
			                       	{
			                       		foreach (Paragraph paragraph in paragraphs)
			                       		{
											TextBox.Blocks.Add(paragraph);
			                       		}
			                       		ScrollToBottom();
			                       	});
		}

		private void RemoveParagraph(int index)
		{
			Dispatcher.BeginInvoke(() => TextBox.Blocks.RemoveAt(index));
		}

		private void ReplaceParagraph(int index, IList paragraphs)
		{
			// Only the first new item replaces the block at that index.
			Dispatcher.BeginInvoke(() => TextBox.Blocks[index] = (Paragraph) paragraphs[0]);
		}

		private void Clear()
		{
			Dispatcher.BeginInvoke(() => TextBox.Blocks.Clear());
		}

		/// <summary>
		/// Bottom으로 Scrolling을 수행한다.
		/// </summary>
		private void ScrollToBottom()
		{
			// Collapsing the selection at the content end puts the caret after the last paragraph.
			TextBox.Selection.Select(TextBox.ContentEnd, TextBox.ContentEnd);
		}
	}
}
