// Stands in for the Silverlight toolkit: System.Windows.Controls.CustomTimeFormat, as the parts call it.
namespace System.Windows.Controls
{
    /// <summary>A time format given as a .NET format string, e.g. "HH:mm:ss".</summary>
    public class CustomTimeFormat
    {
        public CustomTimeFormat(string format)
        {
            Format = format;
        }

        internal string Format { get; private set; }
    }
}
