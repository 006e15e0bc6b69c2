/*
 * Loads name/value properties from conf/LoginPageConfig.xml once and answers lookups from them.
 * Initialize creates the single instance and starts the asynchronous load. The load callback fills
 * the dictionary from each Property element, then runs the caller's callback. Later calls run
 * their callback at once, even while the first load is still pending.
 */
using System;
using System.Collections.Generic;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.Services;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.WebStudio.Services;

namespace Sollador.DataSpider.WebStudio.Models.Config {
	public class LoginPageConfigManager : ILoginPageConfigService {
		private static LoginPageConfigManager instance;
		
		public static void Initialize(Action callback = null) {
			if (instance == null) {
				instance = new LoginPageConfigManager();
				instance.Init(() => {
					if (callback != null) {
						callback();
					}
				});
			} else {
				if (callback != null) {
					callback();
				}
			}
		}
		
		private Dictionary<string, string> properties;
		
		private LoginPageConfigManager() {}
		
		private void Init(Action callback) {
			CommandUtil.GetXmlResourceAsync("conf/LoginPageConfig.xml", loginPageConfig => {
				properties = new Dictionary<string, string>();
				foreach (var element in loginPageConfig.Root.Elements("Property")) {
					// Add throws on a repeated name attribute, so each Property name must be
					// unique.
					properties.Add(element.Attribute("name").Value, element.Value);
				}
				
				if (callback != null) {
					callback();
				}
			});
		}
		
		public static LoginPageConfigManager Instance {
			get {
				Assert.NotNull(instance, "instance");
				return instance;
			}
		}

		/// <summary>
		/// プロパティを取得します。
		/// </summary>
		/// <param name="name">プロパティ名</param>
		/// <returns>プロパティ値</returns>
		public string GetProperty(string name) {
			// The dictionary is null until the load callback runs, so call this only after
			// Initialize's callback; an unknown name gives null.
			if (properties.ContainsKey(name)) {
				return properties[name];
			}
			return null;
		}
	}
}
