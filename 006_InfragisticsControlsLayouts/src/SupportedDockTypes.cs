/*
 * Sixteen values; All is zero and so the default, while Ignore and None come last.
 */
namespace Infragistics.Controls.Layouts {
public enum SupportedDockTypes  { 
All = 0,
TabsOnly,
TabsVerticalOnly,
TabsHorizontalOnly,
TabsSplitLocal,
TabsSplitGlobal,
SplitGlobal,
SingleTabOnly,
HorizontalSplitLeft,
HorizontalSplitCenter,
HorizontalSplitRight,
VerticalSplitTop,
VerticalSplitCenter,
VerticalSplitBottom,
Ignore,
None
 }
}
