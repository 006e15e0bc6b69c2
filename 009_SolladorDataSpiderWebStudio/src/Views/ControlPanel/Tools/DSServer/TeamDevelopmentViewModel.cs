using System;
using System.ComponentModel;
using Sollador.DataSpider.WebStudio.Services;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.DSServer
{
    /// <summary>
    /// TeamDevelopmentPanel 의 ViewModel
    /// </summary>
    public class TeamDevelopmentViewModel : INotifyPropertyChanged
    {
        private readonly ISystemService systemService;

        /// <summary>
        /// Teamdevelopment가 설정이 완료될 때 발생하는 이벤트
        /// </summary>
        public event EventHandler Saved = delegate { };

        /// <summary>
        /// 변경을 통지할 때 발생하는 이벤트
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        /// <summary>
        /// TeamDevelopmentViewModel 생성자
        /// </summary>
        public TeamDevelopmentViewModel()
        {
            systemService = Studio.StudioContext.GetService<ISystemService>();
            // Reads the current server setting and records it as the baseline used to decide
            // whether Apply is possible.
            Initialize(systemService.IsTeamDevelopmentEnabled);
        }

        /// <summary>
        /// 설정값을 저장한다 (서버와 통신)
        /// </summary>
        public void Save()
        {
            // Cleared at once so Apply cannot be pressed again while the request is outstanding.
            CanApply = false;

            systemService.SetTeamDevelopmentEnabled(IsTeamDevelopmentEnabled, () =>
            {
                // The saved value becomes the new baseline; it equals the current value, so
                // CanApply stays false.
                Initialize(IsTeamDevelopmentEnabled);
                // Saved is raised only when the callback runs; no failure path is shown.
                Saved(this, EventArgs.Empty);
            });
        }

        private bool teamDevEnabled;
        public bool IsTeamDevelopmentEnabled
        {
            get
            {
                return teamDevEnabled;
            }
            set
            {
                teamDevEnabled = value;
                NotifyPropertyChanged("IsTeamDevelopmentEnabled");
                // Apply is enabled only when the value differs from the baseline; toggling back to
                // it disables Apply again.
                CanApply = teamDevEnabled != initialValue;
            }
        }

        /// <summary>
        /// 로그인 사용자가 루트인지의 여부를 반환한다.
        /// </summary>
        public bool IsLoginUserRoot
        {
            get
            {
                return Studio.StudioContext.LoginUser.IsRoot;
            }
        }

        private bool initialValue;

        /// <summary>
        /// 명령 실행 가능 여부
        /// </summary>
        private bool canApply;
        public bool CanApply
        {
            get
            {
                return canApply;
            }
            set
            {
                canApply = value;
                NotifyPropertyChanged("CanApply");
            }
        }

        /// <summary>
        /// ViewModel을 초기화합니다.
        /// </summary>
        /// <param name="initialValue">초기값</param>
        private void Initialize(bool initialValue)
        {
            // Baseline must be set before the property so the setter compares against the new
            // baseline, leaving CanApply false.
            this.initialValue = initialValue;
            IsTeamDevelopmentEnabled = initialValue;
        }

        // INotifyProperty 인터페이스 프로퍼티 변경 통지
        private void NotifyPropertyChanged(string propertyName)
        {
            // Both events start with an empty delegate, so raising them never needs a null check.
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
