namespace Sollador.DataSpider.WebStudio.Designer.Views.Script
{
    /// <summary>
    /// <c>x.As&lt;T&gt;()</c>, as ScriptCanvas writes it: the object as a T, or null when it is none.
    /// </summary>
    public static class ObjectExtensions
    {
        public static T As<T>(this object obj) where T : class
        {
            return obj as T;
        }
    }
}
