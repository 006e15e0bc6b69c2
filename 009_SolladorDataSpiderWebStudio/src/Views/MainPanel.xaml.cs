/*
 * Swaps the page body between the login view and the studio workspace, and keeps the browser's
 * leave-page prompt matched to it. ShowStudio prepares the shared Studio instance, registers its
 * UI service, gives it a view model and installs an onbeforeunload script that returns a warning
 * message. ShowLoginPage shows the login view and swaps that script for one whose handler returns
 * nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Browser;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.Config;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.PropertyConstraints;

namespace Sollador.DataSpider.WebStudio.Views
{
	public partial class MainPanel
	{
		public MainPanel()
		{
			InitializeComponent();
		}

		public void ShowStudio(StudioContext context)
		{
			Studio.Setup();
			IStudioUiService uiService = new StudioUiService(Studio.Instance);
			// The UI service is registered on the context before the view model is built from that
			// same context.
			context.ServiceContainer.RegisterUiService(uiService);

			var model = new StudioViewModel(context);
			Studio.Instance.SetupModel(model);
			Studio.Instance.DataContext = model;
			Studio.Instance.ShowStartPage();
			Studio.Instance.IsRepositoryAvailable = context.IsRepositoryAvailable;

			Body.Content = Studio.Instance;

			OnBeforeUnloadHandler.Attach();
		}

		public void ShowLoginPage()
		{
			var manager = LoginPageConfigManager.Instance;
			bool hidden;
			try {
				// Boolean.Parse accepts only "true" or "false" in any letter case; a missing
				// property (null) or text such as "yes" throws and falls back to false, which
				// leaves the language option shown.
				hidden = Boolean.Parse(manager.GetProperty("user.language.option.hidden"));
			} catch (ArgumentNullException) {
				hidden = false;
			} catch (FormatException) {
				hidden = false;
			}
			var login = new Login(hidden);
			Body.Content = login;

			OnBeforeUnloadHandler.Detach();
		}

		public bool IsLoginPageShowing { get { return Body.Content != null && Body.Content is Login; } }

		private static class OnBeforeUnloadHandler
		{
			private static readonly string RealHandler = "__onbeforeunload_handler__";
			private static readonly string EmptyHandler = "__onbeforeunload_empty_handler__";
			private static readonly string OnBeforeUnloadMessage = Sollador.DataSpider.WebStudio.Resources.StudioStrings.OnBeforeUnloadMessage;

			public static void Attach()
			{
				// Inserting a script element runs it, so the most recently inserted script's
				// assignment to window.onbeforeunload is the one in effect; the other kind's
				// element is removed first so it does not stay in the page.
				var element = HtmlPage.Document.GetElementById(EmptyHandler);
				if (element != null) {
					HtmlPage.Document.Body.RemoveChild(element);
				}
				element = HtmlPage.Document.CreateElement("script");
				element.Id = RealHandler;
				element.SetAttribute("type", "text/javascript");
				element.SetProperty("text", String.Format("window.onbeforeunload = function() {{ return \"{0}\"; }}", OnBeforeUnloadMessage));
				HtmlPage.Document.Body.AppendChild(element);
			}

			public static void Detach()
			{
				var element = HtmlPage.Document.GetElementById(RealHandler);
				if (element != null) {
					HtmlPage.Document.Body.RemoveChild(element);
				}
				element = HtmlPage.Document.CreateElement("script");
				element.Id = EmptyHandler;
				element.SetAttribute("type", "text/javascript");
				// An empty function returns undefined, which browsers treat as no prompt on
				// leaving.
				element.SetProperty("text", "window.onbeforeunload = function() { }");
				HtmlPage.Document.Body.AppendChild(element);
			}
		}

		public static Panel ApplicationPanel
		{
			// Throws InvalidCastException if the application's root visual is not a MainPanel.
			get { return ((MainPanel)Application.Current.RootVisual).BodyPanel; }
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			// 새로 생성된 FieldConstraintEditorFactory로 등록하기 위해 생성될 수 있도록 초기화한다. 
			FieldConstraintEditorFactoryManager.Initialize();
		}
	}
}
