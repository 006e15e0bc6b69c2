// Stands in for the Silverlight runtime: PasswordBox.PasswordProperty. WPF's Password is no dependency
// property, so the stand-in is an attached property kept equal to the box's Password both ways
// (in XAML: PasswordBoxBinding.Password="{Binding ...}").
using System.Windows;
using System.Windows.Controls;
namespace System.Windows.Controls
{
    public static class PasswordBoxBinding
    {
        public static readonly DependencyProperty PasswordProperty = DependencyProperty.RegisterAttached(
            "Password", typeof(string), typeof(PasswordBoxBinding),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnPasswordChanged, null, false, Data.UpdateSourceTrigger.LostFocus));

        static PasswordBoxBinding()
        {
            EventManager.RegisterClassHandler(typeof(PasswordBox), PasswordBox.PasswordChangedEvent, new RoutedEventHandler(OnBoxPasswordChanged));
        }

        public static string GetPassword(DependencyObject element)
        {
            return (string)element.GetValue(PasswordProperty);
        }

        public static void SetPassword(DependencyObject element, string value)
        {
            element.SetValue(PasswordProperty, value);
        }

        private static void OnPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = d as PasswordBox;
            string password = (string)e.NewValue ?? string.Empty;
            if (box != null && box.Password != password)
                box.Password = password;
        }

        private static void OnBoxPasswordChanged(object sender, RoutedEventArgs e)
        {
            var box = (PasswordBox)sender;
            if (GetPassword(box) != box.Password)
                box.SetCurrentValue(PasswordProperty, box.Password);
        }
    }
}

public static class SilverlightPasswordBoxMembers
{
    extension(PasswordBox)
    {
        // Unlike Silverlight, where PasswordProperty is the box's own dependency property, this
        // returns an attached property owned by PasswordBoxBinding. GetValue on a box therefore
        // reads the mirrored copy rather than Password itself.
        public static DependencyProperty PasswordProperty
        {
            get { return PasswordBoxBinding.PasswordProperty; }
        }
    }
}
