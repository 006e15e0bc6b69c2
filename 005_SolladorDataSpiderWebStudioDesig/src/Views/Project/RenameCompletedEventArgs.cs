#region 네임 스페이스

using System;
using Sollador.DataSpider.WebStudio.Designer.Models;

#endregion

namespace Sollador.DataSpider.WebStudio.Designer.Views.Project
{
    /// <summary>
    /// Event argument class to be delivered
    /// when the project name is changed
    /// </summary>
    public class RenameCompletedEventArgs : EventArgs
    {
        /// <summary>
        /// 이름이 바뀐 프로젝트 속성
        /// </summary>
        public Models.Project.ProjectModel ProjectModel;
    }
}
