/*
 * Code-behind for a panel of three radio buttons that stores the chosen deletion scope in Option.
 * All three Checked events share one handler, which maps the sender to a DeleteOption value.
 * ProcessFlowRadio is checked on Loaded, so Option holds the enum's default until the panel has
 * loaded.
 */
using System.Windows;
using System.Windows.Controls;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script
{
    public partial class DeleteOptionPanel : UserControl
    {
        DeleteOption option;

        public DeleteOptionPanel()
        {
            this.InitializeComponent();
            this.ProcessFlowRadio.Checked += this.OnRadioChecked;
            this.DataFlowRadio.Checked += this.OnRadioChecked;
            this.ProcessAndDataFlowRadio.Checked += this.OnRadioChecked;
            this.Loaded += (s, e) => { this.ProcessFlowRadio.IsChecked = true; };
        }

        public DeleteOption Option
        {
            get { return this.option; }
        }

        void OnRadioChecked(object sender, RoutedEventArgs e)
        {
            // The cast relies on this handler being attached only to the three radio buttons
            // above.
            var radio = (RadioButton) sender;
            if (radio == this.ProcessFlowRadio)
            {
                this.option = DeleteOption.ProcessFlow;
            }
            else if (radio == this.DataFlowRadio)
            {
                this.option = DeleteOption.DataFlow;
            }
            else if (radio == this.ProcessAndDataFlowRadio)
            {
                this.option = DeleteOption.ProcessAndDataFlow;
            }
        }
    }
}
