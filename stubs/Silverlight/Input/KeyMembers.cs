// Stands in for the Silverlight runtime: Key.Ctrl, Key.Shift and KeyEventArgs.PlatformKeyCode, which
// WPF lacks. WPF tells the left key from the right one; the left one stands for both here.
using System.Windows.Input;

public static class SilverlightKeyMembers
{
    extension(Key)
    {
        public static Key Ctrl
        {
            get { return Key.LeftCtrl; }
        }

        public static Key Shift
        {
            get { return Key.LeftShift; }
        }
    }

    extension(KeyEventArgs e)
    {
        /// <summary>The platform's (Windows') virtual-key code of the key.</summary>
        public int PlatformKeyCode
        {
            get { return KeyInterop.VirtualKeyFromKey(e.Key); }
        }
    }
}
