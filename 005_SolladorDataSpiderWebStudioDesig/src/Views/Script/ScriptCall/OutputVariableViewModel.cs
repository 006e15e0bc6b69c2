/*
 * Holds one output-variable row for the call grid. Name and Type raise PropertyChanged so the
 * bound grid refreshes, and the list of type choices comes from the base view model.
 */
namespace Sollador.DataSpider.WebStudio.Designer.Views.Script.ScriptCall
{
    /// <summary>
    /// 下位コンポーネント出力変数表示用ビューモデルクラスです。
    /// </summary>
    public class OutputVariableViewModel : VariableViewModel
    {
        private string variableName;
        private string type;

        public string VariableName
        {
            get
            {
                return variableName;
            }
            set
            {
                variableName = value;
                NotifyPropertyChanged("VariableName");
            }
        }

        public string Type
        {
            get
            {
                return type;
            }
            set
            {
                // A null or empty type is ignored, so the previous type stays and no change is
                // raised.
                if (string.IsNullOrEmpty(value)) return;
                type = value;
                NotifyPropertyChanged("Type");
            }
        }
    }
}
