/*
 * Wraps a component's comment in a single multi-line fill-in field, so property editors can edit
 * and show it. The field's property starts with the model's comment, and Comment reads it back
 * from that property afterwards.
 */
using System.ComponentModel;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Resources.Designer.Script;
using Sollador.DataSpider.WebStudio.Views.PropertyConstraints;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script
{
    public class CommentConfigViewModel : INotifyPropertyChanged
    {
        private readonly ComponentModel model;
        private readonly ConfigElementField commentField;

        public ConfigElementField CommentField => commentField;

        /// <summary>
        /// Reads the field's property rather than the model, so edits made through the field show
        /// here.
        /// </summary>
        public string Comment => ((SimpleProperty)commentField.Property).Value;

        /// <summary>
        /// Builds a new one-element array on each access.
        /// </summary>
        public ConfigElementField[] CommentFields => new[] { commentField };

        public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };

        public CommentConfigViewModel(ComponentModel model)
        {
            this.model = model;

            // Key and name are both "comment"; the label comes from ScriptStrings.
            var fieldConstraint = FieldConstraintUtil.CreateMultipleLineFillin("comment", "comment", ScriptStrings.ComponentComment);
            var property = new SimpleProperty("comment", model.Comment);

            commentField = new ConfigElementField(fieldConstraint, property);
        }
    }
}
