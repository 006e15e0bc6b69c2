using System;
using System.Collections.Generic;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Services;

namespace Sollador.DataSpider.WebStudio.Models.Database {
	/// <summary>
	/// 데이터베이스 관련 서비스를 제공합니다.
	/// </summary>
	public class DatabaseService : BaseService, IDatabaseService {
		public DatabaseService(StudioContext context)
			: base(context) {
		}

		/// <summary>
		/// DataSpider Studio 서버에서 구성 보관용 데이터베이스에 연결할 수 있는지 여부를 <code>callback</code> 으로 전달되는 
		/// 함수의 인수를 통해 알려줍니다.
		/// </summary>
		/// <param name="callback">구성 보관용 데이터베이스에 연결할 수 있는지 여부에 대한 정보를 처리할 함수</param>
		public void CheckRepositoryAvailability(Action<bool> callback) {
			Request request = Request.CreateCommand("isRepositoryAvailable").Request;

			// Unlike the other calls, this one posts through CommandUtil rather than
			// StudioContext. The flag is parsed only when a callback is given, so a missing or
			// non-boolean "isAvailable" throws only in that case.
			CommandUtil.PostCommandAsync("databaseManager", request, response => {
				if (callback != null) {
					var result = response.Results[0];
					bool isAvailable = bool.Parse(result.GetParam("isAvailable").Text);
					callback(isAvailable);
				}
			});
		}

		/// <summary>
		/// 사용 가능한 데이터베이스 유형들을 <code>callback</code> 으로 전달되는 
		/// 함수의 인수를 통해 알려줍니다.
		/// </summary>
		/// <param name="callback">사용 가능한 데이터베이스 유형들에 대한 정보를 처리할 함수</param>
		public void GetAvailableTypes(Action<DbmsType[]> callback) {
			Request request = Request.CreateCommand("getAvailableTypes").Request;

			StudioContext.PostCommandAsync("databaseManager", request, response => {
				List<DbmsType> list = new List<DbmsType>();
				// Each "type" param becomes one entry, in server order. If there are no params,
				// the callback receives an empty array, not null.
				foreach (Param param in response.Results[0].GetParams("type")) {
					list.Add(new DbmsType(param["name"], param["displayString"]));
				}
				if (callback != null) {
					callback(list.ToArray());
				}
			});
		}

		/// <summary>
		/// 현재 사용 중인 데이터베이스 연결 구성 정보를 서버로부터 가져오고 
		/// 이에 대한 정보를 <code>callback</code> 이 전달하는 함수 인수를 통해 알려줍니다.
		/// </summary>
		/// <param name="callback">
		/// 현재 사용 중인 데이터베이스 연결 구성 정보를 처리하는 함수
		/// </param>
		public void GetConnectionConfig(Action<ConnectionConfig> callback) {
			Request request = Request.CreateCommand("getConnectionConfig").Request;

			// The reply is parsed before the null check on the callback, so a malformed reply
			// throws even when no callback was passed.
			StudioContext.PostCommandAsync("databaseManager", request, response => {
				Param configParam = response.Results[0].GetParam("config");
				ConnectionConfig config = FromConfigParam(configParam);

				if (callback != null) {
					callback(config);
				}
			});
		}

		/// <summary>
		/// 구성 정보를 서버에 전송하여 현재 사용 중인 데이터베이스 연결 구성 정보를 변경합니다.
		/// </summary>
		/// <param name="config">변경할 데이터베이스 연결 구성 정보</param>
		/// <param name="callback">커맨드 처리 완료 후 호출할 함수</param>
		public void UpdateConnectionConfig(ConnectionConfig config, Action callback) {
			Command command = new Command("updateConnectionConfig").Param(ToConfigParam(config));
			Request request = new Request().Command(command);

			StudioContext.PostCommandAsync("databaseManager", request, response => {
				if (callback != null) {
					callback();
				}
			});
		}

		/// <summary>
		/// 구성 정보를 서버에 전송하여 새로운 데이터베이스 연결을 구성합니다.
		/// </summary>
		/// <param name="configurator">설정 창의 속성 설정자</param>
		/// <param name="callback">구성 결과를 받을 대리자</param>
		public void CreateConnectionConfig(ConnectionPropertyConfigurator configurator, Action<ConnectionConfig> callback) {
			Command command = new Command("createConnectionConfig");
			// Every field of every property is sent as its own "property" param, keyed by the
			// field name. Field names repeated across properties are sent as duplicates.
			foreach (var property in configurator.GetProperties()) {
				foreach (var field in property.GetFields()) {
					command.AddParam(new Param("property", field.TypedValue).Attr("key", field.Name));
				}
			}

			Request request = new Request().Command(command);

			StudioContext.PostCommandAsync("databaseManager", request, response => {
				Param configParam = response.Results[0].GetParam("config");
				ConnectionConfig config = FromConfigParam(configParam);

				if (callback != null) {
					callback(config);
				}
			});
		}

		/// <summary>
		/// 해당 데이터베이스 연결 정보로 테스트 연결을 수행하고 그 결과를 서버로부터 받습니다.
		/// </summary>
		/// <param name="config">테스트 연결을 시도할 데이터베이스 연결 정보</param>
		/// <param name="callback">테스트 연결 결과를 처리할 콜백 함수</param>
		public void TestConnect(ConnectionConfig config, Action<TestConnectResult> callback) {
			Command command = new Command("testConnect").Param(ToConfigParam(config));
			Request request = new Request().Command(command);

			StudioContext.PostCommandAsync("databaseManager", request, response => {
				// The two trailing flags change how this post treats errors. A server error
				// reaches the callback as a result carrying the "stackTrace" text instead of being
				// reported elsewhere, and any other response counts as success.
				TestConnectResult result = CommandUtil.HasServerError(response) ? TestConnectResult.CreateError(response.Results[0].GetParam("stackTrace").Text) : TestConnectResult.Success;
				if(callback != null) {
					callback(result);
				}
			}, true, false);
		}

		/// <summary>
		/// 만료된 연결들을 서버의 커넥션 풀(pool)로부터 제거하고 제거된 개체 수를 반환합니다.
		/// </summary>
		/// <param name="callback">서버의 커넥션 풀에서 제거된 개체 수를 처리하는 콜백 함수</param>
		public void CleanupRepository(Action<int> callback) {
			Request request = Request.CreateCommand("cleanupRepository").Request;

			StudioContext.PostCommandAsync("databaseManager", request, response => {
				// Parsing throws if "deleted" is missing or not an int, and this happens even when
				// no callback is given.
				int deleted = int.Parse(response.Results[0].GetParam("deleted").Text);
				if(callback != null) {
					callback(deleted);
				}
			});
		}

		/// <summary>
		/// 현재 커넥션 풀 내에 있는 연결의 수를 반환합니다.
		/// </summary>
		/// <param name="callback">현재 커넥션 풀 내에 있는 연결의 수를 처리하는 콜백</param>
		public void GetCurrentConnectionSize(Action<int> callback) {
			Request request = Request.CreateCommand("getCurrentConnectionSize").Request;

			StudioContext.PostCommandAsync("databaseManager", request, response => {
				int size = int.Parse(response.Results[0].GetParam("size").Text);
				if (callback != null) {
					callback(size);
				}
			});
		}

		/// <summary>
		/// 커넥션 풀 내의 모든 활성 상태의 연결을 중지한 뒤, 활성 상태의 연결이 없는 경우 커넥션 풀을 해제(release)합니다.
		/// </summary>
		/// <param name="callback">커맨드 처리 완료 후 호출할 함수</param>
		public void Release(Action callback) {
			Request request = Request.CreateCommand("release").Request;

			StudioContext.PostCommandAsync("databaseManager", request, response => {
				if(callback != null) {
					callback();
				}
			});
		}

		/// <summary>
		/// 서버의 커넥션 풀 제한 용량을 반환합니다.
		/// </summary>
		/// <param name="callback">초기 용량 및 최대 용량을 처리하는 콜백 함수</param>
		public void GetPoolCapacity(Action<int, int> callback) {
			Request request = Request.CreateCommand("getPoolCapacity").Request;

			StudioContext.PostCommandAsync("databaseManager", request, response => {
				Param capacityParam = response.Results[0].GetParam("capacity");
				if (callback != null) {
					// Both attributes are parsed with int.Parse, so a missing attribute or a value
					// outside the int range throws before the callback runs.
					callback(int.Parse(capacityParam["initial"]), int.Parse(capacityParam["max"]));
				}
			});
		}

		/// <summary>
		/// 서버의 커넥션 풀 제한 용량을 변경합니다.
		/// </summary>
		/// <param name="initial">초기 용량입니다. 1이상의 값을 넣어주십시오.</param>
		/// <param name="max">최대 용량입니다. 0 이상의 값을 넣어주십시오. 0은 무제한을 의미합니다.</param>
		/// <param name="callback">커맨드 처리 완료 후 호출할 함수</param>
		public void UpdatePoolCapacity(int initial, int max, Action callback) {
			// The values are sent as invariant-looking decimal strings from ToString and are not
			// range-checked here. The limits stated in the remarks above are enforced, if at all,
			// on the server.
			Request request = Request.CreateCommand("updatePoolCapacity")
				.Param("capacity").Attr("initial", initial.ToString()).Attr("max", max.ToString())
				.Request;
			
			StudioContext.PostCommandAsync("databaseManager", request, response => {
				if(callback != null) {
					callback();
				}
			});
		}

		/// <summary>
		/// 서버가 커넥션 풀의 수명관리를 수행하기 위해 사용하는 두 정수를 반환합니다.
		/// </summary>
		/// <param name="callback">objectLifetime 및 gcInterval 속성값을 처리하는 콜백 함수</param>
		public void GetPoolLifetime(Action<long, long> callback) {
			Request request = Request.CreateCommand("getPoolLifetime").Request;

			StudioContext.PostCommandAsync("databaseManager", request, response => {
				Param lifetimeParam = response.Results[0].GetParam("lifetime");
				if (callback != null) {
					// These are parsed as long to match the parameter types of UpdatePoolLifetime,
					// so values above the int range survive the round trip.
					callback(long.Parse(lifetimeParam["objectLifetime"]), long.Parse(lifetimeParam["gcInterval"]));
				}
			});
		}

		/// <summary>
		/// 서버가 커넥션 풀의 수명관리를 수행하기 위해 사용하는 두 정수를 변경합니다.
		/// </summary>
		/// <param name="objectLifetime">ms단위의 객체 수명시간 값으로, 0이상 <see cref="long.MaxValue"/>이하의 수를 지정해주십시오</param>
		/// <param name="gcInterval">ms단위의 수명관리 간격값으로, 0이상 <see cref="long.MaxValue"/>이하의 수를 지정해주십시오</param>
		/// <param name="callback">커맨드 처리 완료 후 호출할 함수를 지정해주십시오</param>
		public void UpdatePoolLifetime(long objectLifetime, long gcInterval, Action callback) {
			Request request = Request.CreateCommand("updatePoolLifetime")
				.Param("lifetime").Attr("objectLifetime", objectLifetime.ToString()).Attr("gcInterval", gcInterval.ToString())
				.Request;

			StudioContext.PostCommandAsync("databaseManager", request, response => {
				if(callback != null) {
					callback();
				}
			});
		}

		/// <summary>
		/// 커넥션 풀의 테스트 연결 시 시도 횟수 및 각 시도 간의 지연시간을 반환합니다.
		/// </summary>
		/// <param name="callback">시도 횟수 및 시도 간의 지연시간에 대한 값을 처리하는 콜백 함수</param>
		public void GetTestConnectConfig(Action<int, long> callback) {
			Request request = Request.CreateCommand("getTestConnectConfig").Request;

			StudioContext.PostCommandAsync("databaseManager", request, response => {
				Param testConnectConfigParam = response.Results[0].GetParam("testConnectConfig");
				if (callback != null) {
					// Count is parsed as int and interval as long, mirroring the parameter types
					// of UpdateTestConnectConfig.
					callback(int.Parse(testConnectConfigParam["count"]), long.Parse(testConnectConfigParam["interval"]));
				}
			});
		}

		/// <summary>
		/// 서버 커넥션 풀의 테스트 연결 시 시도 횟수 및 각 시도 간의 지연시간을 변경합니다.
		/// </summary>
		/// <param name="count">시도 횟수로, 0이상의 값을 지정해주십시오</param>
		/// <param name="interval">지연시간으로, ms단위이며 0이상의 값을 지정해주십시오</param>
		/// <param name="callback">커맨드 처리 완료 후 호출할 함수</param>
		public void UpdateTestConnectConfig(int count, long interval, Action callback) {
			Request request = Request.CreateCommand("updateTestConnectConfig")
				.Param("testConnectConfig").Attr("count", count.ToString()).Attr("interval", interval.ToString())
				.Request;

			StudioContext.PostCommandAsync("databaseManager", request, response => {
				if(callback != null) {
					callback();
				}
			});
		}

		/// <summary>
		/// 서버 커넥션 풀의 재연결 시도 횟수 및 각 시도 간의 지연시간을 반환합니다.
		/// </summary>
		/// <param name="callback">시도 횟수 및 시도 간의 지연시간에 대한 값을 처리하는 콜백 함수</param>
		public void GetReconnectConfig(Action<int, long> callback) {
			Request request = Request.CreateCommand("getReconnectConfig").Request;

			StudioContext.PostCommandAsync("databaseManager", request, response => {
				Param reconnectConfigParam = response.Results[0].GetParam("reconnectConfig");
				if (callback != null) {
					callback(int.Parse(reconnectConfigParam["count"]), long.Parse(reconnectConfigParam["interval"]));
				}
			});
		}

		/// <summary>
		/// 서버 커넥션 풀의 재연결 시도 횟수 및 각 시도 간의 지연시간을 변경합니다.
		/// </summary>
		/// <param name="count">시도 횟수입니다. 0이상의 값을 넣어주십시오.</param>
		/// <param name="interval">
		/// 지연시간입니다. ms단위이며 0이상의 값을 넣어주십시오.
		/// </param>
		/// <param name="callback">커맨드 처리 완료 후 호출할 함수</param>
		public void UpdateReconnectConfig(int count, long interval, Action callback) {
			Request request = Request.CreateCommand("updateReconnectConfig")
				.Param("reconnectConfig").Attr("count", count.ToString()).Attr("interval", interval.ToString())
				.Request;

			StudioContext.PostCommandAsync("databaseManager", request, response => {
				if (callback != null) {
					callback();
				}
			});
		}

		/// <summary>
		/// 데이터베이스 연결 속성 설정자를 생성하여 반환합니다.
		/// </summary>
		/// <returns>데이터베이스 연결 속성 설정자</returns>
		public ConnectionPropertyConfigurator GetPropertyConfigurator() {
			// The configurator starts with no properties. Its constraints are loaded
			// asynchronously with no callback, so the returned object may still be filling in when
			// the caller first uses it.
			ConnectionPropertyConfigurator configurator = new ConnectionPropertyConfigurator(this.StudioContext, new Property[0]);
			configurator.CreateConstraintsAsync(null);

			return configurator;
		}

		private static Param ToConfigParam(ConnectionConfig config) {
			// The password is sent in the config param just like the other attributes.
			// FromConfigParam reads back these same five keys.
			return new Param("config").Attr("type", config.Type)
				.Attr("jarClassPath", config.JarClassPath)
				.Attr("url", config.Url)
				.Attr("user", config.User)
				.Attr("password", config.Password);
		}

		private static ConnectionConfig FromConfigParam(Param configParam) {
			// Each attribute is read with the Param indexer, so what a missing key yields depends
			// on that indexer.
			ConnectionConfig config = new ConnectionConfig {
				Type = configParam["type"],
				JarClassPath = configParam["jarClassPath"],
				Url = configParam["url"],
				User = configParam["user"],
				Password = configParam["password"]
			};
			
			return config;
		}		
	}
}
