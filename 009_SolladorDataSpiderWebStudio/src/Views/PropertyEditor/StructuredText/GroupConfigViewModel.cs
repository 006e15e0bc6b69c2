/*
 * Holds editable copies of a StructuredGroup's name, unlimited flag, occurrence and required flag.
 * These copies are written back to the group only when Finish runs. Name is validated on each set
 * against its Required attribute and against sibling names. A ValidationService, whose results
 * switch the Finish button through the ButtonModel, is exposed for the page to trigger. The banner
 * text is chosen from the group's structured-text type in the constructor.
 */
using System;
using System.ComponentModel;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.StructuredText;
using Sollador.DataSpider.WebStudio.Resources.PropertyEditor.StructuredText;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;
using Sollador.DataSpider.WebStudio.Views.Util;
using System.ComponentModel.DataAnnotations;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.StructuredText
{
    public class GroupConfigViewModel : INotifyPropertyChanged
    {
        readonly ConfigType configType;
        readonly StructuredGroup group;
        readonly ButtonModel buttonModel;
        readonly ValidationService validationService;
        string bannerDescription;
        string name;
        bool isUnlimited;
        int occurrence;
        bool isRequired;

        /// <summary>
        /// The initial values go through the property setters, so the Name checks run once on the
        /// group's current name during construction.
        /// </summary>
        public GroupConfigViewModel(ConfigType configType, StructuredGroup group, ButtonModel buttonModel)
        {
            this.configType = configType;
            this.group = group;
            this.buttonModel = buttonModel;
            this.validationService = new ValidationService();
            // Subscribed before any validation runs, so every later result reaches the Finish
            // button.
            validationService.ValidationExecuted += ValidationService_ValidationExecuted;

            Name = group.Name;
            IsUnlimited = group.IsUnlimited;
            Occurrence = group.Occurrence;
            IsRequired = group.IsRequired;

            // Only FixedLength and VariableLength have a banner; any other type throws
            // ArgumentException and the view model is never created.
            switch (group.StructuredTextType)
            {
                case StructuredTextType.FixedLength:
                    BannerDescription = StructuredTextStrings.DefineFixedLengthGroupDescription;
                    break;
                case StructuredTextType.VariableLength:
                    BannerDescription = StructuredTextStrings.DefineVariableLengthGroupDescription;
                    break;
                default:
                    throw new ArgumentException(string.Format("unknown StructuredTextType: {0}",group.StructuredTextType));
            }
        }
        
        /// <summary>
        /// Copies the edited values onto the group. In Add mode, group.Parent must already be a
        /// StructuredRoot, since the cast throws InvalidCastException otherwise, and the group is
        /// then attached through that root's Add. In Edit mode the group is already in the tree, so
        /// the assignments are enough.
        /// </summary>
        public void Finish()
        {
            group.Name = name;
            group.IsUnlimited = isUnlimited;
            group.IsRequired = isRequired;
            group.Occurrence = occurrence;

            switch (configType)
            {
                case ConfigType.Add:
                    var parent = (StructuredRoot)group.Parent;
                    parent.Add(group);
                    break;
                case ConfigType.Edit:
                    break;
                default:
                    throw new ArgumentException(string.Format("unknown ConfigType: {0}", configType));
            }
        }

        public ValidationService ValidationService
        {
            get { return validationService; }
        }

        public string BannerDescription
        {
            get { return bannerDescription; }
            set
            {
                bannerDescription = value;
                OnPropertyChanged("BannerDescription");
            }
        }

        /// <summary>
        /// Read by ValidationUtil.ValidateProperty; the error text comes from the
        /// GroupNameRequiredErrorMessage resource.
        /// </summary>
        [Required(ErrorMessageResourceType = typeof(StructuredTextStrings), ErrorMessageResourceName = "GroupNameRequiredErrorMessage")]
        public string Name
        {
            get { return name; }
            set
            {
                // Both checks run before the assignment. If either one throws, name keeps its old
                // value and PropertyChanged is not raised.
                ValidationUtil.ValidateProperty(this, value, "Name");
                StructuredTextUtil.ValidateNoDuplicateSiblingName(group, value);
                name = value;
                OnPropertyChanged("Name");
            }
        }

        public bool IsUnlimited
        {
            get { return isUnlimited; }
            set
            {
                isUnlimited = value;
                OnPropertyChanged("IsUnlimited");
            }
        }

        public int Occurrence
        {
            get { return occurrence; }
            set
            {
                // No range check is made here; the value is stored as given.
                occurrence = value;
                OnPropertyChanged("Occurrence");
            }
        }

        public bool IsRequired
        {
            get { return isRequired; }
            set
            {
                isRequired = value;
                OnPropertyChanged("IsRequired");
            }
        }

        private void ValidationService_ValidationExecuted(object sender, System.EventArgs e)
        {
            // Finish is enabled exactly when the last validation left no errors.
            buttonModel.IsFinishEnabled = validationService.HasErrors ? false : true;
        }

        private void OnPropertyChanged(string propertyName)
        {
            var h = this.PropertyChanged;
            if (h != null)
            {
                h(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
