/*
 * Loads the input data of one trigger retry record into a bindable list. The dialog model asks the
 * manager for the record's name/value pairs by the record's id and wraps each pair in a list item.
 * The item reports no modification time, uses its name as its description and accepts any name,
 * including a repeated one.
 */
namespace Sollador.DataSpider.WebStudio.Views.TriggerRetry.Dialog {
    using System;
    using System.Collections.ObjectModel;
    using Sollador.DataSpider.WebStudio.Models.TriggerRetry;
    using Sollador.DataSpider.WebStudio.Resources.TriggerRetry;
    using Sollador.DataSpider.WebStudio.Views.Controls;
    using Sollador.DataSpider.WebStudio.Views.Controls.Files;
    using Sollador.DataSpider.WebStudio.Views.TriggerRetry.Models;

    public class InputDataDialogModel {

        /// <summary>
        /// Readonly, so the collection instance a view binds to stays the same; only the
        /// constructor's callback appends to it.
        /// </summary>
        private readonly ObservableCollection<InputDataInfoModel> inputData = new ObservableCollection<InputDataInfoModel>();

        public ObservableCollection<InputDataInfoModel> InputData
        {
            get { return this.inputData; }
        }

        public InputDataDialogModel(TriggerRetryRecordModel record) {
            // Entries arrive through the callback, so the list stays empty until it runs. The
            // lambda parameter hides the field of the same name, which is why adding goes through
            // InputData.
            TriggerRetryManager.Instance.GetINputData(record.Id,
                inputData =>
                {
                    foreach(var i in inputData)
                    {
                        InputDataInfoModel info0 = new InputDataInfoModel(i.Name, i.Value);
                        InputData.Add(info0);
                    }
                });
        }
    }

    public class InputDataInfoModel : FileListItemBase {

        public InputDataInfoModel() {
        }

        public InputDataInfoModel(string name, string value)
        {
            // Validation is switched off before Name is assigned.
            this.AllowValidation = false;   
            this.Name = name;
            this.Value = value;
        }

        private string value;
        public string Value
        {
            get { return this.value; }
            set { this.value = value; }
        }

        #region FileListItemBase

        public override DateTime? Modified
        {
            get { return null; }
        }

        /// <summary>
        /// The description is the entry's name.
        /// </summary>
        public override string SystemDescription
        {
            get { return this.Name; }
        }

        /// <summary>
        /// Returning false means two entries with the same name, such as two "id" values, are both
        /// accepted without being flagged.
        /// </summary>
        protected override bool ContainsDuplication(string name)
        {
            return false;
        }

        #endregion

    }
}
