/*
 * Dialog showing a header and a text message, closed by its OK button. Static Show adds a new
 * dialog with an empty header straight to the container's children. Instance Show goes through
 * DialogUtil.ShowModalDialog instead.
 */
using System.Windows;
using System.Windows.Controls;
using Infragistics.Controls.Interactions;


namespace Sollador.DataSpider.WebStudio.Views.Controls
{
  public partial class InformationDialog : XamDialogWindow
  {
    public InformationDialog()
        : this(string.Empty, string.Empty)
    {
    }

    public InformationDialog(string header, string text)
    {
      // Required to initialize variables
      InitializeComponent();
      this.Header = header;
      TextBox.Text = text;
    }


    public static void Show(Panel container, string text)
    {
      InformationDialog window = new InformationDialog();
      window.TextBox.Text = text;
      container.Children.Add(window);
    }

    public void Show(Panel container)
    {
      DialogUtil.ShowModalDialog(container, this);
    }

    private void OnOKButtonClick(object sender, RoutedEventArgs e)
    {
      this.Close();
    }
  }
}
