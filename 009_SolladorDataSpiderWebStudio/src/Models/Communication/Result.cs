/*
 * One named result of a server reply, with a status and ordered child Params. Its chained Param
 * calls record the added Param so that the next Attr call writes to it. CommandUtil reads its
 * name, status and exception and stackTrace params to classify errors.
 */
using System;
using System.Collections.Generic;

namespace Sollador.DataSpider.WebStudio.Models.Communication {
    public class Result {
        private readonly string status;
        private readonly string name;
        /// <summary>
        /// The Param most recently added through a Param overload; AddParam does not change it.
        /// </summary>
        private Param currentParam;
        private List<Param> paramList = new List<Param>();

        public Result(string name) {
            this.name = name;
            // Results built without a status count as "ok", which is never a server error.
            this.status = "ok";
        }

        public Result(string name, string status) {
            this.name = name;
            this.status = status;
        }

        /// <summary>
        /// 名前。
        /// </summary>
        public string Name {
            get { return name; }
        }

        public string Status {
            get { return status; }
        }

        public Param[] Params {
            get { return paramList.ToArray(); }
        }

        /// <summary>
        /// Paramを追加する。
        /// </summary>
        public void AddParam(Param param) {
            paramList.Add(param);
        }

        /// <summary>
        /// Paramを追加し、自身を返す。
        /// </summary>
        public Result Param(string name, string text) {
            return Param(new Param(name, text));
        }

        /// <summary>
        /// Paramを追加し、自身を返す。
        /// </summary>
        public Result Param(string name) {
            return Param(new Param(name));
        }

        /// <summary>
        /// Every Param overload ends here, so each becomes the target of the next Attr call.
        /// </summary>
        public Result Param(Param param) {
            currentParam = param;
            AddParam(param);
            return this;
        }

        /// <summary>
        /// 属性を追加する。
        /// </summary>
        public Result Attr(string name, string value) {
            // Needs an earlier Param call; a Result whose params were only added through AddParam
            // has no current Param.
            currentParam.Attr(name, value);
            return this;
        }

        /// <summary>
        /// 指定した名前の子要素のリストを返す。
        /// </summary>
        /// <param name="name">子要素の名前</param>
        /// <returns>子要素のリスト</returns>
        public Param[] GetParams(string name) {
            List<Param> result = new List<Param>();
            foreach (Param param in paramList) {
                if (param.Name.Equals(name))
                    result.Add(param);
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
            // Returns the first child with that name, or null, which HasServerError relies on to
            // detect a missing param.
            foreach (Param param in paramList) {
                if (param.Name.Equals(name))
                    return param;
            }
            return null;
        }
    }
}
