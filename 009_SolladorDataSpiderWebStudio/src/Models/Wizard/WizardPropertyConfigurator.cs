/*
 * Extends the property configurator with a table that maps each group key to its description,
 * which each server response replaces before the base class handles it, and with a settable editor
 * context.
 */
using System;
using System.Collections.Generic;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Views.PropertyConstraints;

namespace Sollador.DataSpider.WebStudio.Models.Wizard {
	/// <summary>
	/// 설정 창에서 사용하는 속성 설정자입니다.
	/// </summary>
	public abstract class WizardPropertyConfigurator : PropertyConfigurator {
		private readonly Dictionary<string, string> bannerDescription = new Dictionary<string,string>();

		public WizardPropertyConfigurator(StudioContext context, Property[] properties)
			: base(context, properties) {
		}

		public EditorContext EditorContext { get; set; }

		public string GetDescription(string groupKey) {
			// This throws KeyNotFoundException for a key missing from the latest response, or if
			// no response has arrived yet.
			return bannerDescription[groupKey];
		}

		public override void HandleResponseReceive(Response response, Action<PropertyConstraints.ActionResponse> callback) {
			bannerDescription.Clear();
			var result = response.Results[0];
			foreach (Param param in result.GetParams("group")) {
				// Dictionary.Add throws if two groups in one response share a key.
				bannerDescription.Add(param["key"], param["description"]);
			}

			base.HandleResponseReceive(response, callback);
		}
	}
}
