/*
 * Tree item panel for the mapping schema trees. It has two dependency properties that restyle the
 * item whenever their values change. DropPosition changes the DropPositionBorder to show where a
 * dragged item would land: around the item, above it, or below it. IsOutput picks which of the
 * Input and Output parts is visible, so the same panel serves both the input and the output tree.
 * The change callbacks run only when a value actually changes, not for the registered defaults of
 * None and false.
 */
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Views.Controls;

namespace Sollador.DataSpider.WebStudio.Mapper.Views.Schema
{
    public partial class MappingTreeItemPanel
    {
        public MappingTreeItemPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The metadata callback forwards each change to the instance method, casting the sender to
        /// this panel type.
        /// </summary>
        public static readonly DependencyProperty DropPositionProperty =
            DependencyProperty.Register("DropPosition", typeof(DropPosition), typeof(MappingTreeItemPanel), new PropertyMetadata(DropPosition.None, (d, e) =>
            {
                ((MappingTreeItemPanel)d).OnDropPositionPropertyChanged((DropPosition)e.NewValue);
            }));

        public DropPosition DropPosition
        {
            get { return (DropPosition)GetValue(DropPositionProperty); }
            set { SetValue(DropPositionProperty, value); }
        }

        /// <summary>
        /// Each case sets the thickness, padding and corner radius of the border, so moving from
        /// one position to another leaves none of the previous look behind.
        /// </summary>
        private void OnDropPositionPropertyChanged(DropPosition dropPosition)
        {
            switch (dropPosition)
            {
                case DropPosition.None:
                    DropPositionBorder.BorderThickness = new Thickness(0);
                    DropPositionBorder.Padding = new Thickness(0);
                    DropPositionBorder.CornerRadius = new CornerRadius(0);
                    break;
                case DropPosition.Into:
                    // Into draws a full 1-pixel outline with 2-pixel padding and rounded corners,
                    // so the whole item looks like the drop target.
                    DropPositionBorder.BorderThickness = new Thickness(1);
                    DropPositionBorder.Padding = new Thickness(2);
                    DropPositionBorder.CornerRadius = new CornerRadius(2);
                    break;
                case DropPosition.Before:
                    // Before draws only a top line (left, top, right, bottom = 0, 1, 0, 0), with
                    // matching top padding, to mark the gap above the item.
                    DropPositionBorder.BorderThickness = new Thickness(0, 1, 0, 0);
                    DropPositionBorder.Padding = new Thickness(0, 2, 0, 0);
                    DropPositionBorder.CornerRadius = new CornerRadius(0);
                    break;
                case DropPosition.After:
                    // After draws only a bottom line, with padding on the same side, marking the
                    // gap below the item.
                    DropPositionBorder.BorderThickness = new Thickness(0, 0, 0, 1);
                    DropPositionBorder.Padding = new Thickness(0, 0, 0, 2);
                    DropPositionBorder.CornerRadius = new CornerRadius(0);
                    break;
            }
        }
        
        public static readonly DependencyProperty IsOutputProperty =
            DependencyProperty.Register("IsOutput", typeof(bool), typeof(MappingTreeItemPanel), new PropertyMetadata(false, (d, e) =>
            {
                ((MappingTreeItemPanel)d).OnIsOutputPropertyChanged((bool)e.NewValue);
            }));
        public bool IsOutput
        {
            get { return (bool)GetValue(IsOutputProperty); }
            set { SetValue(IsOutputProperty, value); }
        }

        /// <summary>
        /// Exactly one of Input and Output is visible at a time; the hidden one is Collapsed, so it
        /// takes up no layout space.
        /// </summary>
        private void OnIsOutputPropertyChanged(bool isOutput)
        {
            if (isOutput)
            {
                Input.Visibility = Visibility.Collapsed;
                Output.Visibility = Visibility.Visible;
            }
            else
            {
                Input.Visibility = Visibility.Visible;
                Output.Visibility = Visibility.Collapsed;
            }
        }
    }
}
