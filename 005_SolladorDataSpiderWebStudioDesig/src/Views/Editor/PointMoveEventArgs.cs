using System;
using System.Windows;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Editor
{
	/// <summary>
	/// 접속 오브젝트가 움직일 때 발생하는 이벤트 인자
	/// </summary>
	public class PointMoveEventArgs : EventArgs
	{
		/// <summary>
		/// Fixed at construction. Link ignores a point whose X or Y is NaN.
		/// </summary>
		private readonly Point point;

		/// <summary>
		/// <see cref="PointMoveEventArgs"/>
		/// </summary>
		public PointMoveEventArgs(Point point)
		{
			this.point = point;
		}

		/// <summary>
		/// 이동 위치
		/// </summary>
		public Point Point
		{
			get { return this.point; }
		}
	}
}
