/*
 * Backs a dialog that creates or edits one periodic holiday. Form values live in a
 * PeriodicHolidayModel, while the monthly and yearly pattern details live in their own view
 * models, which receive the date-based flag through the IsDateBaseChanged handler. Initialize
 * fills the form from the holiday being edited or from defaults and sets the edit and completion
 * flags from the login user's root status. Results from the name, count and monthly-pattern
 * validation services recompute CanComplete, and CreatePeriodicHoliday turns the current form into
 * a new PeriodicHoliday.
 */
using System;
using System.ComponentModel;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.Calendar;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.Calendar;
using Sollador.DataSpider.WebStudio.Views.Util;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Calendar
{
	public class HolidayPatternConfigViewModel : INotifyPropertyChanged
	{
		#region Fields

		/// <summary>
		/// Null when a new holiday is being created; Initialize branches on this.
		/// </summary>
		readonly PeriodicHoliday holidayToEdit;

		readonly MonthlyPatternViewModel monthlyPatternViewModel;
		readonly YearlyPatternViewModel yearlyPatternViewModel;


		readonly PeriodicHolidayModel periodicHoliday;
		readonly ValidationService nameValidationServlce;
		readonly ValidationService countValidationService;

		Boolean canEdit;
		Boolean canComplete;

		#endregion

		#region Event

		public event PropertyChangedEventHandler PropertyChanged = delegate { }; 

		#endregion

		#region Constructor

		public HolidayPatternConfigViewModel(PeriodicHoliday holidayToEdit, String[] names)
		{
			this.holidayToEdit = holidayToEdit;

			this.monthlyPatternViewModel = new MonthlyPatternViewModel();
			this.yearlyPatternViewModel = new YearlyPatternViewModel();

			this.periodicHoliday = new PeriodicHolidayModel();
			// A generated default name is set even in edit mode; Initialize then overwrites it
			// with the edited holiday's name.
			this.periodicHoliday.Name = new NamingManager( names ).NewName( CalendarStrings.NewHoliday );
			// Subscribed before Initialize, so an IsDateBaseChanged raised while Initialize sets
			// IsDateBase reaches both pattern view models.
			this.periodicHoliday.IsDateBaseChanged += new System.EventHandler<ValueChangedEventArgs<bool>>( this.OnPeriodicHolidayIsDateBaseChanged );

			this.nameValidationServlce = new ValidationService();
			this.countValidationService = new ValidationService();

			// The name, count and monthly-pattern services share one handler, so a result from any
			// of them recomputes CanComplete from all three.
			this.nameValidationServlce.ValidationExecuted += OnValidationExecuted;
			this.countValidationService.ValidationExecuted += OnValidationExecuted;
			this.monthlyPatternViewModel.ValidationService.ValidationExecuted += this.OnValidationExecuted;
		}


		#endregion

		#region Public Properties

		public MonthlyPatternViewModel MonthlyPatternViewModel
		{
			get
			{
				return this.monthlyPatternViewModel;
			}
		}

		public YearlyPatternViewModel YearlyPatternViewModel
		{
			get
			{
				return this.yearlyPatternViewModel;
			}
		}

		public PeriodicHoliday EditingHoliday
		{
			get
			{
				return this.holidayToEdit;
			}
		}

		public PeriodicHolidayModel PeriodicHoliday
		{
			get
			{
				return this.periodicHoliday;
			}
		}

		public ValidationService NameValidationService
		{
			get
			{
				return this.nameValidationServlce;
			}
		}

		public ValidationService CountValidationService
		{
			get
			{
				return this.countValidationService;
			}
		}

		public Boolean CanEdit
		{
			get
			{
				return this.canEdit;
			}
			set
			{
				this.canEdit = value;
				this.NotifyPropertyChanged( "CanEdit" );
			}
		}

		public Boolean CanComplete
		{
			get
			{
				return this.canComplete;
			}
			set
			{
				this.canComplete = value;
				this.NotifyPropertyChanged( "CanComplete" );
			}
		}

		#endregion

		#region Public Methods

		public void Initialize()
		{
			if ( this.holidayToEdit == null )
			{
				// New holidays start as monthly, date-based and repeating.
				this.periodicHoliday.IsMonthly = true;
				this.periodicHoliday.IsDateBase = true;
				this.periodicHoliday.IsRepetition = true;
			}
			else
			{
				this.periodicHoliday.Name = this.holidayToEdit.Name;
				this.periodicHoliday.IsMonthly = this.holidayToEdit.Pattern.IsMonthly;
				this.periodicHoliday.IsDateBase = this.holidayToEdit.Pattern.IsDateBase;

				if ( this.holidayToEdit.Pattern.IsMonthly )
				{
					this.monthlyPatternViewModel.Initialize( this.holidayToEdit.Pattern.Definition );
				}
				else
				{
                    this.yearlyPatternViewModel.Initialize(this.holidayToEdit.Pattern.Definition);
				}

				this.periodicHoliday.StartDate = this.holidayToEdit.Span.StartDate;
				this.periodicHoliday.IsRepetition = this.holidayToEdit.Span.IsRepetition;

				if ( this.holidayToEdit.Span.IsRepetition )
				{
					// The end condition is cast according to IsRepetition: a Repetition gives the
					// count, otherwise an EndDate gives the end date; a condition of the other
					// type throws InvalidCastException.
					this.periodicHoliday.Count = ( ( HolidaySpan.Repetition ) this.holidayToEdit.Span.EndCondition ).Count;
				}
				else
				{
					this.periodicHoliday.EndDate = ( ( HolidaySpan.EndDate ) this.holidayToEdit.Span.EndCondition ).Date;
				}
			}

			// Both flags follow root status in edit and add mode alike; OnValidationExecuted later
			// keeps CanComplete false for non-root users.
			this.CanEdit = Studio.StudioContext.LoginUser.IsRoot;
			this.CanComplete = Studio.StudioContext.LoginUser.IsRoot;
		}

		/// <summary>
		/// Runs the name, count and monthly-pattern services in that order; the handler subscribed
		/// in the constructor recomputes CanComplete when they report.
		/// </summary>
		public void Validate()
		{
			this.nameValidationServlce.Validate();
			this.countValidationService.Validate();
			this.monthlyPatternViewModel.ValidationService.Validate();
		}

		public PeriodicHoliday CreatePeriodicHoliday()
		{
			HolidayPattern pattern = new HolidayPattern()
			{
				IsMonthly = this.periodicHoliday.IsMonthly,
                IsDateBase = this.periodicHoliday.IsDateBase,
                Definition = this.periodicHoliday.IsMonthly ? this.monthlyPatternViewModel.CreateDefinition() : this.yearlyPatternViewModel.CreateDefinition()
			};

			HolidaySpan span = new HolidaySpan()
			{
				StartDate = this.periodicHoliday.StartDate,
				IsRepetition = this.periodicHoliday.IsRepetition,
				EndCondition = this.periodicHoliday.IsRepetition ? 
                    HolidaySpan.CreateEndCondition( this.periodicHoliday.Count ) : HolidaySpan.CreateEndCondition( this.periodicHoliday.EndDate )
			};

			// Builds a new object; holidayToEdit is left unchanged.
			return new PeriodicHoliday()
			{
				Name = this.periodicHoliday.Name,
				Pattern = pattern,
				Span = span
			};
		}

		#endregion

		#region Event Handlers

		void NotifyPropertyChanged(String propertyName)
		{
			this.PropertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
		}

		void OnPeriodicHolidayIsDateBaseChanged( object sender, ValueChangedEventArgs<bool> e )
		{
			// Keeps both pattern view models in step, so either one builds the matching kind of
			// definition when the user switches between monthly and yearly.
			this.monthlyPatternViewModel.IsDateBase = e.NewValue;
			this.yearlyPatternViewModel.IsDateBase = e.NewValue;
		}

		void OnValidationExecuted( object sender, System.EventArgs e )
		{
			if ( Studio.StudioContext.LoginUser.IsRoot )
			{
				// Example: a root user with a valid name, no monthly-pattern errors, IsRepetition
				// false and an invalid count still gets true, because hasCountErrors ignores the
				// count when the span ends by date.
				this.CanComplete = !( this.nameValidationServlce.HasErrors || this.hasCountErrors || this.hasMonthlyPatternErrors );
			}
			else
			{
				// Non-root users can never complete, whatever the validation results.
				this.CanComplete = false;
			}
		}

		#endregion

		#region Private Methods

		Boolean hasCountErrors
		{
			get
			{
				if ( this.PeriodicHoliday.IsRepetition == false )
				{
					return false;
				}

				return this.countValidationService.HasErrors;
			}
		}

		Boolean hasMonthlyPatternErrors
		{
			get
			{
				if ( this.PeriodicHoliday.IsMonthly == false )
				{
					return false;
				}

				return this.monthlyPatternViewModel.HasErrors;
			}
		}

		#endregion

	}

}
