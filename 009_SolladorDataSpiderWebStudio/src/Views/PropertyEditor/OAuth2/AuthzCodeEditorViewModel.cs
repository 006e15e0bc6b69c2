/*
 * Builds an OAuth 2.0 authorization-code request URL from four entries of a field's constraint map
 * and points the editor's link at it. Later, it hands the code the user supplies back to that
 * field. The constructor fixes the URL and the link. AuthzCode or UpdateAuthzCode then store the
 * code, and Complete wraps it in a StringParam and passes it, with the stored callback, to the
 * field's OnActionPerformed.
 */
using System;
using System.ComponentModel;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.OAuth2 {
    public class AuthzCodeEditorViewModel : INotifyPropertyChanged {
        /// <summary>
        /// Starts with an empty handler so NotifyPropertyChanged can invoke it without a null
        /// check.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };
        private readonly ConfigElementField field;
        private readonly AuthzCodeEditor editor;
        private readonly Action<ActionResponse> callback;
        private readonly String authzUriStr;
        private String authzCode;
        private bool canFinish;
        public AuthzCodeEditorViewModel(ConfigElementField field, AuthzCodeEditor editor, Action<ActionResponse> callback) {
            this.field = field;
            this.editor = editor;
            this.callback = callback;
            var authzEndpoint = (String)field.FieldConstraint["authzEndpoint"];
            var clientId = (String)field.FieldConstraint["clientId"];
            var redirectUri = (String)field.FieldConstraint["redirectUri"];
            var scope = (String)field.FieldConstraint["scope"];
            // Values are joined as given: endpoint E, scope S, redirect R and client C give
            // E?scope=S&redirect_uri=R&response_type=code&client_id=C.
            authzUriStr = authzEndpoint + "?scope=" + scope + "&redirect_uri=" + redirectUri + "&response_type=code&client_id=" + clientId;
            // The Uri constructor throws if the joined string is not a valid absolute URI.
            this.editor.AuthzUrlLink.NavigateUri = new Uri(authzUriStr);
        }
        public bool CanFinish {
            get { return canFinish; }
            set {
                canFinish = value;
                NotifyPropertyChanged("CanFinish");
            }
        }
        public String AuthzCode {
            get { return authzCode; }
            set {
                authzCode = value;
                NotifyPropertyChanged("AuthzCode");
            }
        }
        /// <summary>
        /// Writes the backing field directly, so no PropertyChanged is raised for AuthzCode.
        /// </summary>
        public void UpdateAuthzCode(String authzCode) {
            this.authzCode = authzCode;
        }
        public void Complete() {
            var authzCodeParam = new StringParam(authzCode);
            field.OnActionPerformed(authzCodeParam, callback);
        }
        private void NotifyPropertyChanged(string propertyName) {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
