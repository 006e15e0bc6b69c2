/*
 * Declares the designer's shared working context: the workspace, the selected project, script,
 * folder, variable and workspace item, and the copied item, editing and debugging scripts and lock
 * and paste flags. A ValueChangedEventHandler event is declared for each selection, the copied
 * item, the editing script and the lock state, so listeners can follow those changes.
 */
using Sollador.DataSpider.Framework;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Models.Project;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;

namespace Sollador.DataSpider.WebStudio.Designer.Services
{


      /// <summary>
      /// WEBStudio의 현재 작업 컨텍스트 종보 서비스.
      /// </summary>
    public interface IContextService : Framework.Services.IService
    {
        event ValueChangedEventHandler<ScriptContent> EditingScriptChanged;
        event ValueChangedEventHandler<ProjectModel> SelectedProjectChanged;
        event ValueChangedEventHandler<ScriptModel> SelectedScriptChanged;
        event ValueChangedEventHandler<FolderModel> SelectedFolderChanged;
        event ValueChangedEventHandler<VariableModel> SelectedVariableChanged;
        event ValueChangedEventHandler<NamedObject> SelectedWorkspaceItemChanged;
        event ValueChangedEventHandler<NamedObject> CopiedWorkspaceItemChanged;
        event ValueChangedEventHandler<bool> LockStateChanged;

        /// <summary>
        /// The workspace and the selected items are read-only here, while the copied item, the
        /// scripts and both flags below can be set through the interface.
        /// </summary>
        WorkspaceModel Workspace { get; }
        ProjectModel SelectedProject { get; }
        ScriptModel SelectedScript { get; }
        FolderModel SelectedFolder { get; }
        VariableModel SelectedVariable { get; }
        NamedObject SelectedWorkspaceItem { get; }
        NamedObject CopiedWorkspaceItem { get; set; }
        ScriptContent EditingScript { get; set; }
        /// <summary>
        /// DebuggingScript and IsPasting have no matching change event.
        /// </summary>
        ScriptContent DebuggingScript { get; set; }
        bool IsLocked { get; set; }
        bool IsPasting { get; set; }
    }


}
