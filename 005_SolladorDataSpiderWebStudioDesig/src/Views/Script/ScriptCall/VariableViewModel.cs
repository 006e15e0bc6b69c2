using System.ComponentModel;
using System.Linq;

using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.IO;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script.ScriptCall
{
    /// <summary>
    /// 下位コンポーネント変数表示用ビューモデルの基底クラスです。
    /// </summary>
    public class VariableViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The empty default handler lets NotifyPropertyChanged raise the event without checking
        /// for null.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };

        public VariableViewModel()
        {
            // Only the value types (String to Xml) are offered: None and the types after it never
            // appear as a choice in the type combo boxes of either grid.
            ioTypes = EnumUtil.GetValues<IoType>()
                              .Where(ioType => ioType < IoType.None)
                              .Select(ioType => ioType.ToDisplayString())
                              .ToArray();
        }

        private readonly string[] ioTypes;

        /// <summary>
        /// 型のリソースとして利用する配列を取得します。
        /// </summary>
        public string[] Types
        {
            get { return ioTypes; }
        }

        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
