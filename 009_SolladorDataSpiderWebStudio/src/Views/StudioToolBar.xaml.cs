/*
 * Shows a horizontal strip of tool icons, bound from Tools, through a clipped window that is
 * NumOfToolsToShow icons wide. scrollPosition holds the strip's offset: it is 0 at the first tool
 * and drops by one ToolWidth per step to the right. The repeat buttons step that offset and
 * animate the strip to it with the MoveBar storyboard. Configure runs at construction and on each
 * NumOfToolsToShow change; it resizes the clip and pulls the offset back when needed.
 * SetButtonsVisibility then hides each button at its end of the range.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
namespace Sollador.DataSpider.WebStudio.Views
{
    public partial class StudioToolBar : UserControl
    {
        private const int DefaultNumOfToolsToShow = 3;

        private const int MinimumNumOfToolsToShow = 1;

        /// <summary>
        /// OnNumOfToolsToShowChanged reruns Configure on each change. Values set straight through
        /// SetValue, bindings or XAML skip the CLR setter's clamping.
        /// </summary>
        public static readonly DependencyProperty NumOfToolsToShowProperty =
            DependencyProperty.Register("NumOfToolsToShow",
                                        typeof(int),
                                        typeof(StudioToolBar),
                                        new PropertyMetadata(DefaultNumOfToolsToShow,
                                                             OnNumOfToolsToShowChanged));

        public static readonly DependencyProperty ToolsProperty =
            DependencyProperty.Register("Tools",
                                        typeof(IEnumerable<StudioToolIconModel>),
                                        typeof(StudioToolBar),
                                        new PropertyMetadata(OnToolsChanged));

        /// <summary>
        /// Used only so that ToolWidth can read one icon's LayoutRoot width.
        /// </summary>
        private readonly StudioToolIcon dummyToolIcon = new StudioToolIcon();

        /// <summary>
        /// Left offset of the strip: 0 or negative, in ToolWidth steps. For example, with ToolWidth
        /// 60, two right steps give -120.
        /// </summary>
        private double scrollPosition;

        public StudioToolBar()
        {
            InitializeComponent();

            // Called directly because a dependency property's default value does not raise its
            // changed callback.
            Configure(DefaultNumOfToolsToShow);
            LeftButton.Visibility = Visibility.Collapsed;

            LeftButton.Click += OnScrollButtonClick;
            RightButton.Click += OnScrollButtonClick;
        }

        public double ToolHeight
        {
            get
            {
                return (double)Resources["ToolHeight"];
            }
        }

        public double ToolWidth
        {
            get
            {
                return dummyToolIcon.LayoutRoot.Width;
            }
        }

        public double ScrollButtonWidth
        {
            get
            {
                return (double)Resources["ScrollButtonWidth"];
            }
        }

        public int NumOfTools
        {
            get
            {
                return ToolBar.Items.Count;
            }
        }

        public int NumOfToolsToShow
        {
            get
            {
                return (int)GetValue(NumOfToolsToShowProperty);
            }
            // Clamps the value into 1..NumOfTools before storing it. With 5 tools, 8 becomes 5 and
            // 0 becomes 1. With no tools the upper clamp runs last, so 0 is stored.
            set
            {
                int intValue = value;

                if (intValue < MinimumNumOfToolsToShow)
                {
                    intValue = MinimumNumOfToolsToShow;
                }

                if (intValue > NumOfTools)
                {
                    intValue = NumOfTools;
                }
                SetValue(NumOfToolsToShowProperty, intValue);
            }
        }

        public IEnumerable<StudioToolIconModel> Tools
        {
            get
            {
                return (IEnumerable<StudioToolIconModel>)GetValue(ToolsProperty);
            }
            set
            {
                SetValue(ToolsProperty, value);
            }
        }

        private void Configure(int numOfToolsToShow)
        {
            double visibleToolBarWidth = ToolWidth * numOfToolsToShow;

            ToolBarWindow.Clip = new RectangleGeometry
            {
                Rect = new Rect(0, 0, visibleToolBarWidth, ToolHeight)
            };

            ToolBarWindow.Width = visibleToolBarWidth;

            // If the strip is scrolled and fewer than numOfToolsToShow tools remain from the
            // offset onward, it moves back one tool. For example, with 6 tools, width 60 and
            // offset -180, 3 tools remain, so widening to 4 sets the offset to -120.
            if (scrollPosition < 0 && NumOfTools - (Math.Abs(scrollPosition) / ToolWidth) < numOfToolsToShow)
            {
                scrollPosition += ToolWidth;
                Canvas.SetLeft(ToolBar, scrollPosition);
            }

            if (NumOfTools == numOfToolsToShow)
            {
                scrollPosition = 0;
                Canvas.SetLeft(ToolBar, 0);
            }

            SetButtonsVisibility();
        }

        private void SetButtonsVisibility()
        {
            LeftButton.Visibility = scrollPosition == 0 ? Visibility.Collapsed : Visibility.Visible;
            // Right is hidden at the last offset, -(NumOfTools - NumOfToolsToShow) * ToolWidth.
            // For example, 6 tools, 3 shown and width 60 give -180.
            RightButton.Visibility = scrollPosition == -(ToolWidth * NumOfTools - ToolWidth * NumOfToolsToShow) ? Visibility.Collapsed : Visibility.Visible;
        }

        private static void OnNumOfToolsToShowChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            StudioToolBar toolBar = (StudioToolBar)d;
            int newNumOfToolsToShow = (int)e.NewValue;

            toolBar.Configure(newNumOfToolsToShow);
        }

        private static void OnToolsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            StudioToolBar toolBar = (StudioToolBar)d;
            // WPF throws if Items is not empty when ItemsSource is assigned, so directly added
            // items are cleared first.
            if (toolBar.ToolBar.ItemsSource == null)
            {
                toolBar.ToolBar.Items.Clear();
            }

            toolBar.ToolBar.ItemsSource = (IEnumerable<StudioToolIconModel>)e.NewValue;
        }

        private void OnScrollButtonClick(object sender, RoutedEventArgs e)
        {
            RepeatButton button = (RepeatButton)sender;
            if (button == LeftButton)
            {
                if (scrollPosition != 0)
                {
                    scrollPosition += ToolWidth;
                    SetButtonsVisibility();
                }
            }

            if (button == RightButton)
            {
                // The threshold sits one step short of the end, so the last allowed step lands on
                // the end. With 6 tools, 3 shown and width 60 the threshold is -120: -120 moves to
                // -180, and -180 stays.
                if (scrollPosition >= -(ToolWidth * (NumOfTools - 1) - ToolWidth * NumOfToolsToShow))
                {
                    scrollPosition -= ToolWidth;
                    SetButtonsVisibility();
                }
            }

            // Runs on every click, even when the offset did not change. The storyboard's first
            // child must be the DoubleAnimation that moves the strip.
            Storyboard storyboard = (Storyboard)Resources["MoveBar"];
            DoubleAnimation animation = (DoubleAnimation)storyboard.Children[0];
            animation.To = scrollPosition;
            storyboard.Begin(this);
        }
    }
}
