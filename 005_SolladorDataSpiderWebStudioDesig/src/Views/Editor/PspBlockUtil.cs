/*
 * Builds looping color animations that make a block highlight pulse, either on an ImageIcon's
 * PspBlockBorder border brush or on a Link's NormalStroke. Both public overloads pass their target
 * and a property path to one private builder, which returns a Storyboard that has not been
 * started.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Editor {
	public static class PspBlockUtil {
		public static Storyboard CreatePspBlockAnimation(ImageIcon imageIcon) {
			return CreatePspBlockAnimation(imageIcon.PspBlockBorder, new PropertyPath("(Border.BorderBrush).(SolidColorBrush.Color)"));
		}

		public static Storyboard CreatePspBlockAnimation(Link link) {
			return CreatePspBlockAnimation(link, new PropertyPath("(Link.NormalStroke).(SolidColorBrush.Color)"));
		}

		/// <summary>
		/// Each direction lasts 500 ms and auto-reverses, so one full pulse takes 1 s, repeated
		/// forever. The property path goes through SolidColorBrush.Color, so the target's brush
		/// must be a SolidColorBrush for the animation to apply.
		/// </summary>
		private static Storyboard CreatePspBlockAnimation(DependencyObject target, PropertyPath propertyPath) {
			var animation = new ColorAnimation {
				Duration = new Duration(TimeSpan.FromMilliseconds(500)),
				RepeatBehavior = RepeatBehavior.Forever,
				AutoReverse = true,
				From = AnimationFromColor,
				To = AnimationToColor
			};
			Storyboard.SetTargetProperty(animation, propertyPath);

			var strboard = new Storyboard();
			strboard.Children.Add(animation);
			Storyboard.SetTarget(strboard, target);

			return strboard;
		}

		/// <summary>
		/// The two ends share the same RGB and differ only in alpha, 0x20 and 0xE0, so the pulse
		/// changes opacity, not hue.
		/// </summary>
		public static readonly Color AnimationFromColor = new Color {A = 0x20, R = 0xFF, G = 0xC8, B = 0x00};
		public static readonly Color AnimationToColor = new Color {A = 0xE0, R = 0xFF, G = 0xC8, B = 0x00};
		/// <summary>
		/// The default alpha of 0x80 lies between the two animation ends.
		/// </summary>
		public static readonly Color DefaultPspBlockColor = new Color {A = 0x80, R = 0xFF, G = 0xC8, B = 0x00};
		public static readonly Brush DefaultPspBlockBrush = new SolidColorBrush(DefaultPspBlockColor);
	}
}
