/*
 * A confirmation dialog that closes from either button but raises Applied only for OK. Cancel
 * closes it without notifying anyone.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Controls.Interactions;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Project
{
    public partial class GenerateDocumentDialog : XamDialogWindow
    {
        /// <summary>
        /// The empty default delegate lets the event be raised without a null check when nobody has
        /// subscribed.
        /// </summary>
        internal event EventHandler Applied = delegate { };
        internal GenerateDocumentDialog()
        {
            InitializeComponent();
        }

        private void OnOkButtonClick(object sender, RoutedEventArgs e)
        {
            this.Close();
            // Raised after Close, so handlers run once the window is already closed.
            Applied(this, EventArgs.Empty);
        }

        private void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
