using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Sollador.DataSpider.WebStudio.Views;
using Sollador.DataSpider.WebStudio.Views.PropertyConstraints;
using Sollador.DataSpider.Framework.Util;
using System.Diagnostics;
using Sollador.DataSpider.WebStudio.Models.Config;
using Sollador.DataSpider.WebStudio.Views.Controls;
using System.Threading;
using System.Globalization;
using System.Windows.Resources;


namespace Sollador.DataSpider.WebStudio
{
    public partial class App : Application
    {

        public App()
        {
           this.Startup += this.Application_Startup;
           this.UnhandledException += this.Application_UnhandledException;

            InitializeComponent();
        }


        private void Application_Startup(object sender, StartupEventArgs e)
        {
            //초기화 - User Langauge
           InitCultures(e.InitParams);

           ApplicationContext.Application = App.Current;
           // The models' relative command addresses resolve against the server address given at the start.
           Models.Communication.CommandUtil.BaseAddress = this.Host.Source?.AbsoluteUri;
           //초기화 - ApplicationSetting8 및 ServiceConnector 에서 사용되는 Resource 을 시작한다
           ApplicationContext.AppendResources();

              // RootVisual must be set before the callbacks below, which cast it to MainPanel.
              this.RootVisual = new MainPanel();

          ExecutorFactory.CleanUp();

              // The login page opens only after both setups have run their completion callbacks.
              // The field-editor setup may have started already, when MainPanel was loaded.
              LoginPageConfigManager.Initialize(() => {

                  FieldConstraintEditorFactoryManager.Initialize(() => {
                      ((MainPanel)this.RootVisual).ShowLoginPage();
                  });
              });
        }

        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            // Without a debugger attached the error is shown in a dialog. In both branches it is
            // marked handled, so the application keeps running.
            if (!Debugger.IsAttached)
            {
                e.Handled = true;
                ErrorDialog err = new ErrorDialog(e.ExceptionObject);
                err.ShowError();
            }
            else 
                e.Handled = true;
        }

       
        /// <summary>
        /// Saved settings take priority. Only if restoring them throws is the startup parameter
        /// used. If that culture cannot be built, the invariant culture is used instead. Init runs
        /// on every path.
        /// </summary>
        private static void InitCultures(IDictionary<string, string> initParams)
        {
            
            try
            {
                // 환경설정에 저장된 언어타입으로 초기화
                UserLanguageManager.Restore();
            }
            catch (Exception)
            {
                string userLang = String.Empty;
                
                // 환경설정이 없을시 플레시에 입력된 언어로 초기화
                // 플레시 파라미터로 지정되지 않은 웹환경이라면 언어는 Invariant로 지정
                // 파리마터가 있지만 문제가 있다면 시스템
                if (initParams.ContainsKey("userLanguage"))
                {
                    userLang = initParams["userLanguage"];
                }

                // The CultureInfo constructor throws for a name it does not recognise. Both
                // cultures then fall back to invariant together, so they never disagree.
                try
                {
                     Thread.CurrentThread.CurrentCulture = new CultureInfo(userLang);
                     Thread.CurrentThread.CurrentUICulture = new CultureInfo(userLang);
                }
                catch
                {
                    Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                    Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
                }
            }
            finally
            {
                // 리소스 딕셔너리에 localize 문 주입 
                UserLanguageManager.Init();
            }
       }
    }
}
