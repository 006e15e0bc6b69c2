/*
 * Checks the password reset view model's validation and the conversion of a umask into a file
 * mode.
 */
using System.ComponentModel.DataAnnotations;
using System;
using Sollador.DataSpider.WebStudio.Models.Auth;
using Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.UserAccount;
using Xunit;

namespace WebStudio.Tests.ControlPanel
{
    public class UserAccountToolTests
    {
        [Fact]
        public void APasswordResetNeedsEveryValueAndAMatchingConfirmation()
        {
            var reset = new PasswordResetViewModel();
            // Validate takes the current password, the new one and its confirmation, and the model
            // counts as valid only when all three are given and the confirmation matches.
            reset.Validate("old", "new", "new");
            Assert.True(reset.Model.IsValid);
            reset.Validate("old", "new", "nwe");
            Assert.False(reset.Model.IsValid);
            reset.Validate("", "new", "new");
            Assert.False(reset.Model.IsValid);

            reset.Model.NewPassword = "new";
            // A confirmation that differs is kept, but reported to the form.
            Assert.Throws<ValidationException>(() => reset.Model.NewPasswordConfirm = "nwe");
            Assert.Equal("nwe", reset.Model.NewPasswordConfirm);
            // An empty current password is rejected and not stored, so the property stays null. A
            // differing confirmation, by contrast, is kept.
            Assert.Throws<ValidationException>(() => reset.Model.CurrentPassword = "");
            Assert.Null(reset.Model.CurrentPassword);
        }

        [Fact]
        public void AUmaskClearsItsBitsFromTheFileMode()
        {
            // The result fits a base mode of 666 with the umask bits cleared: 6, 6, 6 less 0, 2, 7
            // gives 6, 4, 0.
            Assert.Equal(Convert.ToInt32("640", 8), Umask.ToFileMode(Convert.ToInt32("027", 8)));
        }
    }
}
