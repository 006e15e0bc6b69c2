/*
 * Extension helpers over arrays, lists and sequences that build concrete arrays or lists eagerly
 * rather than returning lazy sequences. Matching is done through caller-supplied delegates, and
 * several methods signal absence with null, which is why they are limited to reference types.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Sollador.DataSpider.Framework.Util
{
  public static class ArrayUtil
  {
    public static TTarget[] Convert<TSource, TTarget>(this IEnumerable<TSource> source, Func<TSource, TTarget> converter)
    {
      var list = new List<TTarget>();
      foreach (var item in source)
        list.Add(converter(item));

      return list.ToArray();
    }

    public static TType[] Filter<TType>(this IEnumerable<TType> source, Func<TType, bool> filter)
    {
      var list = new List<TType>();
      foreach (var item in source)
        if (filter(item))
          list.Add(item);

      return list.ToArray();
    }

    /// <summary>
    /// Filter first copies the matches into an array, so the list is not changed while it is being
    /// enumerated; each match then removes its first equal occurrence from the list.
    /// </summary>
    public static void Remove<TType>(this IList<TType> source, Func<TType, bool> filter)
    {
      foreach (var item in source.Filter(filter))
        source.Remove(item);
    }

    /// <summary>
    /// Returns the first matching item and removes it by position. A matching null element cannot
    /// be told apart from no match, so it stays in place and null is returned.
    /// </summary>
    public static TType RemoveFirst<TType>(this IList<TType> source, Func<TType, bool> filter) where TType : class
    {
      var index = 0;
      TType target = null;

      foreach (var item in source)
      {
        if (filter(item))
        {
          target = item;
          break;
        }

        index++;
      }

      if (target == null)
        return null;

      source.RemoveAt(index);
      return target;
    }

    public static TTarget[] Cast<TSource, TTarget>(this IEnumerable<TSource> source) where TTarget : TSource
    {
      return source.Convert<TSource, TTarget>(item => (TTarget)item);
    }

    public static bool Contains<TType>(this IEnumerable<TType> array, Func<TType, bool> matcher)
    {
      foreach (var element in array)
        if (matcher(element))
          return true;

      return false;
    }

    public static bool IsNullOrEmpty<TType>(this TType[] array)
    {
      return array == null || array.Length == 0;
    }

    public static TType Find<TType>(this IEnumerable<TType> array, Func<TType, bool> matcher) where TType : class
    {
      foreach (var element in array)
        if (matcher(element))
          return element;

      return null;
    }

    public static TType Find<TType>(this IEnumerable array, Func<TType, bool> matcher) where TType : class
    {
      // foreach casts each untyped element to TType, so an element of another type throws
      // InvalidCastException instead of being skipped.
      foreach (TType element in array)
        if (matcher(element))
          return element;

      return null;
    }

    public static List<T> AsList<T>(params T[] array)
    {
      return new List<T>(array);
    }

    public static bool Equals<TType>(this TType[] array1, TType[] array2, Func<TType, TType, bool> equals)
    {
      if (array1 == null && array2 == null)
        return true;
      if (array1 == null && array2 != null)
        return false;
      if (array1 != null && array2 == null)
        return false;
      if (array1.Length != array2.Length)
        return false;

      for (int i = 0; i < array1.Length; i++)
        if (!equals(array1[i], array2[i]))
          return false;

      return true;
    }

    public static TType LastOf<TType>(this TType[] array)
    {
      return array[array.Length - 1];
    }

    /// <summary>
    /// Later elements with the same key replace earlier ones: keys a, b, a map a to the third
    /// element.
    /// </summary>
    public static Dictionary<TKey, TValue> Map<TKey, TValue>(this IEnumerable<TValue> array, Func<TValue, TKey> key)
    {
      var map = new Dictionary<TKey, TValue>();
      foreach (var element in array)
      {
        var _key = key(element);
        if (map.ContainsKey(_key))
          map.Remove(_key);
        map.Add(_key, element);
      }

      return map;
    }

    public static TType[] SubArray<TType>(this TType[] source, int startIndex, int length)
    {
      var result = new TType[length];
      Array.Copy(source, startIndex, result, 0, length);
      return result;
    }

    public static string Concat(this string[] array, int startIndex, int length)
    {
      return string.Concat(array.SubArray(startIndex, length));
    }

    /// <summary>
    /// Example: ["a","b","c"] with "," appends "a," and "b," in the loop, then "c", giving "a,b,c";
    /// an empty array gives an empty string.
    /// </summary>
    public static string Join(this string[] array, string sep)
    {
      if (array.Length == 0)
        return "";

      var sb = new System.Text.StringBuilder();
      for (int i = 0; i < array.Length - 1; i++)
        sb.Append(array[i]).Append(sep);
      sb.Append(array[array.Length - 1]);

      return sb.ToString();
    }

    /// <summary>
    /// Folds element hashes as hash = 31 * hash + h starting at 17, with null elements counting as
    /// 0. For [1, 2] with int hashes it gives 17*31+1 = 528, then 528*31+2 = 16370. An empty array
    /// yields 17 and a null array 0, so the two hash differently.
    /// </summary>
    public static int HashCode<TType>(this TType[] array)
    {
      if (array != null)
      {
        var hash = 17;
        foreach (var element in array)
          hash = 31 * hash + (element == null ? 0 : element.GetHashCode());

        return hash;
      }

      return 0;
    }
  }
}
