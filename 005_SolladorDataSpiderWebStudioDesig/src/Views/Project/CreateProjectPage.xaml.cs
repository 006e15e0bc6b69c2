/*
 * Code-behind for the wizard page shown when creating a project; it sets the button states and
 * fills two information panes with localized header and message text.
 */
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Project
{
    /// <summary>
    /// CreateProjectPage.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CreateProjectPage : WizardDialogPage
    {
        #region Constructors

        public CreateProjectPage()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates the two panes it fills.
            InitializeLocalizeValue();
        }

        #endregion

        #region Methods

        public override void InitButtons()
        {
            // Back is disabled and Cancel enabled; Next and Finish keep whatever state the base
            // page gives them.
            IsBackEnabled = false;
            IsCancelEnabled = true;
        }

        private void InitializeLocalizeValue()
        {
            WhatIsPlojectInfomationPane.Header = WebStudio.Resources.Designer.Project.ProjectStrings.WhatIsProjectHeader;
            WhatIsPlojectInfomationPane.Message = WebStudio.Resources.Designer.Project.ProjectStrings.WhatIsProjectDescription;
            WhatIsScriptInfomationPane.Header = WebStudio.Resources.Designer.Project.ProjectStrings.WhatIsScriptHeader;
            WhatIsScriptInfomationPane.Message = WebStudio.Resources.Designer.Project.ProjectStrings.WhatIsScriptDescription;
        }

        #endregion
    }
}
