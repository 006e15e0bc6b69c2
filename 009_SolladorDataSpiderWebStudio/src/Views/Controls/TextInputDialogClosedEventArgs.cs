using System;

namespace Sollador.DataSpider.WebStudio.Views.Controls
{
    /// <summary>
    /// The button that closed a text input dialog and the text entered (as entered, also on
    /// Cancel).
    /// </summary>
    public class TextInputDialogClosedEventArgs : EventArgs
    {
        public TextInputDialogClosedEventArgs(TextInputDialogResult result, string text)
        {
            Result = result;
            Text = text;
        }

        public TextInputDialogResult Result { get; private set; }

        public string Text { get; private set; }
    }
}
