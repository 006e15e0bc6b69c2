/*
 * A combo box that offers a blank entry, AND and OR. It displays each item's Name and reports the
 * chosen item's Value as SelectedValue.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace ZalleNor.SalesforceWebAssistant.Ui.Parts
{
    public class AndOrComboBox : ComboBox
    {
        public AndOrComboBox()
        {
            List<AndOrItems> list = new List<AndOrItems>();
            // The blank first entry lets the user choose no connector, which yields an empty
            // SelectedValue.
            list.Add(new AndOrItems { Name = "", Value = "" });
            list.Add(new AndOrItems { Name = "AND", Value = "AND" });
            list.Add(new AndOrItems { Name = "OR", Value = "OR" });

            this.ItemsSource = list;
            // These paths name the AndOrItems properties, so renaming Name or Value would break
            // display or selection.
            this.DisplayMemberPath = "Name";
            this.SelectedValuePath = "Value";
        }
    }

    public class AndOrItems
    {
        public string Name
        {
            get;
            set;
        }
        public string Value
        {
            get;
            set;
        }
    }
}
