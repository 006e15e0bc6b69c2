/*
 * Defines the checkable items listed under export categories. A base class holds the checked flag
 * and its notifications, and subclasses wrap a plain name, a service, a trigger task or a project
 * record to supply an Id, a display name and an icon. ExportCategory subscribes to
 * IsCheckedChanged and writes IsChecked back, so the change check in the setter keeps repeated
 * writes from raising events again. Timestamps are stored raw and converted through
 * DateTimeUtil.FromJavaTime on each read.
 */
using System;
using System.ComponentModel;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.Project;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.DSServer
{
    public abstract class ExportItemBase : IExportItem, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged = delegate { };
        public event EventHandler IsCheckedChanged = delegate { };

        /// <summary>
        /// The flag is two-state, unlike the category's nullable one, and items start checked.
        /// </summary>
        private bool isChecked;

        public ExportItemBase()
        {
            this.isChecked = true;
        }

        public abstract string Id
        {
            get;
        }

        public abstract string Name
        {
            get;
        }

        public abstract string ImageUri
        {
            get;
        }

        public bool IsChecked
        {
            get 
            { 
                return isChecked; 
            }

            set
            { 
                // Events fire only on an actual change, so a category writing the same value again
                // triggers no further callbacks.
                if (isChecked != value)
                {
                    isChecked = value;
                    NotifyPropertyChanged("IsChecked");
                    NotifyIsCheckedChanged();
                }
            }
        }

        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void NotifyIsCheckedChanged()
        {
            IsCheckedChanged(this, EventArgs.Empty);
        }
    }

    public class SimpleItem : ExportItemBase
    {
        private readonly string name;
        private readonly string imageUri;

        public SimpleItem(string name, string imageUri)
        {
            Assert.NotNullNorBlank(name, "Name");
            Assert.NotNullNorBlank(imageUri, "ImageUri");

            this.name = name;
            this.imageUri = imageUri;
        }

        /// <summary>
        /// Id and Name are the same string, so two simple items with the same name share an Id.
        /// </summary>
        public override string Id
        {
            get 
            {
                return this.name;
            }
        }

        public override string Name
        {
            get 
            { 
                return this.name;
            }
        }

        public override string ImageUri
        {
            get { return imageUri; }
        }
    }
    
    /// <summary>
    /// Adds a raw modified timestamp to a SimpleItem. The loader uses it for calendars.
    /// </summary>
    public class DefaultItem : SimpleItem
    {
        private readonly long modified;

        public DefaultItem(string name, long modified, string imageUri)
            : base(name, imageUri)
        {
            this.modified = modified;
        }

        /// <summary>
        /// The value is converted on each read, not cached.
        /// </summary>
        public DateTime Modified
        {
            get
            {
                return DateTimeUtil.FromJavaTime(modified);
            }
        }
    }

    public class ServiceItem : ExportItemBase
    {
        private readonly Service service;

        public ServiceItem(Service service)
        {
            Assert.NotNull(service, "Service");
            this.service = service;
        }

        /// <summary>
        /// A service is identified by its name alone.
        /// </summary>
        public override string Id
        {
            get 
            {
                return this.service.Name;
            }
        }

        public override string Name
        {
            get 
            { 
                return this.service.Name;
            }
        }

        public override string ImageUri
        {
            get 
            {
                return "/WebStudio.Studio;component/Images/Service_small.png";
            }
        }

        /// <summary>
        /// Read from the wrapped service on each access, so it reflects that object's current
        /// value.
        /// </summary>
        public DateTime Registered
        {
            get
            {
                return DateTimeUtil.FromJavaTime(service.Registered);
            }
        }
    }

    public class TriggerItem : ExportItemBase
    {
        private readonly Models.Trigger.Task task;

        public TriggerItem(Models.Trigger.Task task)
        {
            Assert.NotNull(task, "Task");
            this.task = task;
        }

        /// <summary>
        /// Joins owner and name with @: owner ops and task nightly give ops@nightly. Tasks of
        /// different owners that share a name therefore get different Ids, while Name shows only
        /// the task name.
        /// </summary>
        public override string Id
        {
            get 
            {
                return string.Format("{0}@{1}", this.task.Owner, this.task.Name);
            }
        }

        public override string Name
        {
            get
            {
                return this.task.Name;
            }
        }

        public override string ImageUri
        {
            get 
            {
                // The icon comes from a server path chosen by the trigger's module, not from a
                // local image.
                return string.Format("/triggerManager/trigger/{0}/smallicon", task.ModuleName);
            }
        }

        public DateTime Modified
        {
            get 
            {
                // A Modified value of 0 counts as never modified, so the time falls back to
                // Created.
                long value = task.Modified == 0 ? task.Created : task.Modified;
                return DateTimeUtil.FromJavaTime(value);
            }
        }
    }

    public class ProjectItem : ExportItemBase
    {
        private readonly ProjectMetaData project;

        public ProjectItem(ProjectMetaData project)
        {
            Assert.NotNull(project, "ProjectModel");
            this.project = project;
        }

        /// <summary>
        /// Projects are keyed by repository path rather than name, so two projects with the same
        /// name keep distinct Ids.
        /// </summary>
        public override string Id
        {
            get 
            {
                return this.project.RepositoryPath;
            }
        }

        public override string Name
        {
            get
            {
                return this.project.Name;
            }
        }
        
        public override string ImageUri
        {
            get
            {
                return "/WebStudio.Studio;component/Images/Project_small.png";
            }
        }

        /// <summary>
        /// Owner, IsShared and Modified read straight through to the project metadata for display.
        /// </summary>
        public string Owner
        {
            get
            {
                return project.Owner;
            }
        }

        public bool IsShared
        {
            get
            {
                return project.IsShared;
            }
        }

        public DateTime Modified
        {
            get
            {
                return DateTimeUtil.FromJavaTime(project.Modified);
            }
        }
    }

}
