/*
 * Wraps one ScriptModel as an editor tab. The constructor builds a palette loader and a canvas
 * view model over the script's ScriptContent, and most editor properties read straight through to
 * the model. Initialize must follow construction: it subscribes to the script's name field so that
 * Title changes are raised. Dispose undoes that subscription and disposes the canvas.
 * SetupCommands and LoadToolPaletteItemCategories connect the canvas and the palette to the
 * designer's shared command service and to the palette loader.
 */
using System;
using System.Collections.Generic;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Project;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.WebStudio.Designer.Views.Editor;
using Sollador.DataSpider.WebStudio.Designer.Views.ToolPalette;
using Sollador.DataSpider.WebStudio.Models.Communication;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script
{
    /// <summary>
    /// The editor tab of a script: its canvas, its palette and the shared edit commands pointed at
    /// that canvas while the tab is active.
    /// </summary>
    public class ScriptEditorViewModel : DesignerBaseViewModel, IEditorViewModel
    {
        private readonly ScriptModel scriptModel;
        private readonly ScriptCanvasViewModel canvasViewModel;
        private readonly ToolPaletteItemLoader loader;
        private readonly ICommandService commandService;
        /// <summary>
        /// Makes Dispose run its work once: a second call returns before unsubscribing or disposing
        /// the canvas again.
        /// </summary>
        private bool disposed;

        public ScriptEditorViewModel(DesignerContext designerContext, ScriptModel scriptModel)
            : base(designerContext)
        {
            this.scriptModel = scriptModel;
            this.commandService = designerContext.GetService<ICommandService>();
            // The loader is kept for LoadToolPaletteItemCategories and is bound to this script's
            // content, so the palette it loads belongs to this editor.
            this.loader = new ToolPaletteItemLoader(designerContext.Services, scriptModel.ScriptContent);
            // The canvas gets this editor and the same ScriptContent that Script returns, so both
            // see one content object.
            this.canvasViewModel = new ScriptCanvasViewModel(designerContext, this, scriptModel.ScriptContent);
        }

        public void Initialize()
        {
            // The handler added here is the one that Dispose removes; until then the script's name
            // field holds a reference to this view model.
            scriptModel.Fields[ScriptModel.KeyName].FieldValueChanged += OnScriptNameChanged;
        }

        public string Title
        {
            // Read live from the model, so a rename shows as soon as OnScriptNameChanged raises
            // Title.
            get { return scriptModel.Name; }
        }

        public string IconUri
        {
            // A WPF resource path into the WebStudio.Designer assembly, and the same icon for
            // every script tab.
            get { return "/WebStudio.Designer;component/Images/Script_small.png"; }
        }

        public DataModel RelatedModel
        {
            get { return scriptModel; }
        }

        public EditorType EditorType
        {
            get { return EditorType.Script; }
        }

        public ProjectModel Project
        {
            get { return scriptModel.Project; }
        }

        public ScriptContent Script
        {
            get { return scriptModel.ScriptContent; }
        }

        public EditorCanvasViewModel CanvasViewModel
        {
            get { return canvasViewModel; }
        }

        /// <summary>
        /// Points the designer's shared commands at this editor's canvas.
        /// </summary>
        public void SetupCommands(IMenuProvider provider)
        {
            // Each assignment overwrites a designer-wide command's target, so the editor that
            // called SetupCommands last receives Copy, Cut, Paste and the other actions below.
            // Property opens the selected icon's properties on the canvas.
            commandService.GetDelegateCommand(CommandKey.Copy).DelegateTarget = canvasViewModel.EditCommands.CopyCommand;
            commandService.GetDelegateCommand(CommandKey.Cut).DelegateTarget = canvasViewModel.EditCommands.CutCommand;
            commandService.GetDelegateCommand(CommandKey.Paste).DelegateTarget = canvasViewModel.EditCommands.PasteCommand;
            commandService.GetDelegateCommand(CommandKey.Delete).DelegateTarget = canvasViewModel.EditCommands.DeleteCommand;
            commandService.GetDelegateCommand(CommandKey.Property).DelegateTarget = canvasViewModel.OpenIconPropertyCommand;
            commandService.GetDelegateCommand(CommandKey.SelectAll).DelegateTarget = canvasViewModel.SelectAllCommand;
            commandService.GetDelegateCommand(CommandKey.Help).DelegateTarget = canvasViewModel.HelpCommand;
            commandService.GetDelegateCommand(CommandKey.ShowPspDataFlow).DelegateTarget = canvasViewModel.ShowPspDataFlowCommand;
            commandService.GetDelegateCommand(CommandKey.HideGrid).DelegateTarget = canvasViewModel.HideGridCommand;
            commandService.GetDelegateCommand(CommandKey.Show32x32Grid).DelegateTarget = canvasViewModel.Show32x32GridCommand;
            commandService.GetDelegateCommand(CommandKey.Show16x16Grid).DelegateTarget = canvasViewModel.Show16x16GridCommand;
            commandService.GetDelegateCommand(CommandKey.Show8x8Grid).DelegateTarget = canvasViewModel.Show8x8GridCommand;
            commandService.GetDelegateCommand(CommandKey.AlignLeft).DelegateTarget = canvasViewModel.AlignLeftCommand;
            commandService.GetDelegateCommand(CommandKey.AlignRight).DelegateTarget = canvasViewModel.AlignRightCommand;
            commandService.GetDelegateCommand(CommandKey.AlignTop).DelegateTarget = canvasViewModel.AlignTopCommand;
            commandService.GetDelegateCommand(CommandKey.AlignBottom).DelegateTarget = canvasViewModel.AlignBottomCommand;
            commandService.GetDelegateCommand(CommandKey.AdjustHorizontal).DelegateTarget = canvasViewModel.AdjustHorizontalCommand;
            commandService.GetDelegateCommand(CommandKey.AdjustVertical).DelegateTarget = canvasViewModel.AdjustVerticalCommand;
            commandService.GetDelegateCommand(CommandKey.ToggleBreakpoint).DelegateTarget = canvasViewModel.ToggleBreakpointCommand;
            commandService.GetDelegateCommand(CommandKey.DeleteAllBreakpoints).DelegateTarget = canvasViewModel.DeleteAllBreakpointsCommand;
        }

        /// <summary>
        /// The script editor adds no menus of its own.
        /// </summary>
        public void SetupExtensionMenuCommands(IMenuProvider provider)
        {
        }

        /// <summary>
        /// Asks the server for the script editor's palette.
        /// </summary>
        public void LoadToolPaletteItemCategories(Action<List<PaletteItemCategoryViewModel>> loaded)
        {
            // The single targetEditor=script parameter picks the script editor's categories; the
            // loaded callback receives them as view models.
            loader.LoadCategories(new[] { new Param("targetEditor", "script") }, loaded);
        }

        public void Dispose()
        {
            if (disposed)
            {
                return;
            }

            // Unsubscribing comes first, so a rename after the tab closes no longer raises Title
            // on this view model.
            scriptModel.Fields[ScriptModel.KeyName].FieldValueChanged -= OnScriptNameChanged;
            canvasViewModel.Dispose();
            disposed = true;
        }

        private void OnScriptNameChanged(IField sender, FieldValueChangedEventArgs e)
        {
            // Title has no setter, so raising its change is what makes bindings read
            // scriptModel.Name again.
            NotifyPropertyChanged("Title");
        }
    }
}
