/*
 * Collects a comment and a label for a project commit and sends them through the workspace
 * service. The dialog window's handlers only close it. The commit itself runs in the view model's
 * CompleteCommand, which reads Comment and Label from its Model when it executes and raises
 * CommitCompleted from the service callback. ProjectCommitDialogModel holds the editable fields
 * and a collection of Script rows. Each row pairs a script name with an operation whose display
 * text comes from a static lookup table.
 */
using System;
using System.Windows;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Project;
using Sollador.DataSpider.WebStudio.Resources.Designer.Project;
using Infragistics.Controls.Interactions;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Project
{
    public partial class ProjectCommitDialog : XamDialogWindow
    {
        public ProjectCommitDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This handler only closes the window; it does not start the commit.
        /// </summary>
        private void OnCompleteButtonClick(object sender, RoutedEventArgs e) { this.Close(); }

        private void OnCancelButtonClick(object sender, RoutedEventArgs e) { this.Close(); }
    }

    public class ProjectCommitDialogViewModel : DesignerBaseViewModel
    {
        /// <summary>
        /// Raised from the workspace service's callback rather than when the command executes, so
        /// subscribers hear about the commit only once the service reports back.
        /// </summary>
        public event EventHandler CommitCompleted = delegate { };

        /// <summary>
        /// One model instance lives for the whole view model, so bindings to Model never need a
        /// change notification for the Model property itself.
        /// </summary>
        private readonly ProjectCommitDialogModel model = new ProjectCommitDialogModel();
        private readonly System.Windows.Input.ICommand completeCommand;

        public ProjectCommitDialogViewModel(DesignerContext context, ProjectModel project) : base(context)
        {
            this.completeCommand = new DataSpider.Framework.Util.SimpleCommand
            {
                ExecuteAction = (param) =>
                {
                    // The service is resolved each time the command runs, not when the view model
                    // is constructed.
                    var wss = DesignerContext.GetService<Services.IWorkspaceService>();
                    // Comment and Label are read at execution time, so the latest edits are sent.
                    // The project comes from the constructor's captured argument, and the
                    // callback's project argument is ignored.
                    wss.CommitProjectAsync(project,Model.Comment, Model.Label, (prj) =>
                    {
                        CommitCompleted(this, EventArgs.Empty);
                    });
                }
            };
        }

        public ProjectCommitDialogModel Model { get { return this.model; } }

        public System.Windows.Input.ICommand CompleteCommand { get { return this.completeCommand; } }
    }

    public class ProjectCommitDialogModel : System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged = delegate { };

        public string Comment
        {
            get { return this.comment; }
            set
            {
                this.comment = value;
                NotifyPropertyChanged("Comment");
            }
        }
        public string Label
        {
            get { return this.label; }
            set
            {
                this.label = value;
                NotifyPropertyChanged("Label");
            }
        }
        public System.Collections.ObjectModel.ObservableCollection<Script> Scripts
        {
            get { return this.scripts; }
            set
            {
                this.scripts = value;
                NotifyPropertyChanged("Scripts");
            }
        }

        /// <summary>
        /// Starts as an empty collection rather than null, so bindings to Scripts have something to
        /// enumerate before any assignment.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<Script> scripts =
            new System.Collections.ObjectModel.ObservableCollection<Script>();
        private string comment;
        private string label;

        private void NotifyPropertyChanged(string propertyName)
        {
            this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }

    public class Script
    {
        public Script(string name, ScriptOperation operation)
        {
            this.name = name;
            this.operation = operation;
        }
        private readonly string name;
        private readonly ScriptOperation operation;
        public string Name { get { return this.name; } }
        public string Operation
        {
            get
            {
                // Uses dynamic to read Key and DisplayValue from the untyped table entries. For
                // example, a script built with ScriptOperation.UPDATED shows the UPDATED entry's
                // string.
                return ((dynamic)DataSpider.Framework.Util.ArrayUtil.Find(SCRIPT_OPERATION_LIST, (op) => ((dynamic)op).Key == this.operation)).DisplayValue;
            }
        }

        /// <summary>
        /// Maps each of the three operations DELETED, UPDATED and NEW to its localized display
        /// string.
        /// </summary>
        private static readonly object[] SCRIPT_OPERATION_LIST = new object[] {
            new PKeyValueData<ScriptOperation ,string> (ScriptOperation.DELETED, ProjectStrings.ProjectCommitDialogScriptOperationDeleted),
            new PKeyValueData<ScriptOperation, string>(ScriptOperation.UPDATED , ProjectStrings.ProjectCommitDialogScriptOperationUpdated),
            new PKeyValueData<ScriptOperation,string> (ScriptOperation.NEW,ProjectStrings.ProjectCommitDialogScriptOperationNew)
        };
    }
}
