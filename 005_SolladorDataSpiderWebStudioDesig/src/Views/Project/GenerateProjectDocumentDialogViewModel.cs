/*
 * Project-level variant of the document dialog view model. It hands the project straight to the
 * base, which seeds the author fields from the project's stored values. The header, title and
 * description strings come from the project resources.
 */
using Sollador.DataSpider.WebStudio.Designer.Models.Project;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Project
{
    internal class GenerateProjectDocumentDialogViewModel : GenerateDocumentDialogViewModelBase
    {
        #region Constructors

        /// <summary>
        /// Nothing else is set up here; all state comes from the base constructor.
        /// </summary>
        internal GenerateProjectDocumentDialogViewModel(ProjectModel projectModel)
            : base(projectModel)
        {
        }

        #endregion
        #region Creation

        protected override string GetHeader()
        {
            return Resources.Designer.Project.ProjectStrings.GenerateDocumentProjectDialogHeader;
        }

        protected override string GetTitle()
        {
            return Resources.Designer.Project.ProjectStrings.GenerateDocumentProjectDialogTitle;
        }

        protected override string GetDescription()
        {
            return Resources.Designer.Project.ProjectStrings.GenerateDocumentProjectDialogDescription;
        }

        #endregion
    }
}
