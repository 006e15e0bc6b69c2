/*
 * A named XML element node holding text, attributes and ordered child nodes. It is used both to
 * build request parameters and to hold elements parsed from responses. XmlSerializer writes a
 * Param as an element with its attributes, its text as CDATA and then its children, and reads
 * response elements back into the same shape.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Sollador.DataSpider.WebStudio.Models.Communication {
    public class Param {
        private readonly string name;
        private readonly List<Param> paramList = new List<Param>();

        /// <summary>
        /// Starts as an empty string rather than null, so a Param with no text still serializes an
        /// empty CDATA section.
        /// </summary>
        private string text = "";
        private Dictionary<string, string> attributes = new Dictionary<string, string>();

        private Param() {
        }

        public Param(string name) {
            this.name = name;
        }

        public Param(string name, string text)
            : this(name) {
            this.text = text;
        }

        /// <summary>
        /// 要素の名前。
        /// </summary>
        public string Name {
            get { return name; }
        }

        /// <summary>
        /// テキストの値。
        /// </summary>
        public string Text {
            get { return text; }
            set { text = value; }
        }

        public bool ContainsAttribute(string name) {
            return attributes.ContainsKey(name);
        }

        /// <summary>
        /// 属性値を取得する。存在しない場合は<code>KeyNotFoundException</code>を投げる。
        /// </summary>
        /// <param name="key">属性名</param>
        /// <returns>属性値</returns>
        public string this[string key] {
            get {
                // Checked up front so the exception message names both element and key, such as
                // "<exception> key = message".
                if (!attributes.ContainsKey(key)) {
                    throw new KeyNotFoundException(String.Format("<{0}> key = {1}", name, key));
                }
                return attributes[key];
            }
            // Uses Dictionary.Add, so setting a name that already exists throws ArgumentException
            // instead of overwriting it; Attr has the same limit.
            set { attributes.Add(key, value); }
        }

        /// <summary>
        /// 属性名のリストを返す。
        /// </summary>
        public Dictionary<string, string>.KeyCollection GetAttributeNames() {
            // Returns the dictionary's live key view, not a copy.
            return attributes.Keys;
        }

        /// <summary>
        /// 指定した属性値を設定する。
        /// </summary>
        public Param Attr(string name, string value) {
            this[name] = value;
            return this;
        }

        /// <summary>
        /// 子要素を追加する。
        /// </summary>
        /// <param name="param"></param>
        public void AddParam(Param param) {
            paramList.Add(param);
        }

        /// <summary>
        /// 子要素のリストを返す。
        /// </summary>
        /// <returns>子要素のリスト</returns>
        public Param[] GetParams() {
            // A fresh array on each call; the child Param objects themselves are shared, not
            // copied.
            return paramList.ToArray();
        }

        /// <summary>
        /// 指定した名前の子要素のリストを返す。
        /// </summary>
        /// <param name="name">子要素の名前</param>
        /// <returns>子要素のリスト</returns>
        public Param[] GetParams(string name) {
            List<Param> result = new List<Param>();
            foreach (Param param in paramList) {
                if (param.Name.Equals(name)) {
                    result.Add(param);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// 指定した名前の子要素を取得する。
        /// 存在しない場合は<code>null</code>を返す。
        /// </summary>
        /// <param name="name">子要素の名前</param>
        /// <returns>子要素</returns>
        public Param GetParam(string name) {
            // Returns the first match in insertion order; later children with the same name are
            // reachable only through GetParams(name).
            foreach (Param param in paramList) {
                if (param.Name.Equals(name)) {
                    return param;
                }
            }
            return null;
        }

        /// <summary>
        /// Debug dump with one line per attribute; children are printed recursively between marker
        /// lines, and only when there are any.
        /// </summary>
        public override string ToString() {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Param: name='" + name + "'");
            foreach (string attrKey in attributes.Keys) {
                sb.AppendLine("   Attr: name='" + attrKey + "', value='" + attributes[attrKey] + "'");
            }
            if (paramList.Count > 0) {
                sb.AppendLine(name + " >>>>>>");
                foreach (Param param in GetParams()) {
                    sb.Append(param.ToString());
                }
                sb.AppendLine("<<<<< " + name);
            }
            return sb.ToString();
        }
    }
}
