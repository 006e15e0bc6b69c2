using Sollador.DataSpider.WebStudio.Models.Communication;
using System;
using System.Collections.Generic;

namespace Sollador.DataSpider.WebStudio.Models.Environment {
	/// <summary>
	/// 환경 변수를 관리하는 환경 관리자 클래스입니다.
	/// </summary>
	public class EnvironmentManager {

		/// <summary>
		/// This is the single instance, created eagerly. The constructor is private, so all callers
		/// share it through Instance.
		/// </summary>
		private static readonly EnvironmentManager instance = new EnvironmentManager();

		private EnvironmentManager() {
		}

		/// <summary>
		/// EnvironmentManager의 인스턴스를 반환합니다.
		/// </summary>
		public static EnvironmentManager Instance {
			get {
				return instance;
			}
		}

		/// <summary>
		/// 현재 서버에 등록된 환경 변수 목록을 받습니다.
		/// </summary>
		/// <param name="callback">환경 변수 목록을 처리하는 콜백 함수</param>
		public void GetVariables(Action<EnvironmentVariable[]> callback) {
			Request request = Request.CreateCommand("getVariables").Request;

			// Each "variable" param becomes one entry, in server order. If there are none, the
			// callback receives an empty array.
			StudioContext.PostCommandAsync("environmentManager", request, response => {
				Result result = response.Results[0];
				List<EnvironmentVariable> list = new List<EnvironmentVariable>();
				foreach (Param param in result.GetParams("variable")) {
					list.Add(new EnvironmentVariable(param["name"], param["value"]));
				}
				if (callback != null) {
					callback(list.ToArray());
				}
			});
		}

		/// <summary>
		/// 서버에 새로운 환경 변수를 등록합니다.
		/// </summary>
		/// <param name="name">등록할 환경 변수의 이름</param>
		/// <param name="value">환경 변수의 값</param>
		/// <param name="callback">등록된 환경 변수를 처리하는 콜백 함수</param>
		public void AddVariable(string name, string value, Action<EnvironmentVariable> callback) {
			Request request = Request.CreateCommand("addVariable")
				.Param("variable").Attr("name", name).Attr("value", value)
				.Request;

			StudioContext.PostCommandAsync("environmentManager", request, response => {
				// The callback receives the variable as the server echoes it back, not the name
				// and value that were passed in.
				Param param = response.Results[0].GetParam("variable");
				if(callback != null) {
					callback(new EnvironmentVariable(param["name"], param["value"]));
				}
			});
		}
		
		/// <summary>
		/// 서버에 등록된 특정 이름의 환경 변수를 삭제하고 삭제된 환경 변수를 반환합니다
		/// </summary>
		/// <param name="name">등록된 환경 변수의 이름</param>
		/// <param name="callback">삭제된 환경 변수를 처리하는 콜백 함수</param>
		public void RemoveVariable(string name, Action<string> callback) {
			Request request = Request.CreateCommand("removeVariable")
				.Param("variable").Attr("name", name)
				.Request;

			StudioContext.PostCommandAsync("environmentManager", request, response => {
				// The server answers under "removed", not "variable", and only its name is passed
				// to the callback.
				Param param = response.Results[0].GetParam("removed");
				if(callback != null) {
					callback(param["name"]);
				}
			});
		}

		/// <summary>
		/// 서버에 등록된 환경 변수를 수정합니다.
		/// </summary>
		/// <param name="name">수정할 환경 변수의 이름</param>
		/// <param name="value">수정할 환경 변수의 값</param>
		/// <param name="callback">변경된 환경 변수를 처리하는 콜백 함수</param>
		public void UpdateVariable(string name, string value, Action<EnvironmentVariable> callback) {
			Request request = Request.CreateCommand("updateVariable")
				.Param("variable").Attr("name", name).Attr("value", value)
				.Request;

			StudioContext.PostCommandAsync("environmentManager", request, response => {
				Param param = response.Results[0].GetParam("variable");
				if(callback != null) {
					callback(new EnvironmentVariable(param["name"], param["value"]));
				}
			});
		}

		/// <summary>
		/// 서버에 등록된 환경 변수 목록을 재 적재한 후 옵션 파일에 변경된 환경 변수 목록을 저장합니다.
		/// </summary>
		/// <param name="callback">환경 변수 목록 재적재 성공시 호출될 콜백 함수</param>
		public void ReloadVariables(Action callback) {
			Request request = Request.CreateCommand("reloadVariables").Request;

			StudioContext.PostCommandAsync("environmentManager", request, response => {
				// The looked-up param is never used. Only reaching the callback signals success.
				Param param = response.Results[0].GetParam("variable");
				if(callback != null && callback != null) {
					callback();
				}
			});
		}
	}
}
