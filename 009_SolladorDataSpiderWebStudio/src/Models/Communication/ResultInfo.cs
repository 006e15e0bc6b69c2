/*
 * Immutable outcome of one GET or POST: the shown code fills the body text when there is no error
 * and leaves it null when there is one.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Models.Communication {
    /// <summary>
    /// RestがPostやGetの結果を読み取った時に使われる情報。結果の文字列と、結果を読み取るのに失敗したときのエラーの両方が
    /// 含まれる。
    /// </summary>
    public class ResultInfo {
        readonly Exception error;
        readonly string result;

        public ResultInfo(string result, Exception error) {
            this.result = result;
            this.error = error;
        }

        public Exception Error {
            get { return error; }
        }

        public string Result {
            get { return result; }
        }
    }
}
