/*
 * Dialog that lets the user pick a flow type and, for data flows, a pairing of a source key with a
 * target key. ShowKeyList fills the list with every input and output pair, selects the first pair
 * and enlarges the dialog. The radio buttons turn the mapping option and key list off for a
 * process flow and on for the other two types. OK closes the dialog and then raises Applied, whose
 * handlers read the selected keys; Cancel only closes it.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Resources.Designer.Script;
using Infragistics.Controls.Interactions;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script
{
    public partial class AddFlowSelectionDialog : XamDialogWindow
    {
        /// <summary>
        /// Starts as an empty delegate, so it can be raised with no null check.
        /// </summary>
        public event EventHandler Applied = (sender, e) => { };

        public AddFlowSelectionDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Null when no pair is selected.
        /// </summary>
        public string SelectedSourceOutputKey
        {
            get
            {
                if (!(KeyList.SelectedItem is KeyPairModel model)) return null;

                return model.SourceKey;
            }
        }

        public string SelectedTargetInputKey
        {
            get
            {
                if (!(KeyList.SelectedItem is KeyPairModel model)) return null;

                return model.TargetKey;
            }
        }

        /// <summary>
        /// Each input key becomes a pair's SourceKey and each output key its TargetKey, grouped by
        /// input: inputs [a,b] and outputs [x] give (a,x), (b,x). Either array empty gives an empty
        /// list and no selection.
        /// </summary>
        public void ShowKeyList(string[] inputKeys, string[] outputKeys)
        {
            var collection = new ObservableCollection<KeyPairModel>();

            foreach (var sourceKey in inputKeys)
            {
                foreach (var targetKey in outputKeys)
                {
                    collection.Add(new KeyPairModel(sourceKey, targetKey));
                }
            }

            KeyList.ItemsSource = collection;
            if (KeyList.Items.Count > 0) KeyList.SelectedIndex = 0;
            KeyList.Visibility = Visibility.Visible;
            Height = 281;
        }

        public class KeyPairModel
        {
            private readonly string sourceKey;
            private readonly string targetKey;

            public KeyPairModel(string sourceKey, string targetKey)
            {
                this.sourceKey = sourceKey;
                this.targetKey = targetKey;
            }

            public string SourceKey => sourceKey;

            public string TargetKey => targetKey;

            /// <summary>
            /// Text comes from the ScriptStrings format with the source key first and the target
            /// key second.
            /// </summary>
            public string DisplayName => string.Format(ScriptStrings.AddFlowSelectionKeyPair, SourceKey, TargetKey);
        }

        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // Checked fires while InitializeComponent applies IsChecked, before the later named
            // fields (AddMapping, KeyList) are assigned.
            if (KeyList == null) return;

            // Each button is checked on its own, so the last checked one decides the enabled
            // state.
            if (ProcessFlow.IsChecked.Value)
            {
                AddMapping.IsEnabled = false;
                KeyList.IsEnabled = false;
            }

            if (DataFlow.IsChecked.Value)
            {
                AddMapping.IsEnabled = true;
                KeyList.IsEnabled = true;
            }

            if (ProcessAndDataFlow.IsChecked.Value)
            {
                AddMapping.IsEnabled = true;
                KeyList.IsEnabled = true;
            }
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            Close();

            // Raised after Close, so handlers read the selection from a dialog that has already
            // closed.
            Applied(this, new EventArgs());
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
