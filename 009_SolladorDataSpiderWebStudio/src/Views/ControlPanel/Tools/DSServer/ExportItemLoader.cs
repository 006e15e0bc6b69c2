/*
 * Builds a fixed set of export categories and fills each one with items fetched from the studio's
 * services. The constructor creates one ExportCategory per CategoryId and a CountDownNotifier
 * sized to the number of categories. Start issues one request per source, and each completion
 * callback adds its items to its category and counts the notifier down. When the notifier raises
 * AllDone, the loader raises Done, and from then on the indexer hands out categories. The
 * categories stay flat here: items are added, subcategories are not.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.Calendar;
using Sollador.DataSpider.WebStudio.Models.Project;
using Sollador.DataSpider.WebStudio.Models.Logging;
using Sollador.DataSpider.WebStudio.Models.FileSystem;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.DSServer;
using Sollador.DataSpider.WebStudio.Models.GlobalResource;
using Sollador.DataSpider.WebStudio.Models.Environment;
using Sollador.DataSpider.WebStudio.Models.Trigger;
using Sollador.DataSpider.WebStudio.Models.GlobalSchema;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.DSServer
{
    // Inside Views.ControlPanel.Tools these names are also tool namespaces.
    using Logger = Sollador.DataSpider.WebStudio.Models.Logging.Logger;
    using Mount = Sollador.DataSpider.WebStudio.Models.FileSystem.Mount;
    using GlobalSchema = Sollador.DataSpider.WebStudio.Models.GlobalSchema.GlobalSchema;

    public class ExportItemLoader
    {
        public event EventHandler Done = delegate { };

        /// <summary>
        /// Each category is filled by one loader callback. User and Group share LoadUsersAndGroups.
        /// </summary>
        private readonly Dictionary<CategoryId, ExportCategory> categoryTable;
        /// <summary>
        /// Counts the categories still loading. It starts at the table's size and expects one
        /// CountDown per category.
        /// </summary>
        private readonly CountDownNotifier notifier;
        private readonly StudioContext context;

        private readonly IFileSystemService fileSystemService;
        private readonly IUserService userService;
        private readonly ICalendarService calendarService;
        private readonly IProjectService projectService;
        private readonly IGlobalResourceService globalResourceService;
        private readonly ITriggerService triggerService;
        private readonly IServiceService serviceService;
        private readonly IGlobalSchemaService globalSchemaService;

        public ExportItemLoader(StudioContext context)
        {
            Assert.NotNull(context, "StudioContext");

            // There are eleven entries, so the notifier below starts at eleven. Adding a category
            // here also needs a loader in Start that counts down once for it, so that the count
            // and the CountDown calls stay equal.
            this.categoryTable = new Dictionary<CategoryId, ExportCategory>()
            {
                { CategoryId.User, new ExportCategory(CategoryId.User, DSServerStrings.User, "/WebStudio.Studio;component/Images/ControlPanel/UserAccount/User_small.png") },
                { CategoryId.Group, new ExportCategory(CategoryId.Group, DSServerStrings.Group, "/WebStudio.Studio;component/Images/ControlPanel/UserAccount/Group_small.png") },
                { CategoryId.Service, new ExportCategory(CategoryId.Service, DSServerStrings.Service, "/WebStudio.Studio;component/Images/MyServices_small.png") },
                { CategoryId.GlobalResource, new ExportCategory(CategoryId.GlobalResource, DSServerStrings.GlobalResource, "/WebStudio.Studio;component/Images/ControlPanel/GlobalResource/GlobalDataResourceManager_small.png") },
                { CategoryId.EnvironmentVariable, new ExportCategory(CategoryId.EnvironmentVariable, DSServerStrings.EnvironmentVariable, "/WebStudio.Studio;component/Images/ControlPanel/Environment/Variables_small.png") },
                { CategoryId.Trigger, new ExportCategory(CategoryId.Trigger, DSServerStrings.Trigger, "/WebStudio.Studio;component/Images/MyTriggers_small.png") },
                { CategoryId.Calendar, new ExportCategory(CategoryId.Calendar, DSServerStrings.Calendar, "/WebStudio.Studio;component/Images/ControlPanel/Calendar/CalendarManager_small.png") },
                { CategoryId.Project, new ExportCategory(CategoryId.Project, DSServerStrings.ProjectFile, "/WebStudio.Studio;component/Images/MyProjects_small.png") },
                { CategoryId.Logger, new ExportCategory(CategoryId.Logger, DSServerStrings.LoggerSettings, "/WebStudio.Studio;component/Images/ControlPanel/Logger/LoggerManager_small.png") },
                { CategoryId.MountPoint, new ExportCategory(CategoryId.MountPoint, DSServerStrings.MountPoint, "/WebStudio.Studio;component/Images/ControlPanel/Mount/MountManager_small.png") },
                { CategoryId.GlobalSchema, new ExportCategory(CategoryId.GlobalSchema, DSServerStrings.GlobalSchema, "/WebStudio.Studio;component/Images/ControlPanel/GlobalSchema/GlobalSchema_small.png") }
            };
            this.notifier = new CountDownNotifier(categoryTable.Keys.Count);
            // AllDone is relayed through NotifyDone as this loader's Done event.
            this.notifier.AllDone += NotifyDone;

            this.context = context;
            this.fileSystemService = context.GetService<IFileSystemService>();
            this.userService = context.GetService<IUserService>();
            this.calendarService = context.GetService<ICalendarService>();
            this.projectService = context.GetService<IProjectService>();
            this.globalResourceService = context.GetService<IGlobalResourceService>();
            this.triggerService = context.GetService<ITriggerService>();
            this.serviceService = context.GetService<IServiceService>();
            this.globalSchemaService = context.GetService<IGlobalSchemaService>();
        }

        /// <summary>
        /// Throws InvalidOperationException while the notifier's IsAllDone returns false, so
        /// callers cannot read a partly filled category. An id missing from the table makes the
        /// dictionary throw KeyNotFoundException.
        /// </summary>
        public ExportCategory this[CategoryId id]
        {
            get
            {
                if (notifier.IsAllDone() == false)
                {
                    throw new InvalidOperationException("Loading has not finished.");
                }
                return this.categoryTable[id];
            }
        }

        /// <summary>
        /// Ten calls produce eleven countdowns, because LoadUsersAndGroups counts down once for
        /// users and once for groups. Every loader except LoadProjects adds its items from a
        /// callback. LoadProjects reads its list directly and counts down before it returns.
        /// </summary>
        public void Start()
        {
            LoadUsersAndGroups();
            LoadServices();
            LoadGlobalResources();
            LoadEnvironmentVariables();
            LoadTriggers();

            LoadCalendars();
            LoadProjects();
            LoadLoggers();
            LoadMountPoints();
            LoadGlobalSchemas();
        }

        private void LoadUsersAndGroups()
        {
            // A single request supplies both the User and the Group category.
            this.userService.GetUserAndGroupNames(
                delegate(string[] users, string[] groups)
                {
                    foreach (string item in users)
                    {
                        this.categoryTable[CategoryId.User].Add(new SimpleItem(item, 
                            "/WebStudio.Studio;component/Images/ControlPanel/UserAccount/User_small.png"));
                    }
                    // The count goes down per category, so this call and the one after the groups
                    // loop account for two of the eleven.
                    this.notifier.CountDown();

                    foreach (string item in groups)
                    {
                        this.categoryTable[CategoryId.Group].Add(new SimpleItem(item,
                            "/WebStudio.Studio;component/Images/ControlPanel/UserAccount/Group_small.png"));
                    }
                    this.notifier.CountDown();
                }
            );
        }

        private void LoadServices()
        {
            this.serviceService.GetServices(
                delegate(Service[] services)
                {
                    foreach (Service item in services)
                    {
                        this.categoryTable[CategoryId.Service].Add(new ServiceItem(item));
                    }
                    this.notifier.CountDown();
                }
            );
        }

        private void LoadGlobalResources()
        {
            this.globalResourceService.GetGlobalResourceList(
                delegate(Models.GlobalResource.GlobalResource[] resources)
                {
                    // Resources are sorted by Name with string.CompareTo, a culture-sensitive
                    // comparison, before they are added, so they appear in name order.
                    Array.Sort(resources, delegate(Models.GlobalResource.GlobalResource res1, Models.GlobalResource.GlobalResource res2)
                    {
                        return res1.Name.CompareTo(res2.Name);
                    });

                    foreach (Models.GlobalResource.GlobalResource item in resources)
                    {
                        // The icon is a server path built from the module and resource names. For
                        // example, module db and resource conn give
                        // /globalResourceManager/image/db/conn/icon.
                        this.categoryTable[CategoryId.GlobalResource].Add(new SimpleItem(item.Name,
                            string.Format("/globalResourceManager/image/{0}/{1}/icon", item.ModuleName, item.ResourceName)));
                    }
                    this.notifier.CountDown();
                }
            );
        }

        private void LoadEnvironmentVariables()
        {
            EnvironmentManager.Instance.GetVariables(
                delegate(EnvironmentVariable[] variables)
                {
                    foreach (EnvironmentVariable item in variables)
                    {
                        this.categoryTable[CategoryId.EnvironmentVariable].Add(new SimpleItem(item.Name,
                            "/WebStudio.Studio;component/Images/ControlPanel/Environment/Variable_small.png"));
                    }
                    this.notifier.CountDown();
                }
            );
        }

        private void LoadTriggers()
        {
            this.triggerService.GetTasks(
                delegate(Task[] tasks)
                {
                    foreach (Task item in tasks)
                    {
                        // TriggerItem builds its Id from owner and name and its icon from the
                        // task's module name.
                        this.categoryTable[CategoryId.Trigger].Add(new TriggerItem(item));
                    }
                    this.notifier.CountDown();
                }
            );
        }

        private void LoadCalendars()
        {
            this.calendarService.GetCustomCalendarInfos(
                delegate(CustomCalendarInfo[] infos)
                {
                    foreach (CustomCalendarInfo item in infos)
                    {
                        // Calendars use DefaultItem so the modified timestamp is kept alongside
                        // the name.
                        this.categoryTable[CategoryId.Calendar].Add(new DefaultItem(item.Name, item.Modified, 
                            "/WebStudio.Studio;component/Images/ControlPanel/Calendar/Calendar_small.png"));
                    }
                    this.notifier.CountDown();
                }
            );
        }

        private void LoadProjects()
        {
            // Unlike the other loaders, this one takes the project list directly, so the Project
            // countdown happens inside Start.
            foreach (ProjectMetaData md in this.projectService.GetProjectList())
            {
                this.categoryTable[CategoryId.Project].Add(new ProjectItem(md));
            }
            this.notifier.CountDown();
        }

        private void LoadLoggers()
        {
            LoggingManager.Instance.GetLoggerList(
                delegate(Logger[] loggers)
                {
                    foreach (Logger item in loggers)
                    {
                        this.categoryTable[CategoryId.Logger].Add(new SimpleItem(item.Name,
                            "/WebStudio.Studio;component/Images/ControlPanel/Logger/Logger_small.png"));
                    }
                    this.notifier.CountDown();
                }
            );
        }

        private void LoadMountPoints()
        {
            this.fileSystemService.GetMountPointList(
                delegate(Mount[] mountPoints)
                {
                    foreach (Mount m in mountPoints)
                    {
                        // The mount point's AbsolutePath is used as both the name and the Id of
                        // the item.
                        this.categoryTable[CategoryId.MountPoint].Add(new SimpleItem(m.MountPoint.AbsolutePath,
                            "/WebStudio.Studio;component/Images/ControlPanel/Mount/MountPoint_small.png"));
                    }
                    this.notifier.CountDown();
                }
            );
        }

        private void LoadGlobalSchemas()
        {
            this.globalSchemaService.GetGlobalSchemaList(
                delegate(GlobalSchema[] schemas)
                {
                    // Schemas are sorted with CompareOrdinal, which compares character codes,
                    // unlike the culture-sensitive comparison used for global resources. For
                    // example, a name starting with Z sorts before one starting with a.
                    Array.Sort(schemas, delegate(GlobalSchema schema1, GlobalSchema schema2) {
                        return string.CompareOrdinal(schema1.Name, schema2.Name);
                    });

                    foreach (GlobalSchema item in schemas)
                    {
                        this.categoryTable[CategoryId.GlobalSchema].Add(new SimpleItem(item.Name,
                            "/WebStudio.Studio;component/Images/ControlPanel/GlobalSchema/GlobalSchema_small.png"));
                    }
                    this.notifier.CountDown();
                }
            );
        }

        /// <summary>
        /// Raises Done with the loader as sender, not the notifier.
        /// </summary>
        private void NotifyDone(object sender, EventArgs e)
        {
            this.Done(this, EventArgs.Empty);
        }
    }
}
