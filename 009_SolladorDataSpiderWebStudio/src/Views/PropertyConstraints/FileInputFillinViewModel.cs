/*
 * Binds a file-path text box to a SimpleProperty and reports one error message for it. Path reads
 * and writes the property's Value directly and raises PropertyChanged. ErrorMessage is reported
 * through INotifyDataErrorInfo, always under the "Path" name.
 */
using System;
using System.Collections;
using System.ComponentModel;
using Sollador.DataSpider.WebStudio.Models.Properties;
using System.Windows;

namespace Sollador.DataSpider.WebStudio.Views.PropertyConstraints {
	public class FileInputFillinViewModel : INotifyPropertyChanged, INotifyDataErrorInfo {
		private readonly SimpleProperty property;
		private String errorMessage;

		public FileInputFillinViewModel( SimpleProperty property ) {
			this.property = property;
		}

		public String Path {
			get {
				return this.property.Value;
			}
			set {
				property.Value = value;
				
				PropertyChanged( this, new System.ComponentModel.PropertyChangedEventArgs( "Path" ) );
			}
		}


		/// <summary>
		/// Ignores propertyName and yields the single stored message, or an empty sequence when
		/// there is no error.
		/// </summary>
		public IEnumerable GetErrors( string propertyName ) {
			if ( HasErrors ) {
				yield return this.errorMessage;
			}
		}

		public bool HasErrors {
			get {
				return errorMessage != null;
			}
		}

		/// <summary>
		/// Both events start with an empty delegate, so raising them needs no null check even
		/// before a listener subscribes.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged = delegate { };
		public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged = delegate { };

		public String ErrorMessage {
			get {
				return this.errorMessage;
			}
			set {
				this.errorMessage = value;
				// Raised on every set, even when the message is unchanged, so bindings on Path
				// always re-query GetErrors.
				this.ErrorsChanged( this, new DataErrorsChangedEventArgs( "Path" ) );
			}
		}
	}
}
