#pragma warning disable 1591

namespace Sollador.DataSpider.WebStudio.Designer.Views {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    
    
    public partial class DesignerPane : System.Windows.Controls.UserControl {
        
        internal System.Windows.Controls.Grid LayoutRoot;

        internal Infragistics.Controls.Menus.XamMenu MenuBar;

        internal Infragistics.Controls.Menus.XamMenuItem ToolMenu;

        internal Infragistics.Controls.Menus.XamMenuItem HelpMenu;

        internal System.Windows.Controls.Border ToolBar;

        internal System.Windows.Controls.Grid XamDockManagerGrid;

        internal Sollador.DataSpider.WebStudio.Views.Controls.GlassPane GlassPane;

        private bool _contentLoaded;

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Windows.Application.LoadComponent(this, new System.Uri("/WebStudio.Designer;component/WebStudio/Designer/Views/DesignerPane.xaml", System.UriKind.Relative));
            this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
            this.MenuBar = ((Infragistics.Controls.Menus.XamMenu)(this.FindName("MenuBar")));
            this.ToolMenu = ((Infragistics.Controls.Menus.XamMenuItem)(this.FindName("ToolMenu")));
            this.HelpMenu = ((Infragistics.Controls.Menus.XamMenuItem)(this.FindName("HelpMenu")));
            this.ToolBar = ((System.Windows.Controls.Border)(this.FindName("ToolBar")));
            this.XamDockManagerGrid = ((System.Windows.Controls.Grid)(this.FindName("XamDockManagerGrid")));
            this.GlassPane = ((Sollador.DataSpider.WebStudio.Views.Controls.GlassPane)(this.FindName("GlassPane")));
        }
    }
}

#pragma warning restore 1591
