using System;

namespace Sollador.DataSpider.WebStudio.Models.Environment {
	/// <summary>
	/// 환경변수 이름, 값에 대한 정보 저장하는 클래스입니다.
	/// </summary>
	public class EnvironmentVariable : IComparable<EnvironmentVariable> {
		private readonly string name;
		/// <summary>
		/// The name is fixed at construction, but the value can be changed afterwards through the
		/// Value setter.
		/// </summary>
		private string value;

		public EnvironmentVariable(string name, string value) {
			this.name = name;
			this.value = value;
		}

		/// <summary>
		/// 환경변수 이름을 가져옵니다.
		/// </summary>
		public string Name {
			get { return name; }
		}
		/// <summary>
		/// 환경변수 값을 가져오거나 설정합니다.
		/// </summary>
		public string Value {
			get { return value; }
			set { this.value = value; }
		}

		public int CompareTo(EnvironmentVariable other) {
			// Ordering is an ordinal-or-culture comparison by name only, as string.CompareTo
			// defines it. A null name or a null other throws.
			return this.Name.CompareTo(other.Name);
		}
	}
}
