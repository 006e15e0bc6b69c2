// Stands in for the Silverlight runtime: DesignerProperties.IsInDesignTool, which WPF lacks.
using System.ComponentModel;

public static class SilverlightDesignerPropertiesMembers
{
    extension(DesignerProperties)
    {
        /// <summary>Whether the code runs inside a designer rather than in the application.</summary>
        public static bool IsInDesignTool
        {
            get { return DesignerProperties.GetIsInDesignMode(new System.Windows.DependencyObject()); }
        }
    }
}
