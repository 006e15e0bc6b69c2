/*
 * Plain mutable holder for a join type's Name and display Message, both set through properties
 * after the empty constructor.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script.Converter
{
    public class JoinType
    {
        #region 프로퍼티

        public String Name { get; set; }

        public String Message { get; set; }

        #endregion

        #region 생성자

        public JoinType()
        {

        }
        #endregion 생성자
    }
}
