/*
 * A combo box listing a blank entry and six comparison operators. It shows each item's Name and
 * reports its Value through SelectedValue, and the two are identical here.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace ZalleNor.SalesforceWebAssistant.Ui.Parts
{
    public class OperatorComboBox : ComboBox
    {
        public OperatorComboBox()
        {
            List<OperatorItem> list = new List<OperatorItem>();
            // The blank entry allows no operator to be chosen, which gives an empty SelectedValue.
            list.Add(new OperatorItem { Name = "", Value = "" });
            list.Add(new OperatorItem { Name = "=", Value = "=" });
            list.Add(new OperatorItem { Name = "!=", Value = "!=" });
            list.Add(new OperatorItem { Name = "<", Value = "<" });
            list.Add(new OperatorItem { Name = "<=", Value = "<=" });
            list.Add(new OperatorItem { Name = ">", Value = ">" });
            list.Add(new OperatorItem { Name = ">=", Value = ">=" });

            this.ItemsSource = list;
            // These strings must match OperatorItem's property names, or the items will not
            // display or select.
            this.DisplayMemberPath = "Name";
            this.SelectedValuePath = "Value";
        }
    }

    public class OperatorItem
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
