/*
 * Holds the command names for the script service's server requests as string constants; each value
 * is its constant's name with the first letter lowered, such as LoadProject giving "loadProject",
 * so the two stay easy to match.
 */
namespace Sollador.DataSpider.WebStudio.Designer.Models.Script
{
    /// <summary>
    /// The names of the server commands that the script service sends.
    /// </summary>
    public static class CommandName
    {
        /// <summary>
        /// Being const, each value is copied into any assembly that uses it when that assembly is
        /// built, so a changed value needs those assemblies rebuilt too.
        /// </summary>
        public const string LoadProject = "loadProject";
        public const string GetSupportedRelations = "getSupportedRelations";
        public const string GetSubConditionDisplayStrings = "getSubConditionDisplayStrings";
        public const string CompileConditional = "compileConditional";
        public const string DeserializeConditional = "deserializeConditional";
        public const string GetScriptVersionHistory = "getScriptVersionHistory";
        public const string RestoreScript = "restoreScript";
        public const string GetScriptLocalHistory = "getScriptLocalHistory";
        public const string RestoreScriptFromLocalHistory = "restoreScriptFromLocalHistory";
        public const string ResetScriptConflictState = "resetScriptConflictState";
        public const string LockScript = "lockScript";
        public const string UnlockScript = "unlockScript";
        public const string GetScriptLockInfo = "getScriptLockInfo";
        public const string UpdateScriptProperty = "updateScriptProperty";
        /// <summary>
        /// Creating, updating and removing a variable are three separate commands, not one command
        /// with a mode.
        /// </summary>
        public const string CreateNewVariable = "createNewVariable";
        public const string UpdateVariable = "updateVariable";
        public const string RemoveVariable = "removeVariable";
        public const string UpdatePspDataFlow = "updatePspDataFlow";
        public const string AddCustomLogicDefinitionInputHandler = "addCustomLogicDefinitionInputHandler";
        public const string UpdateCustomLogicDefinition = "updateCustomLogicDefinition";
        public const string RemoveCustomLogicDefinition = "removeCustomLogicDefinition";
    }
}
