/*
 * Carries a wizard result as two strings, the SQL text and an XML form of it, with plain get and
 * set access; SQLWizardModel creates one with both strings empty.
 */
namespace Sollador.DataSpider.WebStudio.Models.SQLWizard
{
    /// <summary>
    /// SQLWizardの結果のModel
    /// </summary>
    public class SQLWizardResult
    {
        private string sqlStatement;
        /// <summary>
        /// Set separately from sqlStatement; nothing here keeps the two in step.
        /// </summary>
        private string sqlStatementXml;

        /// <summary>
        /// コンストラクタ．
        /// </summary>
        public SQLWizardResult(string sqlStatement, string sqlStatementXml)
        {
            this.sqlStatement    = sqlStatement;
            this.sqlStatementXml = sqlStatementXml;
        }

        /// <summary>
        /// SQL文を取得または設定する．
        /// </summary>
        public string SqlStatement
        {
            set { this.sqlStatement = value; }
            get { return this.sqlStatement; }
        }
        
        /// <summary>
        /// SQL文を取得または設定する(XML形式)．
        /// </summary>
        public string SqlStatementXml
        {
            set { this.sqlStatementXml = value; }
            get { return this.sqlStatementXml; }
        }
    }
}
