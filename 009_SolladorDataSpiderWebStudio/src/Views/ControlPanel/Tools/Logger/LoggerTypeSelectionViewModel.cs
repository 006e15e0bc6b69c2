/*
 * Backs the wizard page where a logger type is chosen. The constructor creates the TypeSelection
 * and subscribes to it, so every change of the chosen type recomputes the wizard button states.
 * Init requests the available types from LoggingManager, and the callback appends them to Types.
 * Types is an ObservableCollection, so bound lists see each added item.
 */
using System.Collections.ObjectModel;
using Sollador.DataSpider.WebStudio.Models.Logging;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Logger
{
    public class LoggerTypeSelectionViewModel
    {
        private readonly TypeSelection selection;
        private readonly ButtonModel buttonModel;
        private readonly ObservableCollection<LoggerType> typeList = new ObservableCollection<LoggerType>();
        
        public LoggerTypeSelectionViewModel(ButtonModel buttonModel)
        {
            this.buttonModel = buttonModel;
            this.selection = new TypeSelection();
            this.selection.SelectionChanged += new Sollador.DataSpider.Framework.Util.ValueChangedEventHandler<LoggerType>(OnSelectionChanged);
        }

        public void Init()
        {
            // The list is filled in the callback and not on return, so Types can still be empty
            // right after Init.
            LoggingManager.Instance.GetLoggerTypes(delegate(LoggerType[] types)
            {
                foreach (LoggerType type in types)
                {
                    this.typeList.Add(type);
                }
            });
        }

        public void SetButtonState()
        {
            this.buttonModel.IsBackEnabled = false;
            // Next is enabled only once a type is chosen. Back and Finish are always off on this
            // page, and Cancel is always on.
            this.buttonModel.IsNextEnabled = this.selection.Type != null;
            this.buttonModel.IsFinishEnabled = false;
            this.buttonModel.IsCancelEnabled = true;
        }

        public ObservableCollection<LoggerType> Types 
        {
            get { return this.typeList; }
        }

        public TypeSelection Selection
        {
            get { return this.selection; }
        }

        private void OnSelectionChanged(object sender, Sollador.DataSpider.Framework.Util.ValueChangedEventArgs<LoggerType> e)
        {
            // TypeSelection raises this after storing the new type, so Selection.Type already
            // holds it when the buttons are recomputed.
            SetButtonState();
        }
    }
}
