using System;
using System.Collections.Generic;

namespace Sollador.DataSpider.Framework.Assertion {
	/// <summary>
	/// Argument checks that throw AssertionException with a message built from the given name; none
	/// of them return a value.
	/// </summary>
	public static class Assert {

		/// <summary>
		/// nullチェックを行います。
		/// </summary>
		/// <param name="target">オブジェクト</param>
		/// <param name="name">オブジェクト名</param>
		/// <exception cref="AssertionException"><code>target</code> が <code>null</code> ならば例外</exception>
		public static void NotNull(object target, string name) {
			if(target == null) {
				throw new AssertionException(name + " cannot be null.");
			}
		}

		/// <summary>
		/// nullチェック及びブランクチェックを行います。
		/// </summary>
		/// <param name="target">文字列</param>
		/// <param name="name">文字列の変数名</param>
		/// <exception cref="AssertionException"><code>target</code> が <code>null</code> または空白のみならばスロー</exception>
		public static void NotNullNorBlank(string target, string name) {
			// Empty strings and strings of only whitespace fail as well as null.
			if(string.IsNullOrWhiteSpace(target)) {
				throw new AssertionException(name + " cannot be null nor blank.");
			}	
		}

		/// <summary>
		/// 一致チェック(オブジェクト)。
		/// </summary>
		/// <param name="expected">期待値</param>
		/// <param name="actual">実際の値</param>
		/// <param name="name">変数名</param>
		/// <exception cref="AssertionException">一致していなければスロー</exception>
		/// <seealso cref="Equals(int,int,string)"/>
		/// <seealso cref="Equals(long,long,string)"/>
		public static void Equals(object expected, object actual, string name) {
			// Two nulls count as equal; after this, a single null is reported with its own message
			// before Equals is called on actual.
			if(expected == null && actual == null) {
				return;
			}
			if(expected == null) {
				throw new AssertionException(name + " was expected null" + " but was [" + actual + "].");	
			}
			if(actual == null) {
				throw new AssertionException(name + " was expected same as [" + expected + "] but was null.");
			}
			// Uses actual's own Equals, so a type that overrides Equals decides what matches.
			if(actual.Equals(expected) == false) {
				throw new AssertionException(name + " was expected same as [" + expected + "] but was [" + actual + ']');
			}
		}

		/// <inheritdoc cref="Equals(object, object, string)" />
		public static void Equals(int expected, int actual, string name) {
			if(expected == actual) {
				return;
			}
			throw new AssertionException(name + " was expected [" + expected + "] but was [" + actual + ']');
		}

		/// <inheritdoc cref="Equals(object, object, string)" />
		public static void Equals(long expected, long actual, string name) {
			if(expected == actual) {
				return;
			}
			throw new AssertionException(name + " was expected [" + expected + "] but was [" + actual + ']');
		}

		/// <summary>
		/// <code>false</code> かのチェック。
		/// </summary>
		/// <param name="target">指定文字列</param>
		/// <param name="name">指定文字列名</param>
		public static void IsFalse(bool target, string name) {
			if(target == false) {
				return;
			}
			throw new AssertionException(name + " must be false.");
		}

		/// <summary>
		/// <code>true</code> かのチェック。
		/// </summary>
		/// <param name="target">指定文字列</param>
		/// <param name="name">指定文字列名</param>
		public static void IsTrue(bool target, string name) {
			if(target) {
				return;
			}
			throw new AssertionException(name + " must be true.");
		}

		/// <summary>
		/// <code>HashMap</code> がキーを含む事をチェックする。
		/// </summary>
		/// <typeparam name="TKey">キーの型</typeparam>
		/// <typeparam name="TValue">値の型</typeparam>
		/// <param name="dict"><code>HashMap</code></param>
		/// <param name="key">キー</param>
		/// <param name="name">名称</param>
		/// <exception cref="AssertionException"><code>key</code> に一致するキーが存在しなければ例外</exception>
		public static void ContainsKey<TKey, TValue>(Dictionary<TKey, TValue> dict, TKey key, string name) {
			// Throws the dictionary's own exception when dict is null or when key is null, not
			// AssertionException.
			if(dict.ContainsKey(key)) {
				return;
			}
			// The message puts the key first and the name after it.
			throw new AssertionException(key + " must be contains " + name);
		}
	}
}
