/*
 * Edits a URL property and fills an empty value with the base address of the host the application
 * was loaded from. The static constructor derives that address once from
 * ApplicationContext.Application.Host.Source. SetConstraint writes it when the current value is
 * null or empty. The view model reads and writes the property value directly. It raises
 * PropertyChanged for Url both on its own sets and when the property reports a value change.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;

namespace Sollador.DataSpider.WebStudio.Views.PropertyConstraints
{
	public class ServerAccessURLEditor : FieldConstraintEditor
	{
		public ServerAccessURLEditor(Property property, EditorContext context) : base(property, context)
		{
		}

		public SimpleProperty SimpleProperty
		{
			get
			{
				return (SimpleProperty)Property;
			}
		}

		protected ServerAccessURLViewModel ViewModel
		{
			get;
			set;
		}

		private static readonly string baseUri;
        static ServerAccessURLEditor()
        {
            var uri = ApplicationContext.Application.Host.Source;
            if (uri.Port != 80)
                baseUri = string.Format("{0}://{1}:{2}", uri.Scheme, uri.Host, uri.Port);
            else
                baseUri = string.Format("{0}://{1}", uri.Scheme, uri.Host);
        }

		protected override Control CreateControl()
		{
			ViewModel = new ServerAccessURLViewModel(SimpleProperty);
			var control = new ServerAccessURL()
			{
				DataContext = ViewModel
			};
			return control;
		}

		public override void SetConstraint(FieldConstraint constraint)
		{
			base.SetConstraint(constraint);
			// The default goes through the view model, so it is stored in the property itself, not
			// only displayed.
			if (string.IsNullOrEmpty(ViewModel.Url))
			{
				ViewModel.Url = baseUri;
			}
		}
	}

	public class ServerAccessURLViewModel : INotifyPropertyChanged
	{
		readonly SimpleProperty property;

		public ServerAccessURLViewModel(SimpleProperty property)
		{
			this.property = property;
			this.property.PropertyValueChanged += delegate(object s, Sollador.DataSpider.WebStudio.Models.Properties.PropertyChangedEventArgs e)
			{
				// Reassigning Url here raises PropertyChanged, so the bound control shows changes
				// made outside this view model.
				Url = ((SimpleProperty)e.NewValue).Value;
			};
		}

		public string Url
		{
			get
			{
				return property.Value;
			}
			set
			{
				property.Value = value;
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Url"));
			}
		}

		public event PropertyChangedEventHandler PropertyChanged = delegate { };
	}

	public class ServerAccessURLEditorFactory : FieldConstraintEditorFactory
	{
		public ServerAccessURLEditorFactory()
		{
		}

		public override FieldConstraintEditor CreateEditor(ConfigElementField field, EditorContext context)
		{
			return new ServerAccessURLEditor(field.Property, context);
		}

		/// <summary>
		/// Grid columns are not supported; cells reuse the same editor as forms.
		/// </summary>
		public override TColumn CreateColumn<TColumn>(WebStudio.Models.PropertyConstraints.FieldConstraint column, EditorContext context)
		{
			throw new NotSupportedException();
		}

        public override FieldConstraintEditor CreateCellEditor(ConfigElementField field, EditorContext context)
        {
            return new ServerAccessURLEditor(field.Property, context);
        }
	}
}
