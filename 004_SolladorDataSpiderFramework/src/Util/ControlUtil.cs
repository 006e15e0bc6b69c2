/*
 * Helpers for hit testing, visual-tree searches, render-transform math, property-change watching
 * and small button and view-model chores on UI elements. Hit tests enumerate the elements under a
 * point inside a subtree. Tree searches walk VisualTreeHelper recursively, upward for parents and
 * depth-first for children. ScrollBars carries the result of GetScrollBars, and CountDownNotifier
 * raises an event when a counter reaches zero.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Threading;
using Sollador.DataSpider.Framework.Assertion;

namespace Sollador.DataSpider.Framework.Util
{
  public static class ControlUtil
  {
    public static bool HitTest(Point point, UIElement subTree, UIElement element)
    {
      // 結果のリストがzIndexの降順なので、線形で探しても負荷はそれほど高くない。
      foreach (var hit in VisualTreeHelper.FindElementsInHostCoordinates(point, subTree))
        if (element == hit)
          return true;

      return false;
    }

    public static UIElement HitTest(Point point, UIElement subTree, params UIElement[] elements)
    {
      // 処理が遅くなりそうで気持ち悪いのだけど、対象要素数(=引数の数)が極端に多くないという
      // 想定なので問題ないはず。

      // インテリセンスが微妙に間違っているのかUIElementがnullじゃねーよって怒られる。
      // varにしておけば大丈夫
      foreach (var hit in VisualTreeHelper.FindElementsInHostCoordinates(point, subTree))
      {
        // The first hit in enumeration order that appears in elements wins, not the first entry of
        // elements.
        var index = Array.IndexOf(elements, hit);
        if (index >= 0)
          return elements[index];
      }

      return null;
    }

    public static UIElement HitTest(Point point, UIElement subTree, Func<UIElement, bool> test)
    {
      foreach (var hit in VisualTreeHelper.FindElementsInHostCoordinates(point, subTree))
        if (test(hit))
          return hit;

      return null;
    }

    public static IEnumerable<UIElement> HitTest(Point point, UIElement subTree)
    {
      foreach (var hit in VisualTreeHelper.FindElementsInHostCoordinates(point, subTree))
        yield return hit;
    }

    /// <summary>
    /// Tests obj itself, then follows VisualTreeHelper.GetParent upward; passing the root gives a
    /// null parent and so a null result.
    /// </summary>
    public static TElement FindParent<TElement>(this DependencyObject obj) where TElement : DependencyObject
    {
      if (obj == null)
        return null;

      if (obj is TElement)
        return (TElement)obj;

      return VisualTreeHelper.GetParent(obj).FindParent<TElement>();
    }

    public static DependencyObject FindParent(this DependencyObject obj, Func<DependencyObject, bool> matcher)
    {
      if (obj == null)
        return null;

      if (matcher(obj))
        return obj;

      return VisualTreeHelper.GetParent(obj).FindParent(matcher);
    }

    public static DependencyObject[] GetChildren(this DependencyObject obj)
    {
      var children = new List<DependencyObject>();

      for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
        children.Add(VisualTreeHelper.GetChild(obj, i));

      return children.ToArray();
    }

    /// <summary>
    /// Depth-first pre-order: each child is tested before its own descendants and before later
    /// siblings, so in a tree A(B(C), D) a search from A tests B, C, then D. obj itself is never
    /// tested.
    /// </summary>
    public static TElement FindChild<TElement>(this DependencyObject obj) where TElement : DependencyObject
    {
      for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
      {
        var target = VisualTreeHelper.GetChild(obj, i);
        if (target is TElement)
          return (TElement)target;

        var t = target.FindChild<TElement>();
        if (t != null)
          return t;
      }

      return null;
    }

    public static DependencyObject FindChild(this DependencyObject obj, Func<DependencyObject, bool> matcher)
    {
      for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
      {
        var target = VisualTreeHelper.GetChild(obj, i);
        if (matcher(target))
          return target;

        var t = target.FindChild(matcher);
        if (t != null)
          return t;
      }

      return null;
    }

    /// <summary>
    /// Visits descendants in the same pre-order as FindChild, leaving out obj itself.
    /// </summary>
    public static void TraverseChildren(this DependencyObject obj, Action<DependencyObject> callback)
    {
      for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
      {
        var target = VisualTreeHelper.GetChild(obj, i);
        callback(target);
        target.TraverseChildren(callback);
      }
    }

    /// <summary>
    /// Picks the first enabled, visible, tab-stop Control below obj, skipping read-only TextBoxes.
    /// When that control is a ScrollViewer, the search restarts inside its Content and returns what
    /// it finds there.
    /// </summary>
    public static Control GetFirstFocusableChild(this DependencyObject obj)
    {
      Control target = (Control)obj.FindChild(child =>
      {
        if (
          child is Control &&
          ((Control)child).IsEnabled &&
          ((Control)child).Visibility == Visibility.Visible &&
          ((Control)child).IsTabStop
        )
        {
          if (child is TextBox)
          {
            TextBox textBox = (TextBox)child;
            return textBox.IsReadOnly == false;
          }
          else
          {
            return true;
          }
        }
        else
        {
          return false;
        }
      }
      );

      if (target != null && target is ScrollViewer)
      {
        var scrollViewer = (ScrollViewer)target;
        var child = scrollViewer.Content;
        target = ((DependencyObject)child).GetFirstFocusableChild();
      }
      return target;
    }

    /// <summary>
    /// Applies RenderTransform around RenderTransformOrigin, which is relative to the element's
    /// actual size: the point is shifted so the origin sits at zero, transformed, then shifted
    /// back. For a 100x50 element with origin (0.5, 0.5) and a 180-degree rotation, (60, 25)
    /// becomes (10, 0), then (-10, 0), then (40, 25).
    /// </summary>
    public static Point TransformedPoint(this FrameworkElement element, Point point)
    {
      Point aroundOrigin = new Point(
        point.X - element.ActualWidth * element.RenderTransformOrigin.X,
        point.Y - element.ActualHeight * element.RenderTransformOrigin.Y
      );

      Point transformed = element.RenderTransform.Transform(aroundOrigin);

      Point shiftedBack = new Point(
        transformed.X + element.ActualWidth * element.RenderTransformOrigin.X,
        transformed.Y + element.ActualHeight * element.RenderTransformOrigin.Y
      );

      return shiftedBack;
    }

    /// <summary>
    /// Watches a property by binding it to a new attached property named propertyName +
    /// "__Attached__", whose metadata carries the callback, so the callback runs whenever the bound
    /// value changes.
    /// </summary>
    public static void RegisterForNotification(this FrameworkElement frameworkElement, string propertyName,
      PropertyChangedCallback callback)
    {
      Assert.NotNull(frameworkElement, "FrameworkElement");

      // RegisterAttached rejects a second registration with the same name and owner type, so this
      // can be called only once per property name for each element type.
      DependencyProperty watcherProperty =
        DependencyProperty.RegisterAttached(propertyName + "__Attached__", typeof(object),
          frameworkElement.GetType(), new PropertyMetadata(callback));

      Binding binding = new Binding(propertyName);
      {
        binding.Source = frameworkElement;
      }

      frameworkElement.SetBinding(watcherProperty, binding);
    }

    /// <summary>
    /// 1秒間を思わずクリックしてしまったが起こる不具合に対処するためのダブルクリック
    /// 防止機能を自動でボタンに付与する。
    /// この機能を追加するとボタンは1秒間の間に2回クリックすることができなくなる。
    /// ボタンの初期化時に毎回追加すること。
    /// </summary>
    public static void AddDoubleClickPreventer(ButtonBase button)
    {
      Assert.NotNull(button, "Button");

      // Each button gets its own timer, and Tick stops it so the button is re-enabled once per
      // click.
      DispatcherTimer timer = new DispatcherTimer();
      timer.Interval = new TimeSpan(0, 0, 1);
      timer.Tick += delegate(object s, EventArgs e)
      {
        timer.Stop();
        button.IsEnabled = true;
      };

      button.Click += delegate(object s, RoutedEventArgs e)
      {
        // Disabling the button on Click blocks further clicks until the one-second Tick re-enables
        // it.
        button.IsEnabled = false;
        timer.Start();
      };
    }

    public static ScrollBars GetScrollBars(this ScrollViewer scrollViewer)
    {
      Assert.NotNull(scrollViewer, "ScrollViewer");

      // Relies on the ScrollViewer template holding parts named PART_HorizontalScrollBar and
      // PART_VerticalScrollBar (the WPF names); a missing part comes back as null.
      var child = (FrameworkElement)VisualTreeHelper.GetChild(scrollViewer, 0);
      var horizontal = (ScrollBar)scrollViewer.Template.FindName("PART_HorizontalScrollBar", scrollViewer);
      var vertical = (ScrollBar)scrollViewer.Template.FindName("PART_VerticalScrollBar", scrollViewer);

      return new ScrollBars(horizontal, vertical);
    }

    public static TType CastDataContext<TType>(this Control control) where TType : class
    {
      // A null DataContext also fails the is test, so it is reported by this first exception.
      if (!(control.DataContext is TType))
        throw new InvalidOperationException(
          string.Format("Invalid ViewModel Type. {0} should be set. ViewModel={1}", typeof(TType).FullName,
            control.DataContext));

      var viewModel = (TType)control.DataContext;
      if (viewModel == null)
        throw new InvalidOperationException(string.Format("{0} is not set.", typeof(TType).FullName));

      return viewModel;
    }
  }

  /// <summary>
  /// Immutable pair of a ScrollViewer's horizontal and vertical bars, either of which may be null.
  /// </summary>
  public class ScrollBars
  {
    private readonly ScrollBar horizontal;
    private readonly ScrollBar vertical;


    public ScrollBars(ScrollBar horizontal, ScrollBar vertical)
    {
      this.horizontal = horizontal;
      this.vertical = vertical;
    }

    public ScrollBar Horizontal
    {
      get
      {
        return horizontal;
      }
    }

    public ScrollBar Vertical
    {
      get
      {
        return vertical;
      }
    }
  }

  /// <summary>
  /// Counts down from a non-negative start and raises AllDone on the decrement that reaches exactly
  /// zero. Starting at 0 it never fires, since the first CountDown goes to -1.
  /// </summary>
  public class CountDownNotifier
  {
    private int count;
    private readonly object lockObject = new object();

    /// <summary>
    /// The empty initial handler means AllDone can be raised without a null check.
    /// </summary>
    public event EventHandler AllDone = delegate { };

    public CountDownNotifier(int count)
    {
      Assert.IsTrue(count >= 0, "(count >= 0)");

      this.count = count;
    }

    public void CountDown()
    {
      lock (lockObject)
        count--;

      if (IsAllDone())
        AllDone(this, EventArgs.Empty);
    }

    public bool IsAllDone()
    {
      lock (lockObject)
        return this.count == 0;
    }
  }
}
