using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Infragistics.Controls.Layouts.Primitives
{
    /// <summary>
    /// Represents a <see cref="ContentPane"/> that is unpinned and sitting in the <see cref="DockableControlPane"/>.
    /// </summary>
    public class UnpinnedPaneHeader : Control
    {

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public UnpinnedPaneHeader() : base()
        {
            // Picks up the theme template for this type; without it the control has no visuals.
            this.DefaultStyleKey = typeof(UnpinnedPaneHeader);
        }

        #endregion Constructor

        #region Properties

        #region Public
        /// <summary>
        /// Dependency property for the <see cref="ContentPane"/> for the <see cref="UnpinnedPaneHeader"/>.
        /// </summary>
        public static readonly DependencyProperty ContentPaneProperty =
            DependencyProperty.Register("ContentPane", typeof(ContentPane), typeof(UnpinnedPaneHeader), new PropertyMetadata(new PropertyChangedCallback(ContentPaneChanged)));

        /// <summary>
        /// Gets or sets the <see cref="ContentPane"/> for the <see cref="UnpinnedPaneHeader"/>.
        /// </summary>
        public ContentPane ContentPane
        {
            get
            {
                return (ContentPane)this.GetValue(ContentPaneProperty);
            }
            set
            {
                this.SetValue(ContentPaneProperty, value);
            }
        }

        /// <summary>
        /// Nothing to do on change. IconVisibilityResolved is computed on each read, so no change
        /// notification is raised for it.
        /// </summary>
        private static void ContentPaneChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {

        }

        /// <summary>
        /// Gets the resolved visibility of the pane's icon.
        /// </summary>
        public Visibility IconVisibilityResolved
        {
            get
            {
                // Collapsed when there is no pane or the pane has no image, so no empty icon space
                // is reserved.
                if (this.ContentPane == null || this.ContentPane.Image == null)
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }
        #endregion Public

        #endregion Properties

        #region Methods
        #region Protected Methods

        /// <summary>
        /// Occurs when the pointing device enters the bounds of this object.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);

            // useTransitions is false, so the state switches instantly. The base call runs first
            // so MouseEnter handlers still fire.
            VisualStateManager.GoToState(this, "MouseOver", false);
        }

        /// <summary>
        /// Occurs when the pointing device leaves the bounds of this object.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);

            VisualStateManager.GoToState(this, "Normal", false);
        }
        #endregion Protected Methods
        #endregion Methods
    }
}
