/*
 * Opens property dialogs for scripts and variables from the project explorer, each shown modally
 * over the studio's main content panel. The variable dialog is wired to its view model before it
 * is shown. Whether changes can be applied drives the OK button, and validation errors return
 * focus to the name box. Only an applied change is written to the variable; if the script's
 * container models are not loaded, the change is also sent through IScriptService.
 */
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Models.Services;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.Framework.Services;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Views;
using System;
using Sollador.DataSpider.WebStudio.Designer.Views.Project;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.PropertyConfig;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;

namespace Sollador.DataSpider.WebStudio.Designer.Views.ProjectExplorer {
    public class ProjectExplorerUiService : DesignerBaseService, IProjectExplorerUiService, IUiService {

        public ProjectExplorerUiService(DesignerContext context) : base(context) {
        }
        public void ShowScriptPropertyDialog(ScriptModel scriptModel, bool isStandalone) {
            // The context carries the script's project along with the script itself and the
            // standalone flag the caller passes.
            ScriptPropertyConfigContext context = new ScriptPropertyConfigContext(scriptModel.Project, scriptModel,
                isStandalone);
            PropertyConfigDialog dialog = new PropertyConfigDialog(context);
            DialogUtil.ShowModalDialog(Studio.MainContentPanel, dialog);
        }

        public void ShowVariablePropertyDialog(VariableModel variable) {
            VariablePropertyConfigDialog dialog = new VariablePropertyConfigDialog();
            var viewModel = new VariablePropertyConfigViewModel(variable, false);
            dialog.DataContext = viewModel;
            // e.Arg sets the OK button directly, so OK is enabled only while the view model
            // reports that the changes can be applied.
            viewModel.CanApplyChanged += delegate (object s, EventArgs<bool> e) {
                dialog.OKButton.IsEnabled = e.Arg;
            };
            viewModel.ValidationErrorOccured += delegate {
                dialog.Panel.VariableName.Focus();
            };
            dialog.Panel.VariableName.TextChanged += viewModel.OnTextChanged;
            dialog.Applied += delegate {
                // Applying with no change leaves the variable untouched. UpdateVariableAsync is
                // given null as its last argument, so nothing here waits on its result.
                if (viewModel.IsValueChanged) {
                    variable.SetProperties(viewModel.Properties);
                    // update externally loaded script.
                    if (!variable.Script.ContainerModelsLoaded) {
                        DesignerContext.GetService<IScriptService>().UpdateVariableAsync(variable.Script.ScriptModel,
                            variable, null);
                    }
                }

            };
            DialogUtil.ShowModalDialog(Studio.MainContentPanel, dialog);
        }
    }
}
