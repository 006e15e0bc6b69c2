namespace Sollador.DataSpider.WebStudio.Views.Controls
{
    /// <summary>
    /// Handed to the validation action of a text input dialog: Text is the text entered; the
    /// action sets ErrorOccured and ErrorMessage when the text is not accepted.
    /// </summary>
    public class TextValidateInfo
    {
        public TextValidateInfo(string text)
        {
            Text = text;
        }

        public string Text { get; private set; }

        public bool ErrorOccured { get; set; }

        public string ErrorMessage { get; set; }
    }
}
