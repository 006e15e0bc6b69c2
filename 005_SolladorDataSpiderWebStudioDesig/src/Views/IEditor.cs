using System;
namespace Sollador.DataSpider.WebStudio.Designer.Views
{
	using Sollador.DataSpider.WebStudio.Designer.Views.Editor;

	/// <summary>
	/// An editor pairs a drawing canvas with its view model and is disposed when closed.
	/// </summary>
	public interface IEditor : IDisposable
	{
		EditorCanvas Canvas { get; }
		IEditorViewModel ViewModel { get; }
		/// <summary>
		/// The editor view model it shows; every editor is an element, whose DataContext this is.
		/// </summary>
		object DataContext { get; set; }
		/// <summary>
		/// Brings this editor to the front as the active one.
		/// </summary>
		void Activate();
	}
}
