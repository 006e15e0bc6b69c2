/*
 * Adds a label and its editor as a new auto-height row of a two-column Grid. The label goes in
 * column 0 and the editor in column 1.
 */
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Converters;
using Sollador.DataSpider.WebStudio.Views.PropertyConstraints;
using static Sollador.DataSpider.WebStudio.Views.PropertyConstraints.MultiEditorFactory;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.WebStudio.Views.PropertyConfig;
using Sollador.DataSpider.Framework.Util;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor
{
    public static class ConfigDialogUtil
    {
        public static void AddField(Grid grid, string label, Control editor)
        {
            Assert.NotNull(grid, "Grid");
            Assert.NotNull(editor, "Control");
            // The grid must already have at least one row and at least two columns before fields
            // are appended.
            Assert.IsTrue(grid.RowDefinitions.Count > 0, "(grid.RowDefinitions.Count > 0)");
            Assert.IsTrue(grid.ColumnDefinitions.Count > 1, "(grid.ColumnDefinitions.Count > 1)");

            // ラベルと入力欄のための行を追加
            int rowIndex = grid.RowDefinitions.Count;
            // rowIndex was read before this Add, so it is the new row's index. With one existing
            // row, the field lands in row 1.
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            TextBlock labelBlock = new TextBlock { Text = label, Margin = new Thickness(16, 8, 16, 8) };
            Grid.SetRow(labelBlock, rowIndex);
            Grid.SetColumn(labelBlock, 0);
            grid.Children.Add(labelBlock);

            // Every editor gets the same fixed height of 23 and side margins of 6, whatever its
            // own setting was.
            editor.Height = 23;
            editor.Margin = new Thickness(6, 0, 6, 0);
            Grid.SetRow(editor, rowIndex);
            Grid.SetColumn(editor, 1);
            grid.Children.Add(editor);
        }
    }
}
