/*
 * Wraps a Logging.Logger as a grid row. Name, Type and Owner are copied at construction and raise
 * PropertyChanged when set, while Properties is read straight from the wrapped logger.
 */
using System.ComponentModel;
using Sollador.DataSpider.WebStudio.Models.Auth;
using Sollador.DataSpider.WebStudio.Models.Logging;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Logger
{
	/// <summary>
	/// Logger テーブルのアイテム用のモデルクラス
	/// </summary>
	public class LoggerModel : INotifyPropertyChanged
	{
		private readonly Models.Logging.Logger logger;
		
		private string name;
		
		private LoggerType type;
		
		private string owner;

		/// <summary>
		/// Initialised with an empty delegate, so NotifyPropertyChanged needs no null check.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged = delegate{};
		
		public LoggerModel (Models.Logging.Logger logger)
		{
			this.logger = logger;
			Name = logger.Name;
			Type = logger.Type;
			Owner = logger.Owner;
		}

		/// <summary>
		/// 画像URI
		/// </summary>
		public static string ImageUri
		{
			// Static component resource path of the small icon.
			get { return @"/WebStudio.Studio;component/Images/ControlPanel/Logger/Logger_small.png"; }
		}
		
		public string Name
		{
			get { return name; }
			set
			{
				name = value;
				NotifyPropertyChanged("Name");
			}
		}

		public LoggerType Type
		{
			get { return type; }
			set
			{
				type = value;
				NotifyPropertyChanged("Type");
			}
		}

		public string Owner
		{
			get { return owner; }
			set
			{
				owner = value;
				NotifyPropertyChanged("Owner");
			}
		}

		public Models.Properties.Property[] Properties
		{
			get { return logger.Properties; }
		}

		public bool IsEditable
		{
			get
			{
				// Evaluated on each read against the current login user. Root may edit any logger;
				// other users may edit only loggers whose Owner matches them.
				DSUser user = Studio.StudioContext.LoginUser;
				return user.IsRoot || user.IsSameUser(Owner);
			}
		}

		private void NotifyPropertyChanged (string propertyName)
		{
			PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
