/*
 * Holds the login form's user name, password and chosen language index. It checks user and
 * password against their Required attributes as each one is set, and both raise PropertyChanged
 * after storing. The language list and starting index come from UserLanguageManager when the
 * object is created.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Sollador.DataSpider.WebStudio.Views.Util;
using Sollador.DataSpider.WebStudio.Resources;

namespace Sollador.DataSpider.WebStudio.Views
{
    public class LoginInfo : INotifyPropertyChanged
    {
        /// <summary>
        /// Read once per instance; SelectedIndex is an index into this array.
        /// </summary>
        private readonly UserLanguage[] languages = UserLanguageManager.AvailableLanguages;

        private string user;
        private string password;
        /// <summary>
        /// Starts at the index UserLanguageManager reports for the current user, so the combo box
        /// opens on that language.
        /// </summary>
        private int selectedIndex = UserLanguageManager.GetUserLanguageIndex();

        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        [Required(ErrorMessageResourceType = typeof(StudioStrings), ErrorMessageResourceName = "UserRequiredErrorMessage")]
        [Display(ResourceType = typeof(StudioStrings), Name = "UserLabel")]
        public string User
        {
            get
            {
                return this.user;
            }
            set
            {
                // Validation runs before the field is assigned, so if ValidateProperty throws, the
                // previous value is kept and no change is announced.
                ValidationUtil.ValidateProperty(this, value, "User");
                this.user = value;
                this.NotifyPropertyChanged("User");
            }
        }

        [Display(ResourceType = typeof(StudioStrings), Name = "PasswordLabel")]
        [Required(ErrorMessageResourceType = typeof(StudioStrings), ErrorMessageResourceName = "PasswordRequiredErrorMessage")]
        public string Password
        {
            get
            {
                return this.password;
            }
            set
            {
                ValidationUtil.ValidateProperty(this, value, "Password");
                this.password = value;
                this.NotifyPropertyChanged("Password");
            }
        }

        public UserLanguage[] Languages
        {
            get
            {
                return this.languages;
            }
        }

        [Display(ResourceType = typeof(StudioStrings), Name = "LanguageLabel")]
        public int SelectedIndex
        {
            get
            {
                return this.selectedIndex;
            }
            set
            {
                // Setting the index raises no PropertyChanged, unlike User and Password.
                this.selectedIndex = value;
            }
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
