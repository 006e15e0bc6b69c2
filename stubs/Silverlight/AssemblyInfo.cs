// Stands in for the Silverlight runtime: its XAML namespaces. The SDK's and the toolkit's XAML
// namespaces are read as WPF's own, and the stand-in controls below join WPF's presentation namespace.
using System.Windows.Markup;

[assembly: XmlnsCompatibleWith("http://schemas.microsoft.com/winfx/2006/xaml/presentation/sdk", "http://schemas.microsoft.com/winfx/2006/xaml/presentation")]
[assembly: XmlnsCompatibleWith("http://schemas.microsoft.com/winfx/2006/xaml/presentation/toolkit", "http://schemas.microsoft.com/winfx/2006/xaml/presentation")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/winfx/2006/xaml/presentation", "System.Windows.Controls")]
