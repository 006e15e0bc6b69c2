/*
 * Groups the copy, cut, paste and delete commands with a settable IsEnabled flag beside them.
 */
namespace Sollador.DataSpider.WebStudio.Designer.Views
{
	using Sollador.DataSpider.Framework.Util;

	public interface IEditCommands
	{
		SimpleCommand CopyCommand { get; }
		SimpleCommand CutCommand { get; }
		SimpleCommand PasteCommand { get; }
		SimpleCommand DeleteCommand { get; }
		bool IsEnabled { get; set; }
	}
}
