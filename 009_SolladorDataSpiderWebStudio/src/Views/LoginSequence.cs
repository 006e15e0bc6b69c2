/*
 * Runs the login. It sends the user, password and chosen language value to LoginManager, and on
 * failure hands the result straight to the callback with no context. On success it builds a
 * LoginContext and passes ExecutePostLoginSequence to Continuation, which steps through license,
 * trigger-retry, product and designer-config setup. The caller's callback fires from the
 * StudioContext construction callback and carries either the original result or a new error
 * result.
 */
using System;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.Auth;
using Sollador.DataSpider.WebStudio.Models.Config;
using Sollador.DataSpider.WebStudio.Models.License;
using Sollador.DataSpider.WebStudio.Models.Server;
using Sollador.DataSpider.WebStudio.Models.TriggerRetry;

namespace Sollador.DataSpider.WebStudio.Views
{
    public class LoginSequence
    {
        private readonly LoginInfo loginInfo;

        public LoginSequence(LoginInfo loginInfo)
        {
            this.loginInfo = loginInfo;
        }

        public void Execute(Action<LoginResult, StudioContext> callback)
        {
            // The language sent is the Value of the entry at SelectedIndex.
            LoginManager.Instance.Login(
                this.loginInfo.User,
                this.loginInfo.Password,
                this.loginInfo.Languages[this.loginInfo.SelectedIndex].Value,
            delegate(LoginResult result, DSUser user)
            {
                // ログイン失敗時
                if (result.Status != LoginStatus.Success)
                {
                    // No StudioContext exists on failure, so null is passed.
                    callback(result, null);
                    return;
                }

                // ログイン成功時
                Continuation<LoginContext>.Invoke<PostLoginContinuation>(this.ExecutePostLoginSequence,
                                                                         new LoginContext
                                                                         {
                                                                             Result = result,
                                                                             LoginUser = user,
                                                                             Callback = callback
                                                                         });
            });
        }

        /// <summary>
        /// An iterator driven by the continuation. Each asynchronous step receives
        /// continuation.DoNext as its completion callback and then yields, so moving on is tied to
        /// that callback.
        /// </summary>
        private System.Collections.IEnumerator ExecutePostLoginSequence(
            Continuation<LoginContext> continuation)
        {
            LicenseInfo.Init(continuation.DoNext);
            yield return 0;

            TriggerRetryManager.Init(continuation.DoNext);
            yield return 0;

            // No yield follows this call, so the designer config load below starts right away
            // rather than after ProductInfo finishes.
            ProductInfo.Init(
                delegate()
                {
                    if (continuation.Context.Callback != null)
                    {
                        StudioContext studioContext = null;
                        // studioContext is declared before it is assigned so that the completion
                        // delegate can refer to the finished object. A null exception passes the
                        // original result on; any other exception replaces it with an Error
                        // result, and the context is still handed over.
                        studioContext = new StudioContext(this, continuation.Context.LoginUser, delegate(Exception ex)
                        {
                            if (ex == null)
                            {
                                continuation.Context.Callback(continuation.Context.Result, studioContext);
                            }
                            else
                            {
                                continuation.Context.Callback(new LoginResult(LoginStatus.Error),
                                                              studioContext);
                            }
                        });
                    }
                });

            string userName = "";
            userName = continuation.Context.LoginUser.Name;

            // Loads the designer settings for the logged-in user's name; the loaded model is
            // ignored, and the callback only resumes the sequence.
            DesignerConfigManager.Instance.Load(userName, delegate(DesignerConfigModel loadedModel)
            {
                continuation.DoNext();
            });
            yield return 0;
        }
    }
}
