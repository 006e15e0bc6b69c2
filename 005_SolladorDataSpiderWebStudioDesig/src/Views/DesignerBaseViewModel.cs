/*
 * Base class for designer view models. It holds a DesignerContext that the constructor asserts is
 * non-null, and exposes that context and its StudioContext. The designer and studio UI services
 * are looked up from their contexts on every property read, not cached. NotifyPropertyChanged lets
 * subclasses raise PropertyChanged.
 */
using System.ComponentModel;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.Services;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Services;

namespace Sollador.DataSpider.WebStudio.Designer.Views {
	public class DesignerBaseViewModel : INotifyPropertyChanged {
		readonly private DesignerContext designerContext;

		/// <summary>
		/// Starting with an empty handler means PropertyChanged is never null, so
		/// NotifyPropertyChanged can raise it without a null check even when nothing has
		/// subscribed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };

		#region constructor
		public DesignerBaseViewModel(DesignerContext designerContext) {
			Assert.NotNull(designerContext, "DesignerContext");
			this.designerContext = designerContext;
		}
		#endregion

		#region public properties
		public DesignerContext DesignerContext {
			get { return designerContext; }
		}

		public StudioContext StudioContext {
			get { return designerContext.StudioContext; }
		}
		#endregion

		#region protected properties
		protected IDesignerUiService DesignerUiService {
			// Each read resolves the service again from the designer context, so callers in a loop
			// pay the lookup every time.
			get { return designerContext.GetUiService<IDesignerUiService>(); }
		}

		protected IStudioUiService StudioUiService {
			// Resolved through StudioContext, which is the designer context's studio context, not
			// a separate instance.
			get { return StudioContext.GetUiService<IStudioUiService>(); }
		}
		#endregion

		#region public methods
		/// <summary>
		/// Service の DI に登録するコールバック
		/// </summary>
		/// <param name="container"></param>
		public virtual void RegisterService(ServiceContainer container) {
		}
		#endregion

		#region protected methods
		/// <summary>
		/// Subclasses pass the exact property name string, for example "GridInterval", because
		/// bindings match on that name.
		/// </summary>
		protected void NotifyPropertyChanged(string propertyName) {
			PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
		#endregion
	}
}
