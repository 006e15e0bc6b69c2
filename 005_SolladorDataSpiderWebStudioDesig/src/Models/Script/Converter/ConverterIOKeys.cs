/*
 * Holds the string keys that name converter inputs and outputs; DefaultInput and DefaultOutput
 * share the same value.
 */
using System;
namespace Sollador.DataSpider.WebStudio.Designer.Models.Script.Converter {
    public static class ConverterIOKeys
    {
		public const string DefaultInput      = "main_data";
		public const string InputDataLeft     = "input_data_left";
		public const string InputDataRight    = "input_data_right";
        public const string DefaultOutput      = "main_data";
    }
}
