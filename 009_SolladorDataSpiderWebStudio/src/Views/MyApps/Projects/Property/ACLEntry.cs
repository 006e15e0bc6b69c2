/*
 * Presents one access-control entry as three bindable flags and writes them back to the entry's
 * Mode bit field. The constructor decodes Mode into the flags. Each setter re-encodes all three
 * flags and then raises PropertyChanged, so after any change Mode matches the flags.
 */
#region Imports
using System.ComponentModel;
using Sollador.DataSpider.WebStudio.Models.Project;
#endregion

namespace Sollador.DataSpider.WebStudio.Views.MyApps.Projects.Property
{
	public class ACLEntry : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged = delegate { };

		readonly ProjectACLModel.Entry entry;
		bool isReadable;
		bool isWritable;
		bool isDeployable;

		public ACLEntry(ProjectACLModel.Entry entry)
		{
			this.entry = entry;
			// Bits 1, 2 and 4 mean read, write and deploy. Example: Mode 5 gives readable and
			// deployable but not writable.
			isReadable   = ((entry.Mode & 1) != 0);
			isWritable   = ((entry.Mode & 2) != 0);
			isDeployable = ((entry.Mode & 4) != 0);
		}

		#region public members
		public string Id
		{
			get
			{
				return entry.Id;
			}
		}

		public string ImageUri
		{
			get
			{
				return entry.IsUser
					? "/WebStudio.Studio;component/Images/ControlPanel/UserAccount/User_small.png"
					: "/WebStudio.Studio;component/Images/ControlPanel/UserAccount/Group_small.png"
					;
			}
		}

		public bool IsReadable
		{
			get
			{
				return isReadable;
			}
			set
			{
				isReadable = value;
				UpdateMode();
				NotifyPropertyChanged("IsReadable");
			}
		}

		public bool IsWritable
		{
			get
			{
				return isWritable;
			}
			set
			{
				isWritable = value;
				UpdateMode();
				NotifyPropertyChanged("IsWritable");
			}
		}

		public bool IsDeployable
		{
			get
			{
				return isDeployable;
			}
			set
			{
				isDeployable = value;
				UpdateMode();
				NotifyPropertyChanged("IsDeployable");
			}
		}

		public bool IsUser
		{
			get
			{
				return entry.IsUser;
			}
		}
		#endregion

		#region private members
		void UpdateMode()
		{
			// Mode is rebuilt from zero, so any bits other than 1, 2 and 4 in the original value
			// are dropped on the first change. Example: readable plus writable gives 3.
			int mode = 0;
			if (IsReadable)
			{
				mode += 1;
			}
			if (IsWritable)
			{
				mode += 2;
			}
			if (IsDeployable)
			{
				mode += 4;
			}
			entry.Mode = mode;
		}

		void NotifyPropertyChanged(string propertyName)
		{
			PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
		#endregion

	}
}
