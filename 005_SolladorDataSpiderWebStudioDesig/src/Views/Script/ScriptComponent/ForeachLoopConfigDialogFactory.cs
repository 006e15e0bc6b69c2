/*
 * Builds the foreach-loop configuration dialog. It adds an input-data combo bound to a component
 * property view model, binds the first tab to a view model with a division field, and inserts an
 * XML-data tab at index 1 and a log tab at index 2. The last tab is bound to a comment view model.
 * Each view model edits its own SimpleProperty objects, built from the loop model's current
 * values. Nothing reaches the model until Finished, when ConfigureModel copies the values back,
 * sets the error state and queues an input-data refresh.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Resources.Designer.Script;
using Sollador.DataSpider.WebStudio.Views.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;
using Infragistics.Controls.Editors;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script.ScriptComponent
{
    public class ForeachLoopConfigDialogFactory : ICustomConfigDialogFactory
    {
        #region ICustomConfigDialogFactory Members

        public CustomConfigDialog CreateDialog(DesignerContext context, ScriptContent script, ComponentModel model, bool newItem)
        {
            ForeachLoopComponentModel loopModel = (ForeachLoopComponentModel)model;
            CustomConfigDialog dialog = new CustomConfigDialog(model, newItem ? ScriptStrings.ForeachLoopHeaderNew : ScriptStrings.ForeachLoopHeader,
                ScriptStrings.ForeachLoopTitle, ScriptStrings.ForeachLoopDescription);

            ComponentPropertyConfigViewModel componentViewModel = new ComponentPropertyConfigViewModel(model.Script, model, null, false, true);
            XamComboEditor inputData = new XamComboEditor()
            {
                IsEditable = false,
                AllowMultipleSelection = false,
                ItemsSource = componentViewModel.InputDataList,
            };
            // The two-way binding makes a combo selection write straight back to the component
            // view model's SelectedIndex.
            inputData.SetBinding(XamComboEditor.SelectedIndexProperty, new Binding("SelectedIndex")
            {
                Mode = BindingMode.TwoWay,
                Source = componentViewModel
            });
            ConfigDialogUtil.AddField(dialog.Panel.CustomPanel, ScriptStrings.ComponentInputData, inputData);

            // The base dialog's first tab already holds a PropertyConfigForm, and only its
            // DataContext is replaced.
            var configForm = (PropertyConfigForm)((TabItem)dialog.Panel.GroupsTab.Items[0]).Content;
            DefaultConfigViewModel viewModel = new DefaultConfigViewModel(loopModel);
            configForm.DataContext = viewModel;

            TabItem xmlDataGroup = new TabItem() { Header = ScriptStrings.ForeachLoopXmlDataProcessGroup };
            // After this insert and the log tab at index 2, the order is default, XML data, log,
            // and whatever the base dialog had after its first tab, with comment still last.
            dialog.Panel.GroupsTab.Items.Insert(1, xmlDataGroup);

            PropertyConfigForm xmlDataForm = new PropertyConfigForm();
            // The binding has no Source, so Fields resolves against the DataContext assigned a few
            // lines below.
            xmlDataForm.SetBinding(PropertyConfigForm.ConfigElementFieldsProperty, new Binding("Fields")
            {
                Mode = BindingMode.TwoWay
            });
            xmlDataGroup.Content = xmlDataForm;

            XmlDataConfigViewModel xmlDataViewModel = new XmlDataConfigViewModel(loopModel);
            xmlDataForm.DataContext = xmlDataViewModel;

            var logConfigTabItem = LoopLogConfigUtil.CreateLogConfigTabItem(loopModel);
            // The log view model is read back from the form's DataContext so ConfigureModel can
            // copy its three log properties.
            var logConfigViewModel = (LoopLogConfigViewModel)((PropertyConfigForm)logConfigTabItem.Content).DataContext;
            dialog.Panel.GroupsTab.Items.Insert(2, logConfigTabItem);

            var commentConfigForm = (PropertyConfigForm)((TabItem)dialog.Panel.GroupsTab.Items[dialog.Panel.GroupsTab.Items.Count - 1]).Content;
            var commentViewModel = new CommentConfigViewModel(loopModel);
            commentConfigForm.DataContext = commentViewModel;

            dialog.Finished += (s, a) =>
            {
                // The handler captures every view model, so their edits are copied into the loop
                // model when the dialog finishes.
                ConfigureModel(loopModel, viewModel, xmlDataViewModel, logConfigViewModel, commentViewModel, componentViewModel);
            };

            return dialog;
        }

        #endregion

        /// <summary>
        /// Error state comes only from the first tab's Fields, which hold just the division field.
        /// Separation path and log values are copied without being checked here.
        /// </summary>
        private void ConfigureModel(ForeachLoopComponentModel loopModel, DefaultConfigViewModel viewModel, XmlDataConfigViewModel xmlDataViewModel, 
            LoopLogConfigViewModel logConfigViewModel, CommentConfigViewModel commentViewModel, ComponentPropertyConfigViewModel componentViewModel)
        {
            ((SimpleProperty)loopModel.GetProperty("division")).Value = ((SimpleProperty)viewModel.DivisionField.Property).Value;
            ((SimpleProperty)loopModel.GetProperty("separationPath")).Value = ((SimpleProperty)xmlDataViewModel.SeparationPathField.Property).Value;
            ((SimpleProperty)loopModel.GetProperty(LoopComponentModel.KeyChangeLogConfig)).Value = logConfigViewModel.ChangeLogConfigProperty.Value;
            ((SimpleProperty)loopModel.GetProperty(LoopComponentModel.KeyOutputLog)).Value = logConfigViewModel.OutputLogProperty.Value;
            ((SimpleProperty)loopModel.GetProperty(LoopComponentModel.KeyLogLevel)).Value = logConfigViewModel.LogLevelProperty.Value;
            loopModel.Comment = commentViewModel.Comment;

            // Only the first failing field's message is kept. With a valid division, the flags and
            // messages are cleared.
            var fieldError = viewModel.Fields.FirstOrDefault(field => field.FieldConstraint.HasError);
            if (fieldError != null)
            {
                loopModel.HasError = true;
                loopModel.ErrorMessages = new[] { fieldError.FieldConstraint.ErrorMessage };
            }
            else
            {
                loopModel.HasError = false;
                loopModel.ErrorMessages = null;
            }

            // BeginInvoke queues the refresh on the dispatcher, so it runs after this handler and
            // the rest of Finished have returned.
            System.Windows.Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                componentViewModel.UpdateInputData();
            });
        }

        /// <summary>
        /// Wraps the loop's division setting as one fill-in field and re-checks it as a natural
        /// number whenever it changes.
        /// </summary>
        public class DefaultConfigViewModel : INotifyPropertyChanged
        {
            private readonly ForeachLoopComponentModel model;
            private readonly ConfigElementField divisionField;

            public ConfigElementField DivisionField
            {
                get { return divisionField; }
            }

            public ConfigElementField[] Fields
            {
                // A new one-element array is built on each read.
                get { return new[] { divisionField }; }
            }

            public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };

            public DefaultConfigViewModel(ForeachLoopComponentModel model)
            {
                this.model = model;

                var division =
                    FieldConstraintUtil.CreateFillin(
                        "division",
                        "default",
                        ScriptStrings.ForeachLoopNumberOfProcessLabel);
                // The value is copied into a new SimpleProperty, so edits stay off the model until
                // ConfigureModel writes them back.
                var divisionProperty = new SimpleProperty("division", ((SimpleProperty)model.GetProperty("division")).Value);
                // Each change rechecks the new text and then notifies the field, so its shown
                // constraint state follows the latest value.
                divisionProperty.PropertyValueChanged += (s, a) =>
                {
                    string newValue = ((SimpleProperty)a.NewValue).Value;
                    PropertyConfigUtil.ValidateNaturalNumberFillinValue(division, newValue, ForeachLoopComponentModel.LabelDivision);
                    divisionField.NotifyConstraintChanged();
                };
                // The handler above reads divisionField, which is only assigned here. This works
                // because the handler runs only on later value changes.
                divisionField = new ConfigElementField(division, divisionProperty);
                // The initial value is checked up front because the change handler does not fire
                // for the value loaded from the model.
                PropertyConfigUtil.ValidateNaturalNumberFillinValue(division, divisionProperty.Value, ForeachLoopComponentModel.LabelDivision);

                divisionField.NotifyConstraintChanged();
            }
        }

        /// <summary>
        /// Holds the XML-data tab's fields: an editable separation path plus a help entry showing a
        /// title and description.
        /// </summary>
        public class XmlDataConfigViewModel : INotifyPropertyChanged
        {
            private readonly ForeachLoopComponentModel model;
            private readonly ConfigElementField separationPathField;
            private readonly ConfigElementField informationField;

            public ConfigElementField SeparationPathField
            {
                get { return separationPathField; }
            }

            public ConfigElementField[] Fields
            {
                // Order matters for display: the separation path comes before the help entry.
                get { return new[] { separationPathField, informationField }; }
            }

            public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };

            public XmlDataConfigViewModel(ForeachLoopComponentModel model)
            {
                this.model = model;

                var separationPath =
                    FieldConstraintUtil.CreateFillin(
                        "separationPath",
                        "xmlData",
                        ScriptStrings.ForeachLoopSeparatePath);
                var separationPathProperty = new SimpleProperty("separationPath", ((SimpleProperty)model.GetProperty("separationPath")).Value);
                // Unlike division, no validation is attached to the separation path.
                separationPathField = new ConfigElementField(separationPath, separationPathProperty);

                var information =
                    FieldConstraintUtil.CreateInformation(
                        "information",
                        "xmlData",
                        "",
                        ScriptStrings.ForeachLoopSeparatePathHelpTitle,
                        ScriptStrings.ForeachLoopSeparatePathHelpDescription);
                // This property is never copied to the model; ConfigureModel reads only the
                // separation path from this view model.
                var informationProperty = new SimpleProperty("information", "");
                informationField = new ConfigElementField(information, informationProperty);
            }

        }
    }
}
