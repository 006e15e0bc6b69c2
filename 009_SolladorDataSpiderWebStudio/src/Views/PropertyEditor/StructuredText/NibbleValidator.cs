/*
 * Checks a nibble entered in the structured text editor. Null or empty passes, and anything else
 * must be at most four characters, each '0' or '1'.
 */
namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.StructuredText
{
    using System.ComponentModel.DataAnnotations;
    using Resources.PropertyEditor.StructuredText;

    /// <summary>ニブル値の妥当性検証（ＲＩＡ用）</summary>
    public static class NibbleValidator
    {
        /// <summary>エラー メッセージ</summary>
        private static readonly string ERROR_MESSAGE = StructuredTextStrings.NibbleValidateErrorMessage;

        /// <summary>
        /// ニブルの妥当性検証
        /// </summary>
        /// <remarks>
        /// ニブルは 4桁以内の２進数でなければならない。
        /// </remarks>
        public static ValidationResult Validate(string value)
        {
            // An unset nibble counts as valid, so an empty optional field shows no error.
            if (string.IsNullOrEmpty(value))
            {
                return ValidationResult.Success;
            }

            if (value.Length > 4)
            {
                return new ValidationResult(ERROR_MESSAGE);
            }

            foreach (char c in value)
            {
                // For example, "1101" passes, while "12" and "10101" fail.
                if (c != '0' && c != '1')
                {
                    return new ValidationResult(ERROR_MESSAGE);
                }
            }
            
            return ValidationResult.Success;
        }
    }
}
