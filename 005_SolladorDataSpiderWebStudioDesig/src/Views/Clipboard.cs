using System.Collections.Generic;

namespace Sollador.DataSpider.WebStudio.Designer.Views
{
	/// <summary>
	/// 레이아웃 항목을 잘라내기 또는 복사하고 붙여 넣는다.
	/// </summary>
	public class Clipboard<TContainer, TItem> : IClipboard<TContainer, TItem>
		where TContainer : class
	{
		/// <summary>
		/// 데이터 항목의 목록을 얻는다.
		/// </summary>
		public TItem[] Items
		{
			get
			{
				// Returns a new array on each call, so changing it does not alter the buffer.
				return copyBuffer.ToArray();
			}
		}

		/// <summary>
		/// 잘라낸 항목이 원본 컨테이너
		/// </summary>
		public TContainer CutFrom
		{
			get
			{
				return cutFrom;
			}
		}

		public void Clear()
		{
			copyBuffer.Clear();
			cutFrom = null;
		}

		/// <summary>
		/// 데이터 항목을 복사한다.
		/// </summary>
		/// <param name="items">복사할 항목</param>
		public void Copy(TItem[] items)
		{
			// Clearing first makes Copy replace the previous contents instead of appending to
			// them.
			copyBuffer.Clear();
			copyBuffer.AddRange(items);
			// A plain copy drops any earlier cut source, so CutFrom is null after Copy.
			cutFrom = null;
		}

		/// <summary>
		/// 데이터 항목을 잘라내고 잘라낸 항목의 원본 컨테이너를 기억한다.
		/// </summary>
		/// <param name="cutFrom">잘라낸 항목의 원본 컨테이너</param>
		/// <param name="items">잘라낸 항목</param>
		public void Cut(TContainer cutFrom, TItem[] items)
		{
			// Copy resets cutFrom, so the source must be set after calling it.
			Copy(items);
			this.cutFrom = cutFrom;
		}

		public void ClearCutFrom()
		{
			cutFrom = null;
		}

		private TContainer container;
		private TContainer cutFrom;
		private readonly List<TItem> copyBuffer = new List<TItem>();
	}
}
