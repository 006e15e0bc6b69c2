/*
 * Keeps an ordered array of resource combo-box handlers that is built once in the static
 * constructor. Two handlers are resolved by full type name through CrossAssemblyTypeResolver and
 * built with their parameterless constructors; a default handler comes last. CreateHandler returns
 * the first handler whose CanAccept is true, so array order sets priority and one instance is
 * shared by every combo box it accepts. The default handler accepts everything, so the exception
 * at the end is never reached while it stays in the array.
 */
using System;
using Sollador.DataSpider.Framework.Util;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor
{
	/// <summary>
	/// Factory for IResourceComboBoxHandler instances.
	/// </summary>
	public class ResourceComboBoxHandlerFactory
	{
		/// <summary>
		/// Created eagerly; Instance always returns this same object.
		/// </summary>
		private static readonly ResourceComboBoxHandlerFactory Self = new ResourceComboBoxHandlerFactory();

		private static readonly IResourceComboBoxHandler[] Handlers;

		static ResourceComboBoxHandlerFactory()
		{
			// The types are looked up by name at runtime and built through an empty constructor
			// signature, so each needs a public parameterless constructor and must implement
			// IResourceComboBoxHandler for the cast to succeed.
			var inspectorHandler = (IResourceComboBoxHandler)CrossAssemblyTypeResolver.GetType("Sollador.DataSpider.WebStudio.Designer.Views.PropertyEditor.PropertyInspectorResourceComboBoxHandler").GetConstructor(new Type[] { }).Invoke(new object[] { });
			var componentDialogHandler = (IResourceComboBoxHandler)CrossAssemblyTypeResolver.GetType("Sollador.DataSpider.WebStudio.Designer.Views.PropertyEditor.ComponentDialogResourceComboBoxHandler").GetConstructor(new Type[] { }).Invoke(new object[] { });
			var defaultHandler = new DefaultResourceComboBoxHandler();

			// Order is priority: CreateHandler tries the inspector handler first, then the
			// component dialog handler, then the default.
			Handlers = new IResourceComboBoxHandler[] { inspectorHandler, componentDialogHandler, defaultHandler };
		}

		public static ResourceComboBoxHandlerFactory Instance
		{
			get { return Self; }
		}

		public IResourceComboBoxHandler CreateHandler(ResourceComboBox comboBox)
		{
			foreach (var handler in Handlers)
			{
				if (handler.CanAccept(comboBox))
				{
					return handler;
				}
			}

			throw new InvalidOperationException("ResourceHandlerFactory for ComboBox is not found. comboBox=" + comboBox);
		}
	}

	/// <summary>
	/// The fallback handler: its resource actions and Update do nothing, and its flag is only
	/// stored.
	/// </summary>
	public class DefaultResourceComboBoxHandler : IResourceComboBoxHandler
	{
		public bool IsGlobalResourceShowing { get; set; }

		public void AddResource(ResourceComboBox comboBox)
		{
		}

		public void EditResource(ResourceComboBox comboBox)
		{
		}

		public void Update(ResourceComboBox comboBox)
		{
		}

		public bool CanAccept(ResourceComboBox comboBox)
		{
			// I'm last resort...
			return true;
		}
	}
}
