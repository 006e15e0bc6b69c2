/*
 * Names the side a parenthesis sits on: Left or Right.
 */
namespace Sollador.DataSpider.WebStudio.Designer.Views.Script.Conditional
{
    public enum ParenthesisPlacement { Left, Right }
}
