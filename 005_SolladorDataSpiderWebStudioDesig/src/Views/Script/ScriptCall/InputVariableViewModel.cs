using System;
using System.Collections.Generic;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Models.IO;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script.ScriptCall
{
    /// <summary>
    /// 下位コンポーネント入力変数表示用ビューモデルクラスです。
    /// </summary>
    public class InputVariableViewModel : VariableViewModel
    {
        public InputVariableViewModel(IEnumerable<string> inputData)
        {
            // inputData must not be null. It feeds the value combo box that replaces the text box
            // on Xml rows.
            Assert.NotNull(inputData, "InputData");
            this.inputData = inputData;
        }

        private readonly IEnumerable<string> inputData;

        private string variableName;
        private string type;
        private string value;

        /// <summary>
        /// 変数名を取得または設定します。
        /// </summary>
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

        /// <summary>
        /// 型を取得または設定します。
        /// </summary>
        public string Type
        {
            get
            {
                return type;
            }
            set
            {
                // A null or empty value is ignored and the previous type is kept, so a cleared
                // combo box selection never blanks the type.
                if (string.IsNullOrEmpty(value)) return;
                type = value;
                NotifyPropertyChanged("Type");
            }
        }

        /// <summary>
        /// 値を取得または設定します。
        /// </summary>
        public string Value
        {
            get
            {
                return value;
            }
            set
            {
                // An empty value on a Xml row is stored as
                // ComponentModel.NoInputDataString, and other types keep the value as given. Type
                // is checked for empty first because FromDisplayString is called on it, so the
                // rule only applies once Type is set.
                if (!string.IsNullOrEmpty(Type) &&
                    IoTypeHelper.FromDisplayString(Type) == IoType.Xml &&
                    string.IsNullOrEmpty(value))
                {
                    this.value = ComponentModel.NoInputDataString;
                }
                else
                {
                    this.value = value;
                }
                NotifyPropertyChanged("Value");
            }
        }

        public IEnumerable<string> InputData
        {
            get { return inputData; }
        }
    }
}
