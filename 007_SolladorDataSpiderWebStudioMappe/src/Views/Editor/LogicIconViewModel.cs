/*
 * View model for a logic block on the mapping canvas, wrapping a LogicModel for the shared
 * IconViewModel machinery. Position and name are stored on the model as X, Y and Comment, and the
 * model's field-change events become property notifications. The connector array is rebuilt
 * whenever the model's input handler types change, and input link updates are forwarded to the
 * mapping canvas. The constructor subscribes to four model events, and OnDisposed removes all four
 * so a disposed view model no longer reacts to the model.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Views.Editor;
using Sollador.DataSpider.WebStudio.Mapper.Models;
using Sollador.DataSpider.WebStudio.Mapper.Views.CustomLogic;
using Sollador.DataSpider.WebStudio.Mapper.Views.Schema;

namespace Sollador.DataSpider.WebStudio.Mapper.Views.Editor
{
    public class LogicIconViewModel : IconViewModel, IMapperItemViewModel, IEditorItem
    {
        /// <summary>
        /// Replaced as a whole on each rebuild, with one entry per model input link.
        /// </summary>
        public InputConnectorViewModel[] inputConnectors;

        public LogicIconViewModel(DesignerContext designerContext, LogicModel logicModel,
                                  EditorCanvasViewModel editorCanvas)
            : base(designerContext, logicModel, editorCanvas)
        {
            CreateInputHandlers(logicModel);

            logicModel.InputHandlerTypesChanged += OnInputHandlerTypesChanged;
            logicModel.StateChanged += OnStateChanged;
            logicModel.FieldValueChanged += OnFieldValueChanged;
            logicModel.InputLinksUpdated += OnInputLinksUpdated;
        }

        public LogicModel LogicModel
        {
            get
            {
                return (LogicModel)RelatedModel;
            }
        }

        /// <summary>
        /// The display name is the model's Comment, so renaming edits the comment.
        /// </summary>
        public String Name
        {
            get
            {
                return LogicModel.Comment;
            }
            set
            {
                LogicModel.Comment = value;
                NotifyPropertyChanged("Name");
            }
        }

        public InputConnectorViewModel[] InputConnectors
        {
            get { return inputConnectors; }
        }

        public Uri IconUri
        {
            get { return LogicModel.ImageUri; }
        }

        public override Point Position
        {
            get
            {
                return new Point(LogicModel.X, LogicModel.Y);
            }
            set
            {
                LogicModel.X = value.X;
                LogicModel.Y = value.Y;
                NotifyPropertyChanged("Position");
            }
        }

        /// <summary>
        /// The same model serves as both input source and output target for links.
        /// </summary>
        public InputSource InputSource
        {
            get { return LogicModel; }
        }

        public OutputTarget OutputTarget
        {
            get { return LogicModel; }
        }

        public override string TooltipText
        {
            get { return LogicModel.DisplayName; }
        }

        public override bool IsTooltipVisible
        {
            get { return true; }
        }

        public bool HasError
        {
            get { return LogicModel.HasError; }
        }

        protected override void OnDisposed()
        {
            base.OnDisposed();

            LogicModel.InputHandlerTypesChanged -= OnInputHandlerTypesChanged;
            LogicModel.StateChanged -= OnStateChanged;
            LogicModel.FieldValueChanged -= OnFieldValueChanged;
            LogicModel.InputLinksUpdated -= OnInputLinksUpdated;
        }

        /// <summary>
        /// The array length and each connector's type come from InputLinkCount and InputTypes, so
        /// InputTypes needs at least that many entries. Each connector is given its index i.
        /// </summary>
        private void CreateInputHandlers(LogicModel logicModel)
        {
            inputConnectors = new InputConnectorViewModel[logicModel.InputLinkCount];
            for (var i = 0; i < logicModel.InputLinkCount; i++)
            {
                inputConnectors[i] = new InputConnectorViewModel(this, logicModel.InputTypes[i], i);
            }

            NotifyPropertyChanged("InputConnectors");

            NotifyPropertyChanged("Position");
        }

        /// <summary>
        /// Position fields raise Position, and the comment field raises Name. Any other field
        /// raises nothing.
        /// </summary>
        private void OnFieldValueChanged(IField field, FieldValueChangedEventArgs args)
        {
            if (field.Name == LogicModel.KeyLocationX || field.Name == LogicModel.KeyLocationY)
            {
                NotifyPropertyChanged("Position");
            }
            else if (field.Name == LogicModel.KeyComment)
            {
                NotifyPropertyChanged("Name");
            }
        }

        private void OnStateChanged(object sender, EventArgs e)
        {
            // Unlike the other handlers, this one raises its notification through
            // ThreadUtil.InvokeInMainThread rather than on the calling thread.
            ThreadUtil.InvokeInMainThread(() => NotifyPropertyChanged("HasError"));
        }

        private void OnInputHandlerTypesChanged(object sender, EventArgs e)
        {
            CreateInputHandlers(LogicModel);
        }

        /// <summary>
        /// Asks the canvas to redraw each connected input and skips empty slots with null links.
        /// EditorCanvas must be a MappingCanvasViewModel, or the cast throws.
        /// </summary>
        private void OnInputLinksUpdated(object sender, EventArgs e)
        {
            for (var i = 0; i < LogicModel.InputLinkCount; i++)
            {
                if (LogicModel.GetInputLink(i) != null)
                {
                    ((MappingCanvasViewModel)EditorCanvas).UpdateLink(LogicModel.GetInputLink(i));
                }
            }
        }
    }
}
