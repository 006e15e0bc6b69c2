using System.Collections.Generic;

using Sollador.DataSpider.Framework.Util;

namespace Sollador.DataSpider.WebStudio.Models.DBCommon
{
	/// <summary>
	/// 데이터가 문자열로 담긴 SQL 실행 결과 객체. 상태는 NotExecuted로 시작하고, 에러 문자열은 null이 아닌 빈 값으로 시작한다.
	/// </summary>
	public class QueryResultSetInfo
	{
		#region Members

		/// <summary>
		/// Sql 질의문을 실행한 결과에 대한 컬럼명
		/// </summary>
		private List<string> columnNames;

		/// <summary>
		/// Sql 질의문을 실행한 결과의 데이터 셋
		/// </summary>
		private List<string[]> data;

		/// <summary>
		/// Sql 질의문 실행
		/// </summary>
		private ExecReturnCode sqlReturnCode;

		/// <summary>
		/// 갱신된 레코드 건수 메시지
		/// </summary>
		private string updatedMessage = "";

		/// <summary>
		/// 에러 타입
		/// </summary>
		private string errorType = "";

		/// <summary>
		/// 에러 메시지
		/// </summary>
		private string errorMessage = "";

		/// <summary>
		/// 에러 스택 추적
		/// </summary>
		private string errorStackTrace = "";

		#endregion Members

		#region Constructor

		public QueryResultSetInfo()
		{
			this.columnNames = new List<string>();
			this.data = new List<string[]>();
			this.sqlReturnCode = ExecReturnCode.NotExecuted;
		}

		#endregion Constructor

		#region Properties

		/// <summary>
		/// 컬럼 목록
		/// </summary>
		public string[] ColumnNames
		{
			// Returns a copy, so changes to the array do not affect the stored list.
			get
			{
				return this.columnNames.ToArray();
			}
		}

		/// <summary>
		/// 이차원 배열
		/// </summary>
		public string[][] DataArray
		{
			get
			{
				// The outer array is a copy, but each row is the same array that was passed to
				// AddRow.
				return this.data.ToArray();
			}
		}

		/// <summary>
		/// 갱신된 레코드 건수 메시지
		/// </summary>
		public string UpdatedMessage
		{
			get
			{
				return this.updatedMessage;
			}
			set
			{
				this.updatedMessage = value;
			}
		}

		/// <summary>
		/// Sql 실행 종료 코드
		/// </summary>
		public ExecReturnCode SQLReturnCode
		{
			get
			{
				return this.sqlReturnCode;
			}
			set
			{
				this.sqlReturnCode = value;
			}
		}

		/// <summary>
		/// 에러 타입
		/// </summary>
		public string ErrorType
		{
			get
			{
				return this.errorType;
			}
			set
			{
				this.errorType = value;
			}
		}

		/// <summary>
		/// 에러 스택 추적
		/// </summary>
		public string ErrorStackTrace
		{
			get
			{
				return this.errorStackTrace;
			}
			set
			{
				this.errorStackTrace = value;
			}
		}

		/// <summary>
		/// 에러 메시지
		/// </summary>
		public string ErrorMessage
		{
			get
			{
				return this.errorMessage;
			}
			set
			{
				this.errorMessage = value;
			}
		}


		#endregion Properties

		#region Method
		/// <summary>
		/// 컬럼명을 추가한다.
		/// </summary>
		/// <param name="columnName">columnName</param>
		public void AddColumnName(string columnName)
		{
			this.columnNames.Add(columnName);
		}

		/// <summary>
		/// 행을 추가한다.
		/// </summary>
		/// <param name="row">row</param>
		public void AddRow(string[] row)
		{
			// Rows are stored without checking their length against the column count.
			this.data.Add(row);
		}

		/// <summary>
		/// 데이터의 유무
		/// </summary>
		/// <returns>true : 데이터 유, false : 데이터 무</returns>
		public bool HasData()
		{
			return this.data.Count > 0;
		}

		public enum ExecReturnCode
		{
			NotExecuted = 0,   // 실행되지 않았음
			Completed = 1,     // 실행이 완료됨
			Failed = -1        // 실행이 실패함
		}

		#endregion Method

		#region DataTable

		/// <summary>
		/// 현재 데이터를 이용하여 DataTable을 생성한다.
		/// </summary>
		/// <returns>데이터 소스</returns>
		public System.Collections.IEnumerable CreateDataTable()
		{
			// Keys are named by position ("Column0", "Column1", ...) and do not come from
			// ColumnNames. Rows of different lengths give rows with different keys.
			List<System.Collections.IDictionary> result = new List<System.Collections.IDictionary>();
			Dictionary<string, string> row;

			foreach( string[] values in this.DataArray )
			{
				row = new Dictionary<string, string>();
				for( int i = 0, max = values.Length; i < max; i++ )
				{
					row.Add("Column" + i, values[i]);
				}
				result.Add( row );
			}

			return DataSourceCreator.ToDataSource( result );
		}

		#endregion DataTable
	}
}
