/*
 * Turns the service's enabled or disabled state of the SQS script runner into display values for
 * the status panel: an image opacity, a glow colour and a formatted message. None of these values
 * is cached; each getter reads the state from the service on demand. The view model keeps bindings
 * current by raising change notifications once at construction and again whenever the service
 * reports a status change.
 */
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.ScriptRunnerSQS;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.ScriptRunnerSQS;
using Sollador.DataSpider.WebStudio.Services;
using System.Windows.Media;
using System;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.ScriptRunnerSQS
{
    /// <summary>
    /// スクリプト実行サービスSQS版状態パネルのビューモデルです。
    /// </summary>
    public class ScriptRunnerSQSStatusViewModel : StudioBaseViewModel
    {
        /// <summary>
        /// Source of the status that every display property reads; obtained once from the studio
        /// context.
        /// </summary>
        private readonly IScriptRunnerSQSService scriptRunnerSQSService;

        /// <summary>
        /// ScriptRunnerSQSStatusViewModelクラスのインスタンスを生成します。
        /// </summary>
        /// <param name="studioContext">コンテキスト</param>
        public ScriptRunnerSQSStatusViewModel(StudioContext studioContext)
            : base(studioContext)
        {
            this.scriptRunnerSQSService = studioContext.GetService<IScriptRunnerSQSService>();
            // Notifies before subscribing, so bindings pick up the state present at construction
            // even if no change event ever follows.
            this.Refresh(this.scriptRunnerSQSService.ScriptRunnerSQSStatus);

            this.scriptRunnerSQSService.ScriptRunnerSQSStatusChanged +=
                new System.EventHandler<ValueChangedEventArgs<ScriptRunnerSQSStatus>>(this.OnScriptRunnerSQSStatusChanged);
        }

        /// <summary>
        /// スクリプト実行サービスSQS版の状態が有効か否かを取得します。
        /// </summary>
        public Boolean Enabled
        {
            get { return this.scriptRunnerSQSService.ScriptRunnerSQSStatus == ScriptRunnerSQSStatus.Enabled; }
        }

        /// <summary>
        /// スクリプト実行サービスSQS版が有効の場合は1、無効の場合は0.5を返す。
        /// </summary>
        public double ScriptRunnerSQSImageOpacity
        {
            get
            {
                return this.Enabled ? 1.0 : 0.5;
            }
        }

        /// <summary>
        /// スクリプト実行サービスSQS版が有効の場合は金色、無効の場合は灰色を返す。
        /// </summary>
        public Color GlowEffectColor
        {
            get
            {
                // Both colours are fully opaque (alpha 0xFF); only the RGB part differs between
                // the two states.
                return this.Enabled ? Color.FromArgb(0xFF, 0xFF, 0xD7, 0x00) : Color.FromArgb(0xFF, 0x80, 0x80, 0x80);
            }
        }

        /// <summary>
        /// 状態のテキストを返す。
        /// </summary>
        public string MessageText
        {
            get
            {
                string result;
                // Only the two known states map to a string; any other enum value throws
                // InvalidOperationException, so a new state needs its own case here.
                switch (this.scriptRunnerSQSService.ScriptRunnerSQSStatus)
                {
                    case ScriptRunnerSQSStatus.Enabled:
                        result = ScriptRunnerSQSStrings.ScriptRunnerSQSStatusEnabled;
                        break;
                    case ScriptRunnerSQSStatus.Disabled:
                        result = ScriptRunnerSQSStrings.ScriptRunnerSQSStatusDisabled;
                        break;
                    default:
                        throw new InvalidOperationException(string.Format("ScriptRunnerSQSStatus is invalid. value: {0}", scriptRunnerSQSService.ScriptRunnerSQSStatus.ToString()));
                }

                // The chosen state word is inserted as argument {0} into the localized status
                // template.
                return string.Format(ScriptRunnerSQSStrings.ScriptRunnerSQSStatus, result);
            }
        }

        private void OnScriptRunnerSQSStatusChanged(object sender, ValueChangedEventArgs<ScriptRunnerSQSStatus> e)
        {
            // The event arguments are not read; the current status is fetched from the service
            // again.
            this.Refresh(this.scriptRunnerSQSService.ScriptRunnerSQSStatus);
        }

        private void Refresh(ScriptRunnerSQSStatus status)
        {
            // The three display properties have no backing fields whose setters could announce a
            // change, so they are raised here by name.
            this.NotifyPropertyChanged("ScriptRunnerSQSImageOpacity");
            this.NotifyPropertyChanged("GlowEffectColor");
            this.NotifyPropertyChanged("MessageText");
        }
    }
}
