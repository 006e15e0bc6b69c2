// Stands in for Infragistics' XamOutlookBar and OutlookBarGroup: groups stacked under their headers;
// clicking a header shows that group's content in the space left.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Controls.Menus
{
    /// <summary>
    /// Every group takes its own row, and the selected group's content opens under its own header
    /// while all headers stay in view. XamOutlookBar instead shows the selected group's content in
    /// one area, stacks the headers in a navigation area and moves the groups beyond
    /// NavigationAreaMaxGroups to an overflow area.
    /// </summary>
    [TemplatePart(Name = "PART_GroupsHost", Type = typeof(Grid))]
    public class XamOutlookBar : Control
    {
        private Grid _host;
        private OutlookBarGroup _selected;

        static XamOutlookBar()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(XamOutlookBar), new FrameworkPropertyMetadata(typeof(XamOutlookBar)));
        }

        public XamOutlookBar()
        {
            this.Groups = new ObservableCollection<OutlookBarGroup>();
            this.Groups.CollectionChanged += (s, e) => this.Arrange();
        }

        public ObservableCollection<OutlookBarGroup> Groups { get; }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (this._host != null)
                this._host.Children.Clear();
            this._host = this.GetTemplateChild("PART_GroupsHost") as Grid;
            this.Arrange();
        }

        internal void Select(OutlookBarGroup group)
        {
            this._selected = group;
            this.Arrange();
        }

        /// <summary>One row per group; the selected group (the first when none is) fills the rest.</summary>
        private void Arrange()
        {
            if (this._selected != null && !this.Groups.Contains(this._selected))
                this._selected = null;
            if (this._selected == null && this.Groups.Count > 0)
                this._selected = this.Groups[0];
            foreach (OutlookBarGroup group in this.Groups)
            {
                group.Owner = this;
                group.IsSelected = group == this._selected;
            }
            if (this._host == null)
                return;
            this._host.Children.Clear();
            this._host.RowDefinitions.Clear();
            for (int i = 0; i < this.Groups.Count; i++)
            {
                OutlookBarGroup group = this.Groups[i];
                this._host.RowDefinitions.Add(new RowDefinition { Height = group.IsSelected ? new GridLength(1, GridUnitType.Star) : GridLength.Auto });
                Grid.SetRow(group, i);
                this._host.Children.Add(group);
            }
        }
    }

    [TemplatePart(Name = "PART_Header", Type = typeof(Button))]
    public class OutlookBarGroup : HeaderedContentControl
    {
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(
            "IsSelected", typeof(bool), typeof(OutlookBarGroup), new PropertyMetadata(false));

        static OutlookBarGroup()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(OutlookBarGroup), new FrameworkPropertyMetadata(typeof(OutlookBarGroup)));
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        internal XamOutlookBar Owner { get; set; }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            Button header = this.GetTemplateChild("PART_Header") as Button;
            if (header != null)
                header.Click += (s, e) =>
                {
                    if (this.Owner != null)
                        this.Owner.Select(this);
                };
        }
    }
}
