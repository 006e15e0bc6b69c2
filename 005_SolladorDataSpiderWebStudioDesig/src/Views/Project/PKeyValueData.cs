namespace Sollador.DataSpider.WebStudio.Designer.Views.Project
{
    /// <summary>
    /// A key with the text shown for it; the commit dialog looks its operation names up by Key.
    /// </summary>
    public class PKeyValueData<TKey, TValue>
    {
        public PKeyValueData(TKey key, TValue displayValue)
        {
            this.Key = key;
            this.DisplayValue = displayValue;
        }

        public TKey Key { get; private set; }

        public TValue DisplayValue { get; private set; }
    }
}
