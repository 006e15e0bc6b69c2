/*
 * View model for the property inspector. It exposes the EditorContext and Groups of whichever
 * property-config view model is currently assigned, and mirrors the context service's lock state
 * in IsLocked. Assigning PropertyConfigViewModel disposes the previous one and copies the new
 * one's values into notifying properties; assigning null clears them. The constructor subscribes
 * to LockStateChanged and Dispose unsubscribes, so Dispose must be called to release the handler
 * that the service holds.
 */
using System;
using System.Collections.ObjectModel;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.PropertyConfig;
using Sollador.DataSpider.WebStudio.Views.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.Framework.Util;


namespace Sollador.DataSpider.WebStudio.Designer.Views.PropertyInspector
{
    public class PropertyInspectorViewModel : DesignerBaseViewModel, IViewerViewModel, IDesignerPartViewModel, IDisposable
    {
        /// <summary>
        /// Taken from the designer context at construction. Through the event subscription, the
        /// service keeps a reference back to this instance.
        /// </summary>
        readonly IContextService contextService;

        IPropertyConfigViewModel propertyConfigViewModel;
        EditorContext editorContext;
        ObservableCollection<ConfigElementGroup> configElementGroups;
        bool isLocked;

        public PropertyInspectorViewModel(DesignerContext context)
            : base(context)
        {
            contextService = context.GetService<IContextService>();
            contextService.LockStateChanged += OnContextServiceLockStateChanged;
        }

        public void Dispose()
        {
            contextService.LockStateChanged -= OnContextServiceLockStateChanged;
        }

        public IPropertyConfigViewModel PropertyConfigViewModel
        {
            get { return propertyConfigViewModel; }
            set
            {
                // The inspector owns the assigned config view model, so the previous one is
                // disposed before it is replaced.
                if (propertyConfigViewModel != null)
                    propertyConfigViewModel.Dispose();

                propertyConfigViewModel = value;
                if (propertyConfigViewModel != null)
                {
                    // These are copied at assignment time. If the config view model later replaces
                    // its EditorContext or Groups, this inspector does not see the new values.
                    EditorContext = propertyConfigViewModel.EditorContext;
                    Groups = propertyConfigViewModel.Groups;
                }
                else
                {
                    EditorContext = null;
                    Groups = null;
                }
            }
        }

        public EditorContext EditorContext
        {
            get { return editorContext; }
            set
            {
                editorContext = value;
                NotifyPropertyChanged("EditorContext");
            }
        }

        public ObservableCollection<ConfigElementGroup> Groups
        {
            get { return configElementGroups; }
            set
            {
                configElementGroups = value;
                NotifyPropertyChanged("Groups");
            }
        }

        public bool IsLocked
        {
            get { return isLocked; }
            set
            {
                isLocked = value;
                NotifyPropertyChanged("IsLocked");
            }
        }

        public void SetupCommands(IMenuProvider provider)
        {
        }

        void OnContextServiceLockStateChanged(object sender, ValueChangedEventArgs<bool> valueChangedEventArgs)
        {
            // Copies the new lock state so that bindings on IsLocked refresh.
            IsLocked = valueChangedEventArgs.NewValue;
        }
    }
}
