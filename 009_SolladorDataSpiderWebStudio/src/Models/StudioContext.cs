/*
 * Holds the state of one logged-in session: the user, a container of client services, a keyed
 * attribute store and two flags read from the server. The constructor first registers the services
 * it can build directly. It then queues steps on an AsyncTaskManager, and each step hands DoNext
 * to a service as its completion callback. The last step reports success by calling the caller's
 * callback with null; a failing step passes its exception instead. Reconnect reruns the login
 * sequence and copies the fresh user and flags into this instance, and the PostCommand methods tag
 * each request with the current user's name.
 */
using System;
using System.Collections.Generic;
using Sollador.DataSpider.Framework.Services;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.Auth;
using Sollador.DataSpider.WebStudio.Models.Calendar;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.WebStudio.Models.Config;
using Sollador.DataSpider.WebStudio.Models.Database;
using Sollador.DataSpider.WebStudio.Models.FileSystem;
using Sollador.DataSpider.WebStudio.Models.FTPServer;
using Sollador.DataSpider.WebStudio.Models.GlobalResource;
using Sollador.DataSpider.WebStudio.Models.GlobalSchema;
using Sollador.DataSpider.WebStudio.Models.Project;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.ScriptRunnerSQS;
using Sollador.DataSpider.WebStudio.Models.Server;
using Sollador.DataSpider.WebStudio.Models.Service;
using Sollador.DataSpider.WebStudio.Models.Trigger;
using Sollador.DataSpider.WebStudio.Models.Version;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views;

namespace Sollador.DataSpider.WebStudio.Models
{
	public class StudioContext
	{
		/// <summary>
		/// Kept so that Reconnect can run the same login again.
		/// </summary>
		private readonly LoginSequence loginSequence;

		private readonly ServiceContainer services = new ServiceContainer();

		private DSUser loginUser;

		private bool isRepositoryAvailable;

		/// <summary>
		/// Guarded by locking on the dictionary itself in both GetAttribute and SetAttribute.
		/// </summary>
		private readonly IDictionary<string, object> attributes = new Dictionary<string, object>();

		private bool isTeamDevelopmentEnabled;

		public IServices Services => services;

		public ServiceContainer ServiceContainer => services;

		public DSUser LoginUser => loginUser;

		public bool IsRepositoryAvailable => isRepositoryAvailable;

		public bool IsTeamDevelopmentEnabled => isTeamDevelopmentEnabled;

		public event EventHandler<ValueChangedEventArgs<bool>> IsRepositoryAvailableChanged;

		public StudioContext(LoginSequence loginSequence, DSUser loginUser, Action<Exception> callback)
		{
			this.loginSequence = loginSequence;
			this.loginUser = loginUser;
			// Each service receives this context; the project service also needs the file-system
			// service, so that one is built first.
			IFileSystemService fileSystemService = new FileSystemService(this);
			IProjectService projectService = new ProjectService(this, fileSystemService);
			IUserService userService = new UserService(this);
			IVersionService versionService = new VersionService(this);
			ICalendarService calendarService = new CalendarService(this);
			IDatabaseService ds = new DatabaseService(this);
			ITriggerService triggerService = new TriggerService(this);
			IGlobalResourceService globalResourceService = new GlobalResourceService(this);
			IFTPServerService fTPServerService = new FTPServerManager(this);
			IServiceService serviceService = new ServiceService(this);
			IScriptRunnerSQSService scriptRunnerSQSService = new ScriptRunnerSQSService(this);
			IGlobalSchemaService globalSchemaService = new GlobalSchemaService(this);
			IPropertyService propertyService = new PropertyService(this);
			services.RegisterService(fileSystemService);
			services.RegisterService(projectService);
			services.RegisterService(userService);
			services.RegisterService(versionService);
			services.RegisterService(calendarService);
			services.RegisterService(ds);
			services.RegisterService(triggerService);
			services.RegisterService(globalResourceService);
			services.RegisterService(fTPServerService);
			services.RegisterService(serviceService);
			services.RegisterService(scriptRunnerSQSService);
			services.RegisterService(globalSchemaService);
			services.RegisterService(propertyService);
			projectService.RefreshProjectList();
			using AsyncTaskManager taskManager = new AsyncTaskManager();
			// The first delegate starts a step and hands DoNext to the service as its completion
			// signal; the second forwards a failure to the caller's callback.
			taskManager.BeginInvoke(delegate
			{
				services.RegisterService((IWebStudioConfigService)new WebStudioConfigService(this, taskManager.DoNext));
			}, delegate(Exception ex)
			{
				callback(ex);
			});
			taskManager.BeginInvoke(delegate
			{
				services.RegisterService((ICharsetInfoService)new CharsetInfoService(this, taskManager.DoNext));
			}, delegate(Exception ex)
			{
				callback(ex);
			});
			taskManager.BeginInvoke(delegate
			{
				// The flag is stored before DoNext is called, so it is set by the time the step is
				// reported finished.
				services.RegisterService((ISystemService)new SystemService(this, delegate(bool isTeamDevelopmentEnabled)
				{
					this.isTeamDevelopmentEnabled = isTeamDevelopmentEnabled;
					taskManager.DoNext();
				}));
			}, delegate(Exception ex)
			{
				callback(ex);
			});
			taskManager.BeginInvoke(delegate
			{
				// Records the server's answer for IsRepositoryAvailable;
				// IsRepositoryAvailableChanged is not raised here.
				ds.CheckRepositoryAvailability(delegate(bool available)
				{
					isRepositoryAvailable = available;
					taskManager.DoNext();
				});
			}, delegate(Exception ex)
			{
				callback(ex);
			});
			taskManager.BeginInvoke(delegate
			{
				triggerService.LoadTriggerInfos(taskManager.DoNext);
			}, delegate(Exception ex)
			{
				callback(ex);
			});
			taskManager.BeginInvoke(delegate
			{
				globalResourceService.InitCategories(taskManager.DoNext);
			}, delegate(Exception ex)
			{
				callback(ex);
			});
			// This final step has no error handler; it signals success by passing null, so callers
			// must treat a null exception as a finished initialisation.
			taskManager.BeginInvoke(delegate
			{
				callback(null);
				taskManager.DoNext();
			}, null);
		}

		public TType GetService<TType>() where TType : IService
		{
			return services.GetService<TType>();
		}

		public TType GetUiService<TType>() where TType : IUiService
		{
			return services.GetUiService<TType>();
		}

		/// <summary>
		/// Returns null both for a missing key and for a key stored with a null value.
		/// </summary>
		public object GetAttribute(string key)
		{
			object value;
			lock (attributes)
			{
				if (attributes.TryGetValue(key, out value))
				{
					return value;
				}
				return null;
			}
		}

		/// <summary>
		/// Returns the replaced value, or null when the key is new; as with GetAttribute, a null
		/// return does not prove the key was absent.
		/// </summary>
		public object SetAttribute(string key, object value)
		{
			object previousValue;
			lock (attributes)
			{
				if (attributes.TryGetValue(key, out previousValue))
				{
					attributes[key] = value;
					return previousValue;
				}
				attributes.Add(key, value);
				return null;
			}
		}

		/// <summary>
		/// The login sequence yields a new context, but on success only the user and the two flags
		/// are copied, so this instance keeps its own services and attributes. On failure nothing
		/// changes, and the result still reaches the callback if one was given.
		/// </summary>
		public void Reconnect(Action<LoginResult> callback)
		{
			loginSequence.Execute(delegate(LoginResult result, StudioContext newContext)
			{
				if (result.Status == LoginStatus.Success)
				{
					loginUser = newContext.loginUser;
					isRepositoryAvailable = newContext.isRepositoryAvailable;
					isTeamDevelopmentEnabled = newContext.isTeamDevelopmentEnabled;
				}
				if (callback != null)
				{
					callback(result);
				}
			});
		}

		/// <summary>
		/// All three variants add LoginUser.Name, so a login user must be present. The synchronous
		/// one returns the Response, while the async and parallel ones deliver it to the callback.
		/// The two flags choose whether communication and server errors are thrown.
		/// </summary>
		public Response PostCommandSync(string uri, Request request, bool throwsCommunicationError = true, bool throwsServerError = true)
		{
			return CommandUtil.PostCommandSync(uri, request, LoginUser.Name, throwsCommunicationError, throwsServerError);
		}

		public void PostCommandAsync(string uri, Request request, ResponseReceiveHandler callback, bool throwsCommunicationError = true, bool throwsServerError = true)
		{
			CommandUtil.PostCommandAsync(uri, request, callback, LoginUser.Name, throwsCommunicationError, throwsServerError);
		}

		public void PostCommandParallel(string uri, Request request, ResponseReceiveHandler callback, bool throwsCommunicationError = true, bool throwsServerError = true)
		{
			CommandUtil.PostCommandParallel(uri, request, callback, LoginUser.Name, throwsCommunicationError, throwsServerError);
		}
	}
}
