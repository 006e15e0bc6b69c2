using System;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Calendar
{
    /// <summary>
    /// Closed 이벤트 인자
    /// </summary>
    public class CalendarConfigDialogClosedEventArgs : EventArgs
    {
        /// <summary>
        /// Result is fixed at construction; the event args cannot be changed afterwards.
        /// </summary>
        readonly CalendarConfigDialogResult result;

        /// <summary>
        /// CalendarConfigDialogClosedEventArgs 클래스의 새 인스턴ㅅ를 초기화한다.
        /// </summary>
        /// <param name="result"> 설정 결과</param>
        public CalendarConfigDialogClosedEventArgs(CalendarConfigDialogResult result)
        {
            this.result = result;
        }

        /// <summary>
        /// 설정 결과를 가져온다.
        /// </summary>
        public CalendarConfigDialogResult Result
        {
            get { return this.result; }
        }
    }
}
