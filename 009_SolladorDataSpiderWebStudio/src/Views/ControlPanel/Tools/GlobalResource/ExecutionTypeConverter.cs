/*
 * Maps the execution-type keys "default", "test" and "production" to localized display strings
 * from GlobalResourceStrings and back again. Values that match none of these pass through
 * unchanged in both directions, and a non-string value becomes null through the as cast.
 */
using System;
using System.Windows.Data;
using System.Globalization;

using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.GlobalResource;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.GlobalResource {
	public class ExecutionTypeConverter : IValueConverter {
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			var executionType = value as string;

			switch(executionType) {
				case "default": return GlobalResourceStrings.ExecutionTypeDefault;
				case "test": return GlobalResourceStrings.ExecutionTypeTest;
				case "production": return GlobalResourceStrings.ExecutionTypeProduction;
				// Unknown keys and null are returned as they are; for example, a key "staging" is
				// displayed as "staging".
				default: return executionType;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
			var executionType = value as string;

			// Each check compares against the current resource strings by value. If two localized
			// labels were ever identical, test wins over production, and production wins over
			// default.
			if(executionType == GlobalResourceStrings.ExecutionTypeTest) return "test";
			if(executionType == GlobalResourceStrings.ExecutionTypeProduction) return "production";
			if(executionType == GlobalResourceStrings.ExecutionTypeDefault) return "default";

			return executionType;
		}
	}
}
