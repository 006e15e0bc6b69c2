/*
 * Delete-option panel with three radio buttons whose Checked events set Option to logic only, link
 * only, or both. When the panel loads, the logic button is checked, so Option reads Logic unless
 * the user picks another. Before Loaded fires, Option holds the enum's default value.
 */
using System.Windows;
using System.Windows.Controls;

namespace Sollador.DataSpider.WebStudio.Mapper.Views.Editor
{
    public partial class DeleteOptionPanel
    {
        private DeleteOption option;

        public DeleteOptionPanel()
        {
            InitializeComponent();

            LogicRadio.Checked += OnRadioChecked;
            LinkRadio.Checked += OnRadioChecked;
            LogicAndLinkRadio.Checked += OnRadioChecked;

            Loaded += delegate { LogicRadio.IsChecked = true; };
        }

        public DeleteOption Option
        {
            get { return option; }
        }

        /// <summary>
        /// Matches the sender by reference against the three buttons. Any other sender leaves
        /// Option unchanged.
        /// </summary>
        private void OnRadioChecked(object sender, RoutedEventArgs e)
        {
            var radioButton = (RadioButton)sender;
            if (radioButton == LogicRadio)
            {
                option = DeleteOption.Logic;
            }
            else if (radioButton == LinkRadio)
            {
                option = DeleteOption.Link;
            }
            else if (radioButton == LogicAndLinkRadio)
            {
                option = DeleteOption.LogicAndLink;
            }
        }
    }
}
