/*
 * Extension method that finds the enclosing Studio of any element through ControlUtil.FindParent
 * and returns its view model's StudioContext. It throws InvalidOperationException when there is no
 * Studio ancestor.
 */
using System.Windows;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models;
namespace Sollador.DataSpider.WebStudio.Views {
	public static class StudioUtil {
		public static StudioContext GetStudioContext(this DependencyObject obj) {
			Studio studio = ControlUtil.FindParent<Studio>(obj);
			if (studio == null) {
				throw new System.InvalidOperationException("Studio instance not found.");
			}
		
			return studio.ViewModel.StudioContext;
		}
	}
}
