/*
 * Supplies the wizard property configurator with the databaseManager endpoint and the createWizard
 * and updateWizard commands, for use in database connection setup.
 */
namespace Sollador.DataSpider.WebStudio.Models.Database {
	/// <summary>
	/// 데이터베이스 연결 설정 시 사용되는 속성 설정자(property configurator)입니다.
	/// </summary>
	public class ConnectionPropertyConfigurator : Wizard.WizardPropertyConfigurator {
		public ConnectionPropertyConfigurator(StudioContext context, Properties.Property[] properties)
			: base(context, properties) {
		}

		/// <summary>
		/// Each call builds a new Command instance.
		/// </summary>
		protected override Communication.Command NewCreateCommand() {
			return new Communication.Command("createWizard");
		}

		protected override Communication.Command NewUpdateCommand() {
			return new Communication.Command("updateWizard");
		}

		protected override string Uri {
			get { return "databaseManager"; }
		}
	}
}
