/*
 * Enumerates the keys of the designer's commands, grouped by comment into file, edit and script
 * commands. The members take default sequential values, so inserting one in the middle renumbers
 * every later member. That matters wherever a key is stored or compared as an integer.
 */
using System;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;

namespace Sollador.DataSpider.WebStudio.Designer.Services {
	public enum CommandKey {
		// File Command
		NewProject,
		NewDirectory,
		NewScript,
		NewVariable,
		OpenProject,
		OpenScript,
		SaveProject,
		CommitProject,
		UpdateProject,
		RenameProject,
		CloseProject,
		DeployProject,
		ExportScriptExecutionXmlCommand,
		RestoreProject,
		RestoreScript,
		ReplaceProjectWithLatestVersion,
		ReplaceScriptWithLatestVersion,
		RestoreScriptFromLocalHistory,
		ShowProjectConflictState,
		ResetProjectConflictState,
		ResetScriptConflictState,
		LockScript,
		UnlockScript,
		GenerateProjectDocument,
		GenerateScriptDocument,
		Property,
		Exit,

		// Edit Command
		Copy,
		Cut,
		Paste,
		Delete,
		SelectAll,
		ShowPspDataFlow,
		HideGrid,
		Show32x32Grid,
		Show16x16Grid,
		Show8x8Grid,
		AlignLeft,
		AlignRight,
		AlignTop,
		AlignBottom,
		AdjustHorizontal,
		AdjustVertical,

		// Script Command
		DebugRun,
		Run,
		Stop,
		Build,
		ToggleBreakpoint,
		DeleteAllBreakpoints,
		ConfigOption,
		Help,
		DesignerDefaultHelp,
		Version,
		EnablePspDataFlow,
		DisablePspDataFlow,
	}
}
