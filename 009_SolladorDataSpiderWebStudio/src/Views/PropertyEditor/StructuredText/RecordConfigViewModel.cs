/*
 * Keeps an editable copy of a record's name, unlimited flag, occurrence count and required flag.
 * The constructor loads the copy from the record and picks banner text by fixed or variable
 * length. The record is not touched until Finish writes the values back. In Add mode Finish also
 * attaches the record to its parent root or group, while in Edit mode it only writes. Results from
 * the validation service enable or disable Finish through the shared ButtonModel.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;
using Sollador.DataSpider.WebStudio.Views.Util;
using Sollador.DataSpider.WebStudio.Models.StructuredText;
using Sollador.DataSpider.WebStudio.Resources.PropertyEditor.StructuredText;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.StructuredText
{
    public class RecordConfigViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// configType decides whether Finish attaches the record; buttonModel is shared with the
        /// wizard page so Finish can be switched on and off.
        /// </summary>
        readonly ConfigType configType;
        readonly StructuredRecord record;
        readonly ButtonModel buttonModel;
        readonly ValidationService validationService;

        /// <summary>
        /// Working copies bound to the page; they stay separate from the record so that cancelling
        /// leaves it unchanged.
        /// </summary>
        string bannerDescription;
        string name;
        bool isUnlimited;
        int occurrence;
        bool isRequired;

        public event PropertyChangedEventHandler PropertyChanged;

        public RecordConfigViewModel(ConfigType configType, StructuredRecord record, ButtonModel buttonModel)
        {
            this.configType = configType;
            this.record = record;
            this.buttonModel = buttonModel;

            // Subscribed before any property is set, so every validation run from this point
            // updates the Finish button.
            validationService = new ValidationService();
            validationService.ValidationExecuted += ValidationService_ValidationExecuted;

            // 表示するStructuredRecordの値を設定する

            Name       = record.Name;
            // Loaded through the property setters, so Name undergoes the same required and
            // duplicate-sibling checks as typed input.
            IsUnlimited = record.IsUnlimited;
            Occurrence = record.Occurrence;
            IsRequired  = record.IsRequired;

            // Any StructuredTextType other than fixed or variable length throws, and the view
            // model is not constructed.
            switch (record.StructuredTextType)
            {
                case StructuredTextType.FixedLength:
                    BannerDescription = StructuredTextStrings.DefineFixedLengthRecordDescription;
                    break;
                case StructuredTextType.VariableLength:
                    BannerDescription = StructuredTextStrings.DefineVariableLengthRecordDescription;
                    break;
                default:
                    throw new ArgumentException(string.Format("unknown StructuredTextType: {0}", record.StructuredTextType));
            }
        }

        /// <summary>
        /// Only the working copy is written back, so Occurrence is saved even when IsUnlimited is
        /// true.
        /// </summary>
        public void Finish()
        {
            // ユーザが入力した値をStructuredRecord に保持させる

            record.Name        = name;
            record.IsUnlimited = isUnlimited;
            record.IsRequired  = isRequired;
            record.Occurrence  = occurrence;

            // 保持した値が反映されたレコードを登録
            switch (configType)
            {
                case ConfigType.Add:
                    // In Add mode the record must already have its Parent set; a parent that is
                    // neither a root nor a group leaves the record unattached.
                    if (record.Parent is StructuredRoot)
                    {
                        var root = (StructuredRoot)record.Parent;
                        root.Add(record);
                    }
                    else if (record.Parent is StructuredGroup)
                    {
                        var group = (StructuredGroup)record.Parent;
                        group.Add(record);
                    }

                    break;
                // An edited record is already in the tree and is changed in place, so nothing is
                // attached.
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
        /// Read by ValidationUtil.ValidateProperty in the Name setter; the error text comes from
        /// the RecordNameRequiredErrorMessage resource.
        /// </summary>
        [Required(ErrorMessageResourceType = typeof(StructuredTextStrings), ErrorMessageResourceName = "RecordNameRequiredErrorMessage")]
        public string Name
        {
            get { return name; }
            set
            {
                // Both checks run before the assignment, so if either throws, the name keeps its
                // old value and no change notification is raised.
                ValidationUtil.ValidateProperty(this, value, "Name");

                StructuredTextUtil.ValidateNoDuplicateSiblingName(record, value);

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

        /// <summary>
        /// Finish is enabled exactly when the latest validation run left no errors.
        /// </summary>
        private void ValidationService_ValidationExecuted(object sender, EventArgs e)
        {
            buttonModel.IsFinishEnabled = !validationService.HasErrors;
        }

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
