/*
 * Converts between field values and strings; only String values and the "string" type name
 * convert, and everything else gives null.
 */
using System;
using System.Windows;

namespace Sollador.DataSpider.WebStudio.Views.PropertyConstraints {
	public class FieldConverter {
		public static String FieldToString( Object field ) {
			if (field is System.String) {
				return field as System.String;
			}

			return null;
		}

		public static Object StringToField(String type, String value) {
            switch (type)
            {
                case "string":
                    return value;
            }

            return null;
		}
		
	}
}
