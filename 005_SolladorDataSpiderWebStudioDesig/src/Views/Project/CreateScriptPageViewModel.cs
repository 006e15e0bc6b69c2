/*
 * Holds the script name and the Psp option for the script wizard page, starting from a default
 * name that NamingManager builds from the names passed in. The ScriptName setter checks the name
 * rules and throws ValidationException for a bad value. The page's Loaded and TextChanged events
 * run ValidationService and push its HasErrors result into the page's Finish button. ShowPspOption
 * is read once from ISystemService at construction.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.Project;
using Sollador.DataSpider.WebStudio.Resources.Designer.Project;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;
using Sollador.DataSpider.WebStudio.Views.Util;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Project
{
    public class CreateScriptPageViewModel : INotifyPropertyChanged
    {
        private readonly CreateScriptPage page;

        /// <summary>
        /// Names the new script must not equal; Array.IndexOf compares strings exactly, so the
        /// check is case-sensitive.
        /// </summary>
        private readonly string[] otherNames;

        private readonly bool showPspOption;

        private string scriptName;

        private bool usePsp;

        private readonly ValidationService validationService = new ValidationService();

        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        public CreateScriptPageViewModel(StudioContext context, CreateScriptPage page, string[] otherNames)
        {
            this.page = page;
            this.otherNames = otherNames;

            // Validation runs once when the layout loads and again on every text edit, so Finish
            // follows the box's current content.
            this.page.LayoutRoot.Loaded += new RoutedEventHandler(OnLoaded);
            this.page.ScriptNameTextBox.TextChanged += new TextChangedEventHandler(OnTextChanged);

            // Assigned through the property, so the proposed name goes through the same checks as
            // typed input, and an invalid one throws out of the constructor.
            this.ScriptName = new NamingManager(otherNames).NewName(ProjectStrings.DefaultScriptName);

            var systemService = context.GetService<ISystemService>();
            this.showPspOption = systemService.IsShowPspEnabled;
        }
        public ValidationService ValidationService
        {
            get { return this.validationService; }
        }

        public string ScriptName
        {
            get { return this.scriptName; }
            set
            {
                // Checked before assignment: if ValidateNewName throws, the stored name stays as
                // it was and PropertyChanged is not raised.
                ValidateNewName(value);

                if (this.scriptName != value)
                {
                    this.scriptName = value;
                    this.PropertyChanged(this, new PropertyChangedEventArgs("ScriptName"));
                }
            }
        }

        public bool UsePsp
        {
            get { return this.usePsp; }
            set
            {
                if (this.usePsp != value)
                {
                    this.usePsp = value;
                    this.PropertyChanged(this, new PropertyChangedEventArgs("UsePsp"));
                }
            }
        }

        public bool ShowPspOption
        {
            get { return this.showPspOption; }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.Validate();
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            this.Validate();
        }

        #region Validation

        /// <summary>
        /// 스크립트명 텍스트 컨트롤 유효성 검사.
        /// </summary>
        private void Validate()
        {
            this.ValidationService.Validate();
            this.RaiseCanExecuteChanged();

            // Focus goes back to the name box only while errors remain, after Finish has already
            // been updated.
            if (this.ValidationService.HasErrors)
            {
                this.page.ScriptNameTextBox.Focus();
            }
        }

        /// <summary>
        /// 모든 명령 실행 가능 여부를 통지.
        /// </summary>
        private void RaiseCanExecuteChanged()
        {
            // Only Finish is changed here; Next, Back and Cancel keep what CreateScriptPage set.
            this.page.IsFinishEnabled = !this.ValidationService.HasErrors;
        }

        /// <summary>
        /// 새로운 이름의 유효성 검사.
        /// </summary>
        /// <param name="value">이름.</param>
        /// <exception cref="ValidationException">이름이 유효하지 않을 때 Exception.</exception>
        private void ValidateNewName(string value)
        {
            // Rules run in order and the first failure wins: empty or whitespace, then a '/' or
            // '$', then an exact match with an existing name. For example, 'a/b' fails the second
            // rule and never reaches the duplicate check.
            if (string.IsNullOrWhiteSpace(value))
            {
                throw new ValidationException(ProjectStrings.ScriptNameRequiredErrorMessage);
            }

            if (value.Contains("/") || value.Contains("$"))
            {
                throw new ValidationException(ProjectStrings.ScriptNameInvalidErrorMessage);
            }

            if (Array.IndexOf(this.otherNames, value) != -1)
            {
                throw new ValidationException(ProjectStrings.ScriptNameDuplicateErrorMessage);
            }
        }
        #endregion
    }
}
