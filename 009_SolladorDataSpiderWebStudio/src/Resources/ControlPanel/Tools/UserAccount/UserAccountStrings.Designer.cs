namespace Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.UserAccount {
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    public class UserAccountStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal UserAccountStrings() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((object.ReferenceEquals(resourceMan, null))) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.UserAccount.UserAccountStrings", typeof(UserAccountStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string CurrentPassword {
            get {
                return ResourceManager.GetString("CurrentPassword", resourceCulture);
            }
        }
        
        public static string CurrentPasswordRequiredErrorMessage {
            get {
                return ResourceManager.GetString("CurrentPasswordRequiredErrorMessage", resourceCulture);
            }
        }
        
        public static string DuplicateGroupNameErrorMessage {
            get {
                return ResourceManager.GetString("DuplicateGroupNameErrorMessage", resourceCulture);
            }
        }
        
        public static string DuplicateUserErrorMessage {
            get {
                return ResourceManager.GetString("DuplicateUserErrorMessage", resourceCulture);
            }
        }
        
        public static string GroupDeleteDialogHeader {
            get {
                return ResourceManager.GetString("GroupDeleteDialogHeader", resourceCulture);
            }
        }
        
        public static string GroupDeleteDialogMessage {
            get {
                return ResourceManager.GetString("GroupDeleteDialogMessage", resourceCulture);
            }
        }
        
        public static string GroupDescription {
            get {
                return ResourceManager.GetString("GroupDescription", resourceCulture);
            }
        }
        
        public static string GroupDescriptionDescription {
            get {
                return ResourceManager.GetString("GroupDescriptionDescription", resourceCulture);
            }
        }
        
        public static string GroupDescriptionRequiredErrorMessage {
            get {
                return ResourceManager.GetString("GroupDescriptionRequiredErrorMessage", resourceCulture);
            }
        }
        
        public static string GroupName {
            get {
                return ResourceManager.GetString("GroupName", resourceCulture);
            }
        }
        
        public static string GroupNameDescription {
            get {
                return ResourceManager.GetString("GroupNameDescription", resourceCulture);
            }
        }
        
        public static string GroupNameRequiredErrorMessage {
            get {
                return ResourceManager.GetString("GroupNameRequiredErrorMessage", resourceCulture);
            }
        }
        
        public static string GroupPanelDataFieldLabel {
            get {
                return ResourceManager.GetString("GroupPanelDataFieldLabel", resourceCulture);
            }
        }
        
        public static string GroupPanelDataFieldLabelDescriptionForGroupOwner {
            get {
                return ResourceManager.GetString("GroupPanelDataFieldLabelDescriptionForGroupOwner", resourceCulture);
            }
        }
        
        public static string GroupPanelDataFieldLabelDescriptionForRootUser {
            get {
                return ResourceManager.GetString("GroupPanelDataFieldLabelDescriptionForRootUser", resourceCulture);
            }
        }
        
        public static string GroupPanelGroupDetails {
            get {
                return ResourceManager.GetString("GroupPanelGroupDetails", resourceCulture);
            }
        }
        
        public static string GroupPanelGroupName {
            get {
                return ResourceManager.GetString("GroupPanelGroupName", resourceCulture);
            }
        }
        
        public static string GroupPanelGroupUser {
            get {
                return ResourceManager.GetString("GroupPanelGroupUser", resourceCulture);
            }
        }
        
        public static string GroupPanelTitle {
            get {
                return ResourceManager.GetString("GroupPanelTitle", resourceCulture);
            }
        }
        
        public static string GroupUserPanelGroupUser {
            get {
                return ResourceManager.GetString("GroupUserPanelGroupUser", resourceCulture);
            }
        }
        
        public static string GroupUserPanelOtherUser {
            get {
                return ResourceManager.GetString("GroupUserPanelOtherUser", resourceCulture);
            }
        }
        
        public static string IncorrectPasswordExceptionMessage {
            get {
                return ResourceManager.GetString("IncorrectPasswordExceptionMessage", resourceCulture);
            }
        }
        
        public static string NewPassword {
            get {
                return ResourceManager.GetString("NewPassword", resourceCulture);
            }
        }
        
        public static string NewPasswordConfirm {
            get {
                return ResourceManager.GetString("NewPasswordConfirm", resourceCulture);
            }
        }
        
        public static string NewPasswordConfirmRequiredErrorMessage {
            get {
                return ResourceManager.GetString("NewPasswordConfirmRequiredErrorMessage", resourceCulture);
            }
        }
        
        public static string NewPasswordDescription {
            get {
                return ResourceManager.GetString("NewPasswordDescription", resourceCulture);
            }
        }
        
        public static string NewPasswordRequiredErrorMessage {
            get {
                return ResourceManager.GetString("NewPasswordRequiredErrorMessage", resourceCulture);
            }
        }
        
        public static string Password {
            get {
                return ResourceManager.GetString("Password", resourceCulture);
            }
        }
        
        public static string PasswordConfirm {
            get {
                return ResourceManager.GetString("PasswordConfirm", resourceCulture);
            }
        }
        
        public static string PasswordConfirmDescription {
            get {
                return ResourceManager.GetString("PasswordConfirmDescription", resourceCulture);
            }
        }
        
        public static string PasswordConfirmRequiredErrorMessage {
            get {
                return ResourceManager.GetString("PasswordConfirmRequiredErrorMessage", resourceCulture);
            }
        }
        
        public static string PasswordDescription {
            get {
                return ResourceManager.GetString("PasswordDescription", resourceCulture);
            }
        }
        
        public static string PasswordRequiredErrorMessage {
            get {
                return ResourceManager.GetString("PasswordRequiredErrorMessage", resourceCulture);
            }
        }
        
        public static string PasswordResetErrorMessage {
            get {
                return ResourceManager.GetString("PasswordResetErrorMessage", resourceCulture);
            }
        }
        
        public static string PasswordResetErrorMessageDetail {
            get {
                return ResourceManager.GetString("PasswordResetErrorMessageDetail", resourceCulture);
            }
        }
        
        public static string PasswordResetMessage {
            get {
                return ResourceManager.GetString("PasswordResetMessage", resourceCulture);
            }
        }
        
        public static string PasswordResetPanelResetCompleteMessage {
            get {
                return ResourceManager.GetString("PasswordResetPanelResetCompleteMessage", resourceCulture);
            }
        }
        
        public static string PasswordResetPanelTitle {
            get {
                return ResourceManager.GetString("PasswordResetPanelTitle", resourceCulture);
            }
        }
        
        public static string PermissionDeniedErrorMessage {
            get {
                return ResourceManager.GetString("PermissionDeniedErrorMessage", resourceCulture);
            }
        }
        
        public static string PermissionDeniedErrorMessageForRootGroup {
            get {
                return ResourceManager.GetString("PermissionDeniedErrorMessageForRootGroup", resourceCulture);
            }
        }
        
        public static string PermissionDeniedErrorMessageForRootGroupRootUser {
            get {
                return ResourceManager.GetString("PermissionDeniedErrorMessageForRootGroupRootUser", resourceCulture);
            }
        }
        
        public static string PermissionDeniedErrorMessageForRootUser {
            get {
                return ResourceManager.GetString("PermissionDeniedErrorMessageForRootUser", resourceCulture);
            }
        }
        
        public static string PermissionDeniedErrorMessageForUsersGroup {
            get {
                return ResourceManager.GetString("PermissionDeniedErrorMessageForUsersGroup", resourceCulture);
            }
        }
        
        public static string PermissionDeniedErrorMessageForUsersGroupRootUser {
            get {
                return ResourceManager.GetString("PermissionDeniedErrorMessageForUsersGroupRootUser", resourceCulture);
            }
        }
        
        public static string Permissions {
            get {
                return ResourceManager.GetString("Permissions", resourceCulture);
            }
        }
        
        public static string PermissionsDescription {
            get {
                return ResourceManager.GetString("PermissionsDescription", resourceCulture);
            }
        }
        
        public static string PrimaryGroup {
            get {
                return ResourceManager.GetString("PrimaryGroup", resourceCulture);
            }
        }
        
        public static string PrimaryGroupDescription {
            get {
                return ResourceManager.GetString("PrimaryGroupDescription", resourceCulture);
            }
        }
        
        public static string PrimaryGroupRequiredErrorMessage {
            get {
                return ResourceManager.GetString("PrimaryGroupRequiredErrorMessage", resourceCulture);
            }
        }
        
        public static string UserDeleteDialogHeader {
            get {
                return ResourceManager.GetString("UserDeleteDialogHeader", resourceCulture);
            }
        }
        
        public static string UserDeleteDialogMessage {
            get {
                return ResourceManager.GetString("UserDeleteDialogMessage", resourceCulture);
            }
        }
        
        public static string UserDescription {
            get {
                return ResourceManager.GetString("UserDescription", resourceCulture);
            }
        }
        
        public static string UserDescriptionDescription {
            get {
                return ResourceManager.GetString("UserDescriptionDescription", resourceCulture);
            }
        }
        
        public static string UserName {
            get {
                return ResourceManager.GetString("UserName", resourceCulture);
            }
        }
        
        public static string UserNameDescription {
            get {
                return ResourceManager.GetString("UserNameDescription", resourceCulture);
            }
        }
        
        public static string UserNameRequiredErrorMessage {
            get {
                return ResourceManager.GetString("UserNameRequiredErrorMessage", resourceCulture);
            }
        }
        
        public static string UserPanelGroupName {
            get {
                return ResourceManager.GetString("UserPanelGroupName", resourceCulture);
            }
        }
        
        public static string UserPanelPasswordResetMessage {
            get {
                return ResourceManager.GetString("UserPanelPasswordResetMessage", resourceCulture);
            }
        }
        
        public static string UserPanelPermissionRead {
            get {
                return ResourceManager.GetString("UserPanelPermissionRead", resourceCulture);
            }
        }
        
        public static string UserPanelPermissionWrite {
            get {
                return ResourceManager.GetString("UserPanelPermissionWrite", resourceCulture);
            }
        }
        
        public static string UserPanelPrimaryGroupName {
            get {
                return ResourceManager.GetString("UserPanelPrimaryGroupName", resourceCulture);
            }
        }
        
        public static string UserPanelTitle {
            get {
                return ResourceManager.GetString("UserPanelTitle", resourceCulture);
            }
        }
        
        public static string UserPanelUserDetails {
            get {
                return ResourceManager.GetString("UserPanelUserDetails", resourceCulture);
            }
        }
        
        public static string UserPanelUserName {
            get {
                return ResourceManager.GetString("UserPanelUserName", resourceCulture);
            }
        }
    }
}
