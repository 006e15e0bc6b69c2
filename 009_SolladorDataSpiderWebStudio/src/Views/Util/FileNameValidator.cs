/*
 * Wraps FilePath.TryValidateFileName in the DataAnnotations ValidationResult form: Success when
 * the name passes, otherwise a result carrying the localized invalid-file-name message.
 */
using System.ComponentModel.DataAnnotations;

using Sollador.DataSpider.WebStudio.Models.FileSystem;
using Sollador.DataSpider.WebStudio.Resources;

namespace Sollador.DataSpider.WebStudio.Views.Util
{
    /// <summary>
    /// Provides managed API for validating file name.
    /// </summary>
    public static class FileNameValidator
    {
        public static ValidationResult ValidateFileName(string fileName) {
            return FilePath.TryValidateFileName(fileName) ? ValidationResult.Success : new ValidationResult(StudioStrings.InvalidFileNameErrorMessage);
        }
    }
}
