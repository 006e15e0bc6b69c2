/*
 * Represents action parameters as typed objects. Each subclass returns a constant Type string,
 * "methodInvocation" or "string", which tells the kinds apart, and carries its own payload.
 * MethodInvocationParam collects arguments one at a time through AddArgument and hands them out as
 * arrays. StringParam holds a single value that is fixed when it is constructed.
 */
using System.Collections.Generic;

namespace Sollador.DataSpider.WebStudio.Models.PropertyConstraints {
    /// <summary>
    /// このパラメータの JSON 変換には Sollador.DataSpider.WebStudio.Util.ActionParamJsonSerializer を使用すること
    /// </summary>
    public abstract class ActionParam {
        /// <summary>
        /// Each subclass returns a constant string here, and the base class exposes nothing else,
        /// so this value is what distinguishes the parameter kinds when they are seen through the
        /// base type.
        /// </summary>
        public abstract string Type { get; }
    }

    public class MethodInvocationParam : ActionParam {
        private string name;
        /// <summary>
        /// Initialized at its declaration so that AddArgument works right after construction;
        /// arguments keep the order in which they were added.
        /// </summary>
        private List<MethodInvocationArgument> args = new List<MethodInvocationArgument>();

        public MethodInvocationParam(string name) {
            this.name = name;
        }

        public override string Type {
            get {
                return "methodInvocation";
            }
        }

        public string Name {
            get {
                return name;
            }
        }

        public void AddArgument(MethodInvocationArgument arg) {
            args.Add(arg);
        }

        /// <summary>
        /// Builds a new array on every read, so changing the returned array does not affect the
        /// stored list, and arguments added later do not appear in an earlier snapshot.
        /// </summary>
        public MethodInvocationArgument[] Arguments {
            get {
                return args.ToArray();
            }
        }
    }

    public class MethodInvocationArgument {
        public string Type { get; set; }
        public object Value { get; set; }
    }

    /// <summary>
    /// &lt;string&gt; 要素で指定されたパラメータに適用
    /// </summary>
    public class StringParam : ActionParam {
        private string value;

        public StringParam(string value) {
            this.value = value;
        }

        public override string Type {
            get {
                return "string";
            }
        }

        public string Value {
            get {
                return value;
            }
        }
    }
}
