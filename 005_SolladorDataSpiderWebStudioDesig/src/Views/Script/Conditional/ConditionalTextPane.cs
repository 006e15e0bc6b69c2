/*
 * Renders a condition as an editable rich-text line with one paragraph per sub-condition. A
 * paragraph holds the And/Or connector (except for the first), then a left-parenthesis box, the
 * sub-condition text and a right-parenthesis box. Clicking a connector or parenthesis opens a
 * popup under it, placed in root-visual coordinates. Choosing a value writes back to the
 * sub-condition and rebuilds the whole text. Two tables map the generated hyperlinks and borders
 * back to their sub-condition and placement. Each rebuild clears and refills them, so they
 * describe only the current rendering. The DataContext must be a ConditionalConfigViewModel by the
 * time the control loads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using System.Windows.Threading;

using Sollador.DataSpider.WebStudio.Designer.Models.Script.Conditional;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script.Conditional {
	/// <summary>
	/// 条件式エディタのテキストペイン
	/// </summary>
	public partial class ConditionalTextPane : UserControl {

		/// <summary>
		/// Placeholder text for an empty parenthesis. It is painted transparent, so the box keeps
		/// the size of one character and stays visible and clickable.
		/// </summary>
		private const string DUMMY_VALUE = "(";

		/// <summary>
		/// Holds only the most recently opened popup; ClosePopup acts on this one.
		/// </summary>
		private Popup popup;
		/// <summary>
		/// Lets the shared AndOr_Click handler find which sub-condition a clicked connector belongs
		/// to.
		/// </summary>
		private readonly Dictionary<Hyperlink, SubConditionViewModel> subConditionTable = new Dictionary<Hyperlink, SubConditionViewModel>();
		/// <summary>
		/// Lets the parenthesis popup know whether a clicked box is a left or a right parenthesis.
		/// </summary>
		private readonly Dictionary<Border, ParenthesisPlacement> placementTable = new Dictionary<Border, ParenthesisPlacement>();

		private static readonly Brush TransparentBrush = new SolidColorBrush(Colors.Transparent);

		/// <summary>
		/// The normal pair is restored on MouseLeave and the hover pair is applied on MouseEnter,
		/// in CreateParenthesisBorder.
		/// </summary>
		private static readonly Brush BorderBrushNormal = new SolidColorBrush(Color.FromArgb(0xff, 0xc0, 0xc0, 0xc0));
		private static readonly Brush BackgroundNormal = new SolidColorBrush(Color.FromArgb(0xff, 0xf0, 0xff, 0xff));

		private static readonly Brush BorderBrushHover = new SolidColorBrush(Color.FromArgb(0xff, 0xa0, 0xa0, 0xa0));
		private static readonly Brush BackgroundHover = new SolidColorBrush(Color.FromArgb(0xff, 0xaf, 0xee, 0xee));


		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ConditionalTextPane() {
			InitializeComponent();

			this.Loaded += ConditionalTextPane_Loaded;
		}

		/// <summary>
		/// ViewModel
		/// </summary>
		private ConditionalConfigViewModel ViewModel {
			get { return (ConditionalConfigViewModel)DataContext; }
		}

		/// <summary>
		/// Condition
		/// </summary>
		private ConditionViewModel Condition {
			get { return ViewModel.Condition; }
		}

		/// <summary>
		/// 読み込み時の処理
		/// </summary>
		private void ConditionalTextPane_Loaded(object sender, RoutedEventArgs e) {
			// Both the sub-condition update event and collection changes redraw the text, so edits
			// made elsewhere show up here.
			ViewModel.SubConditionUpdated += (s, a) => UpdateTextBox();
			Condition.SubConditions.CollectionChanged += (s, a) => UpdateTextBox();
			UpdateTextBox();
		}

		/// <summary>
		/// フォーカスが外れた時の処理
		/// </summary>
		private void ConditionTextBox_LostFocus(object sender, RoutedEventArgs e) {
			ClosePopup();
		}

		/// <summary>
		/// テキストボックスを更新する
		/// </summary>
		private void UpdateTextBox() {
			// Discards all inlines and empties both lookup tables before rebuilding. Popups that
			// are already open still hold captured references, which remain valid until they
			// close.
			ConditionTextBox.Blocks.Clear();
			subConditionTable.Clear();
			placementTable.Clear();

			// With sub-conditions A, B and C this yields three paragraphs: (A), then connector
			// (B), then connector (C). Only the second and later ones get a connector and a
			// spacer.
			bool first = true;
			foreach (SubConditionViewModel subCondition in Condition.SubConditions) {
				var paragraph = new Paragraph();

				if (first) {
					first = false;
				} else {
					paragraph.Inlines.Add(CreateAndOrHyperlink(subCondition));
					paragraph.Inlines.Add(CreateSpace());
				}

				paragraph.Inlines.Add(CreateLeftParenthesis(subCondition));
				paragraph.Inlines.Add(subCondition.DisplayString);
				paragraph.Inlines.Add(CreateRightParenthesis(subCondition));

				ConditionTextBox.Blocks.Add(paragraph);
			}
		}

		/// <summary>
		/// AndOrハイパーリンクを作成する
		/// </summary>
		private Hyperlink CreateAndOrHyperlink(SubConditionViewModel subCondition) {
			var hyperLink = new Hyperlink();
			hyperLink.Inlines.Add(subCondition.AndOr.DisplayString);
			hyperLink.Click += AndOr_Click;
			// Keyed by the hyperlink instance; the entry lives until the next UpdateTextBox clears
			// the table.
			subConditionTable[hyperLink] = subCondition;
			return hyperLink;
		}

		/// <summary>
		/// AndOr結合子がクリックされた時の処理
		/// </summary>
		private void AndOr_Click(object sender, RoutedEventArgs e) {
			// Closes any earlier popup so that at most one is open at a time.
			ClosePopup();

			var hyperLink = (Hyperlink)sender;

			// Takes the bottom-left corner of the connector's first character and converts it from
			// text-box coordinates to the root visual, so the popup opens just below the word.
			Rect characterRect = hyperLink.ContentStart.GetCharacterRect(LogicalDirection.Forward);
			GeneralTransform transform = ConditionTextBox.TransformToVisual(ApplicationContext.Application.RootVisual);
			Point point = transform.Transform(new Point(characterRect.Left, characterRect.Bottom));

			this.popup = CreateAndOrPopup(hyperLink, point);
			this.popup.IsOpen = true;
		}

		/// <summary>
		/// AndOrポップアップを作成する
		/// </summary>
		private Popup CreateAndOrPopup(Hyperlink hyperlink, Point point) {
			var andOrPopup = new Popup {
				HorizontalOffset = point.X,
				VerticalOffset = point.Y
			};

			var listBox = new ListBox {
				DisplayMemberPath = "DisplayString",
			};
			listBox.Items.Add(AndOr.And);
			listBox.Items.Add(AndOr.Or);

			// Selection is read at the moment it changes: the value is written to the
			// sub-condition before UpdateTextBox clears subConditionTable. After the rebuild, this
			// hyperlink no longer exists.
			listBox.SelectionChanged += (s, a) => {
				subConditionTable[hyperlink].AndOr = (AndOr)listBox.SelectedItem;
				andOrPopup.IsOpen = false;
				UpdateTextBox();
			};

			andOrPopup.Child = CreatePopupContent(listBox);
			return andOrPopup;
		}
		
		/// <summary>
		/// 左丸括弧を作成する
		/// </summary>
		private Inline CreateLeftParenthesis(SubConditionViewModel subCondition) {
			var textBlock = CreateParenthesisTextBlock(subCondition.LeftParenthesis.Value);
			Border border = CreateParenthesisBorder(subCondition, textBlock);

			// Records which side this box represents so CreateParenthesisPopup can offer the
			// matching choices.
			placementTable[border] = subCondition.LeftParenthesis.Placement;
			
			return new InlineUIContainer {
				Child = border
			};
		}

		/// <summary>
		/// 右丸括弧を作成する
		/// </summary>
		private Inline CreateRightParenthesis(SubConditionViewModel subCondition) {
			var textBlock = CreateParenthesisTextBlock(subCondition.RightParenthesis.Value);
			Border border = CreateParenthesisBorder(subCondition, textBlock);

			placementTable[border] = subCondition.RightParenthesis.Placement;

			return new InlineUIContainer {
				Child = border
			};
		}

		/// <summary>
		/// 丸括弧テキストブロックを作成する
		/// </summary>
		private TextBlock CreateParenthesisTextBlock(string value) {
			var textBlock = new TextBlock {
				FontSize = ConditionTextBox.FontSize,
				VerticalAlignment = VerticalAlignment.Center
			};

			// A null or empty parenthesis value falls back to the transparent placeholder rather
			// than an empty, collapsed box.
			if (string.IsNullOrEmpty(value)) {
				textBlock.Text = DUMMY_VALUE;
				textBlock.Foreground = TransparentBrush;
			} else {
				textBlock.Text = value;
			}

			return textBlock;
		}

		/// <summary>
		/// 丸括弧ボーダーを作成する
		/// </summary>
		private Border CreateParenthesisBorder(SubConditionViewModel subCondition, TextBlock parenthesisTextBlock) {
			// DataContext carries the sub-condition, so the click handler can recover it from the
			// border alone.
			var border = new Border {
				BorderBrush = BorderBrushNormal,
				BorderThickness = new Thickness(1),
				Background = BackgroundNormal,
				Cursor = Cursors.Hand,
				Margin = new Thickness(2, 0, 2, 0),
				RenderTransform = new TranslateTransform { Y = 5.3 },
				DataContext = subCondition,
				Child = parenthesisTextBlock
			};

			border.MouseEnter += (o, e) => {
				border.BorderBrush = BorderBrushHover;
				border.Background = BackgroundHover;
			};

			border.MouseLeave += (o, e) => {
				border.BorderBrush = BorderBrushNormal;
				border.Background = BackgroundNormal;
			};

			border.MouseLeftButtonDown += Parenthesis_Click;

			return border;
		}

		/// <summary>
		/// 丸括弧がクリックされた時の処理
		/// </summary>
		private void Parenthesis_Click(object sender, MouseButtonEventArgs e) {
			ClosePopup();

			var border = (Border)sender;

			// Places the popup at the border's bottom-left corner, converted to root-visual
			// coordinates.
			GeneralTransform transform = border.TransformToVisual(ApplicationContext.Application.RootVisual);
			Point point = transform.Transform(new Point(0, border.ActualHeight));

			this.popup = CreateParenthesisPopup(border, point);
			this.popup.IsOpen = true;
		}

		/// <summary>
		/// 丸括弧ポップアップを作成する
		/// </summary>
		private Popup CreateParenthesisPopup(Border border, Point point) {
			var parenthesisPopup = new Popup {
				HorizontalOffset = point.X,
				VerticalOffset = point.Y
			};

			// The placement comes from the table filled during the last UpdateTextBox, so the
			// border must belong to the current rendering.
			var comboBox = new ParenthesisComboBox(placementTable[border]);
			// Opening the popup focuses the combo box, and the combo box regaining focus reopens
			// the popup.
			comboBox.GotFocus += (s, a) => parenthesisPopup.IsOpen = true;
			parenthesisPopup.Opened += (s, a) => comboBox.Focus();

			var list = new List<string>();

			// Offers the display strings of all left or all right parenthesis choices, depending
			// on which side was clicked.
			switch (comboBox.Placement) {
				case ParenthesisPlacement.Left:
					list.AddRange(Parenthesis.Left.Select(item => item.DisplayString));
					break;
				case ParenthesisPlacement.Right:
					list.AddRange(Parenthesis.Right.Select(item => item.DisplayString));
					break;
			}
			
			comboBox.ItemsSource = list;

			var subCondition = (SubConditionViewModel)border.DataContext;

			// Starts from the sub-condition's current parenthesis text so that closing without a
			// change writes back the same value.
			comboBox.Text = comboBox.Placement == ParenthesisPlacement.Left
				? subCondition.LeftParenthesis.DisplayString
				: subCondition.RightParenthesis.DisplayString;

			// Whatever text is in the box when the drop-down closes, whether picked or typed, is
			// turned into a Parenthesis for that side. The popup is then closed and the text
			// rebuilt.
			comboBox.DropDownClosed += (s, a) => {
				switch (comboBox.Placement) {
					case ParenthesisPlacement.Left:
						subCondition.LeftParenthesis = Parenthesis.Create(ParenthesisPlacement.Left, comboBox.Text);
						break;
					case ParenthesisPlacement.Right:
						subCondition.RightParenthesis = Parenthesis.Create(ParenthesisPlacement.Right, comboBox.Text);
						break;
				}

				parenthesisPopup.IsOpen = false;
				UpdateTextBox();
			};

			parenthesisPopup.Child = CreatePopupContent(comboBox);
			return parenthesisPopup;
		}
		
		/// <summary>
		/// ポップアップを閉じる
		/// </summary>
		private void ClosePopup() {
			// Checks for null because no popup exists until the first click.
			if (this.popup != null && this.popup.IsOpen) {
				this.popup.IsOpen = false;
			}
		}

		/// <summary>
		/// ポップアップコンテンツを作成する
		/// </summary>
		private static Border CreatePopupContent(Control control) {
			// The control is made transparent so the styled border supplies the popup's look.
			control.BorderBrush = TransparentBrush;
			control.Background = TransparentBrush;
			
			return new Border {
				Style = ApplicationContext.Application.Resources["InputHelperPopupContentStyle"] as Style,
				Child = control
			};
		}

		/// <summary>
		/// スペースを作成する
		/// </summary>
		private static Inline CreateSpace() {
			// A fixed 5-unit-wide empty rectangle separates the connector from the left
			// parenthesis.
			return new InlineUIContainer{
				Child = new Rectangle { 
					Width = 5.0
				}
			};
		}
		
		/// <summary>
		/// 丸括弧を選択する編集可能なComboBox
		/// </summary>
		private class ParenthesisComboBox : AutoCompleteBox {
			private readonly ParenthesisPlacement placement;

			public ParenthesisComboBox(ParenthesisPlacement placement) {
				this.placement = placement;
				// Accepts every item whatever text is typed, so the full list of parenthesis
				// choices always shows.
				this.ItemFilter = (txt, obj) => true;
				this.Style = ApplicationContext.Application.Resources["EditableComboStyle"] as Style;
			}
			
			/// <summary>
			/// 配置
			/// </summary>
			public ParenthesisPlacement Placement { get { return placement; } }

			/// <summary>
			/// An InvalidOperationException raised by the base focus handling is caught and
			/// ignored, so losing focus while the popup closes does not propagate it.
			/// </summary>
			protected override void OnLostFocus(RoutedEventArgs e) {
				try {
					base.OnLostFocus(e);
				} catch (InvalidOperationException) {
				}
			}
		}
	}
}
