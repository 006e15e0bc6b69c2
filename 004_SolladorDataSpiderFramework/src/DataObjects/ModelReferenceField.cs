/*
 * A field whose value is a referenced DataModel, forwarding that model's ModifiedChanged events
 * through its own ModifiedChanged. SetupListener hooks the field's own value-change event so each
 * new value moves the subscription from the old model to the new one. ID and Expression hold a
 * separate string and never touch the referenced model.
 */
using System;

namespace Sollador.DataSpider.Framework.DataObjects
{
    public class ModelReferenceField<TType> : Field<TType>, IModelReferenceField where TType : DataModel
    {
        public ModelReferenceField(string name)
            : base(name, default(TType))
        {
            // The default value is null, so no model is subscribed until a value is set.
            this.SetupListener();
        }

        public override IField Copy()
        {
            ModelReferenceField<TType> field = (ModelReferenceField<TType>)base.Copy();

            // Registers the listener on the copy so its own later value changes move its
            // subscription too.
            field.SetupListener();

            return field;
        }

        public DataModel DataModel
        {
            get { return this.TypedValue; }
        }

        public string ID
        {
            get { return this.id; }
            set { this.id = value; }
        }

        public override string Expression
        {
            get
            {
                return this.ID;
            }
            set
            {
                this.ID = value;
            }
        }

        #region [ Event listening ]

        private void SetupListener()
        {
            this.FieldValueChanged += (IField s, FieldValueChangedEventArgs a) =>
                {
                    DataModel oldValue = (DataModel)a.OldValue;
                    DataModel newValue = (DataModel)a.NewValue;

                    if (oldValue != null)
                        oldValue.ModifiedChanged -= Model_ModifiedChanged;

                    if (newValue != null)
                        newValue.ModifiedChanged += Model_ModifiedChanged;
                }
            ;
        }

        private void Model_ModifiedChanged(object sender, ModifiedChangedEventArgs e)
        {
            this.modifiedChanged(sender, e);
        }
        #endregion

        #region IModelReferenceField メンバ
        public event EventHandler<ModifiedChangedEventArgs> ModifiedChanged
        {
            add { this.modifiedChanged += value; }
            remove { this.modifiedChanged -= value; }
        }

        private string id = "";
        /// <summary>
        /// Starts with an empty handler so forwarding never invokes a null delegate.
        /// </summary>
        private event EventHandler<ModifiedChangedEventArgs> modifiedChanged = (sender, e) => { };
        #endregion
    }

    /// <summary>
    /// Fixes the referenced type to DataModel.
    /// </summary>
    public class ModelReferenceField : ModelReferenceField<DataModel>
    {
        public ModelReferenceField(string name)
            : base(name)
        {
        }
    }
}
