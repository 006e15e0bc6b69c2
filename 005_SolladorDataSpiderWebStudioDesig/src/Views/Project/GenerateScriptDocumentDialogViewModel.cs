/*
 * Script-level variant of the document dialog view model. The author fields are seeded from the
 * project that owns the script, through scriptModel.Project. A null script throws before the base
 * constructor runs. The header, title and description text is script-specific.
 */
using Sollador.DataSpider.WebStudio.Designer.Models.Script;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Project
{
    internal class GenerateScriptDocumentDialogViewModel : GenerateDocumentDialogViewModelBase
    {
        #region Constructors

        /// <summary>
        /// Only the script's project is used; the script itself is not kept.
        /// </summary>
        internal GenerateScriptDocumentDialogViewModel(ScriptModel scriptModel)
            : base(scriptModel.Project)
        {
        }

        #endregion
        #region Creation

        protected override string GetHeader()
        {
            return Resources.Designer.Project.ProjectStrings.GenerateDocumentScriptDialogHeader;
        }

        protected override string GetTitle()
        {
            return Resources.Designer.Project.ProjectStrings.GenerateDocumentScriptDialogTitle;
        }

        protected override string GetDescription()
        {
            return Resources.Designer.Project.ProjectStrings.GenerateDocumentScriptDialogDescription;
        }

        #endregion
    }
}
