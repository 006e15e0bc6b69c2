/*
 * Sets up the designer's service layer on top of a studio context. It builds a child service
 * container, creates the designer services in dependency order and registers them. It then starts
 * an asynchronous chain that initializes the component configurator and reports the outcome once
 * through the caller's callback. Later lookups go through GetService and GetUiService against that
 * container, and Dispose stops a script that is paused at a breakpoint.
 */
using System;

using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.Services;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Models.Services;
using Sollador.DataSpider.WebStudio.Designer.Models.Workspace;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.WebStudio.Designer.Views.Adapter;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.WebStudio.Services;

using Object = System.Object;

namespace Sollador.DataSpider.WebStudio.Designer.Models
{
  public class DesignerContext : IDisposable
  {
    private readonly StudioContext studioContext;
    private readonly ServiceContainer services;

    public DesignerContext (StudioContext studioContext, Action<Exception> callback)
    {
      // A null studio context fails here, before any service is built.
      Assert.NotNull (studioContext, "StudioContext");

      this.studioContext = studioContext;

      // m_studioContext의 services를 참조해서, 현재 instance에서 유효한 service를 검색할 수 있도록, 
      // 완전히 새로운 서비스 컨테이너를 생성한다.
      this.services = new ServiceContainer (studioContext.Services);

      // These three are shared with the studio and only borrowed here; they are not registered in
      // the designer container below.
      IProjectService projectService = studioContext.GetService<IProjectService> ();
      IServiceService serviceService = studioContext.GetService<IServiceService> ();
      IFileSystemService fileSystemService = studioContext.GetService<IFileSystemService> ();

      // Each designer service gets this context, and the constructor arguments fix the build
      // order. ContextService needs the selection service, WorkspaceService needs the project,
      // script and context services, and script execution needs the workspace and context
      // services, so moving a line above its dependencies will not compile.
      ISelectionService selectionSerivce = new SelectionService (this);
      IScriptService scriptService = new ScriptService (this);
      IDataProcessingCallComponentService dataProcessingCallComponentService = new DataProcessingCallComponentService (this);
      IComponentConfiguratorService componentConfigService = new ComponentConfiguratorService (this);
      IRelationConfiguratorService relationConfiguratorService = new RelationConfiguratorService (this);
      IContextService contextService = new ContextService (this, selectionSerivce);
      IWorkspaceService workspaceService = new WorkspaceService (this, projectService, scriptService, contextService);
      IScriptExecutionService scriptExecutionService = new ScriptExecutionService (this, workspaceService, contextService);
      IExecutionLogService executionLogService = new ExecutionLogService (this, scriptExecutionService);
      IErrorDetailLogService errorDetailLogService = new ErrorDetailLogService (this, scriptExecutionService);
      IDebugInfoService debugInfoService = new DebugInfoService (this);
      ICommandService commandService = new CommandService (this, selectionSerivce, workspaceService,
        projectService, scriptService, serviceService, contextService, scriptExecutionService, fileSystemService);

      IClipboardService clipboardService = new ClipboardService (this);

      // Registration follows construction, so none of these services is in the container while the
      // constructors above run; ClipboardService and DebugInfoService take no other service.
      services.RegisterService<ISelectionService> (selectionSerivce);
      services.RegisterService<IWorkspaceService> (workspaceService);
      services.RegisterService<IScriptExecutionService> (scriptExecutionService);
      services.RegisterService<IScriptService> (scriptService);
      services.RegisterService<IDataProcessingCallComponentService> (dataProcessingCallComponentService);
      services.RegisterService<IComponentConfiguratorService> (componentConfigService);
      services.RegisterService<IRelationConfiguratorService> (relationConfiguratorService);
      services.RegisterService<IExecutionLogService> (executionLogService);
      services.RegisterService<IErrorDetailLogService> (errorDetailLogService);
      // Transformation Mapping Editor에서 사용 할 XPLEditor 문맥 정보
      services.RegisterService<IContextService> (contextService);
      services.RegisterService<IDebugInfoService> (debugInfoService);
      services.RegisterService<ICommandService> (commandService);
      services.RegisterService<IClipboardService> (clipboardService);

      AdapterInitializer.Initialize ();

      // failed is shared by both closures: the configurator callback sets it and the done task
      // reads it to decide whether to report success.
      Action doneTask = null;
      Action<Exception> erroCallback = null;
      bool failed = false;
      using (AsyncTaskManager taskManager = new AsyncTaskManager ())
      {
        // The component configurator is initialised first; on failure the callback gets the
        // exception and the done task still runs, to end the chain, but does not call back.
        Action WorkSpaceInitializeTask = () =>
          componentConfigService.Initialize (exception =>
                                               {
                                                 if (exception != null)
                                                 {
                                                   callback (exception);
                                                   failed = true;
                                                 }

                                                 // DoNext runs on both paths, so the chain reaches
                                                 // the done task even after a failure.
                                                 taskManager.DoNext ();
                                               });

        // The error callback handed over with the first task forwards any exception to the
        // caller's callback unchanged.
        if (erroCallback == null)
          erroCallback = (ex) => callback (ex);
        taskManager.BeginInvoke (WorkSpaceInitializeTask, erroCallback);

        if (doneTask == null)
          doneTask = () =>
          {
            // Success is reported as callback(null), so callers tell the outcome apart by a null
            // exception.
            if (!failed)
              callback (null);
            taskManager.DoNext ();
          };
        taskManager.BeginInvoke (doneTask);
      }
    }

    /// <summary>
    /// Only a script stopped at a breakpoint is halted; a running one is left alone, and the
    /// registered services are not disposed here.
    /// </summary>
    public void Dispose ()
    {
      IScriptExecutionService executionService = GetService<IScriptExecutionService> ();
      if (executionService != null && executionService.IsStoppingAtBreakpoint)
        executionService.StopScript ();

      GC.SuppressFinalize (this);
    }

    public StudioContext StudioContext
    {
      get { return this.studioContext; }
    }

    public IServices Services
    {
      get { return this.services; }
    }

    /// <summary>
    /// Same container as Services, exposed as its concrete type so callers can register further
    /// services on it.
    /// </summary>
    public ServiceContainer ServiceContainer
    {
      get { return this.services; }
    }

    /// <summary>
    /// Resolves through the designer container, which is where the services registered in the
    /// constructor live.
    /// </summary>
    public TType GetService<TType> ()
        where TType : IService
    {
      return this.services.GetService<TType> ();
    }

    public TType GetUiService<TType> ()
        where TType : IUiService
    {
      return this.services.GetUiService<TType> ();
    }
  }
}
