/*
 * Exposes server maintenance actions for the panel: clearing the temp directory, restarting the
 * server and stopping it. Each action hands a callback to the system service obtained at
 * construction. On success, the temp cleanup raises CleanupCompleted. Any non-success result from
 * any of the three actions becomes a WebStudioException carrying a localized message. CanExecute
 * reports whether the logged-in user is root.
 */
using System;
using Sollador.DataSpider.WebStudio.Models.Server;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.DSServer;
using Sollador.DataSpider.WebStudio.Services;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.DSServer
{
    /// <summary>
    /// Other패널 뷰모델
    /// </summary>
    public class OtherPanelViewModel
    {
        /// <summary>
        /// Fetched once in the constructor from the studio context and shared by all three actions.
        /// </summary>
        private readonly ISystemService systemService;

        /// <summary>
        /// OtherPanelViewModel 생성자
        /// </summary>
        public OtherPanelViewModel()
        {
            systemService = Studio.StudioContext.GetService<ISystemService>();
        }

        /// <summary>
        /// 명령 실행가능 여부
        /// </summary>
        public bool CanExecute
        {
            get
            {
                // Reads the login user on every get rather than caching it, so it follows the
                // current user.
                return Studio.StudioContext.LoginUser.IsRoot;
            }
        }

        /// <summary>
        /// Temp 폴더 정리가 완료될 때 발생하는 이벤트
        /// </summary>
        public event EventHandler CleanupCompleted;

        /// <summary>
        /// 임시 파일 삭제
        /// </summary>
        public void CleanupTmp()
        {
            systemService.CleanupTmp(result =>
            {
                if (result == SystemManagerResult.Success)
                {
                    // The event has no default handler, so this check skips raising it when nobody
                    // is subscribed.
                    if (CleanupCompleted != null)
                    {
                        CleanupCompleted(this, EventArgs.Empty);
                    }
                }
                else
                {
                    throw new WebStudioException(DSServerStrings.TempDirCleanUpFailedErrorMessage);
                }
            });
        }

        /// <summary>
        /// DataSpider Server 를 재시작한다.
        /// </summary>
        public void Reboot()
        {
            // Reboot and Shutdown share this service call and differ only in this flag: true here,
            // false in Shutdown.
            systemService.Shutdown(true, (result) =>
            {
                if (result != SystemManagerResult.Success)
                {
                    throw new WebStudioException(DSServerStrings.RebootFailedErrorMessage);
                }
            });
        }

        /// <summary>
        /// DataSpider Server 를 종료한다.
        /// </summary>
        public void Shutdown()
        {
            systemService.Shutdown(false, (result) =>
            {
                if (result != SystemManagerResult.Success)
                {
                    throw new WebStudioException(DSServerStrings.ShutdownFailedErrorMessage);
                }
            });
        }
    }
}
