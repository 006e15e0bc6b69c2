/*
 * Repository database settings service. It reads and updates the connection configuration, pool
 * capacity and lifetime, test-connect and reconnect settings, and cleans up or releases the
 * repository, all through callbacks. Each Get method pairs with an Update method whose parameter
 * types match its callback arguments, for example two ints for pool capacity and two longs for
 * pool lifetime. GetPropertyConfigurator is the only synchronous member.
 */
using System;

using Sollador.DataSpider.WebStudio.Models.Database;
using Sollador.DataSpider.Framework.Services;

namespace Sollador.DataSpider.WebStudio.Services
{
    public interface IDatabaseService : IService
    {
        void CheckRepositoryAvailability(Action<bool> callback);
        void GetAvailableTypes(Action<DbmsType[]> callback);
        void GetConnectionConfig(Action<ConnectionConfig> callback);
        void UpdateConnectionConfig(ConnectionConfig config, Action callback);
        /// <summary>
        /// Builds a ConnectionConfig from a configurator of the type GetPropertyConfigurator
        /// returns.
        /// </summary>
        void CreateConnectionConfig(ConnectionPropertyConfigurator configurator, Action<ConnectionConfig> callback);
        void TestConnect(ConnectionConfig config, Action<TestConnectResult> callback);
        void CleanupRepository(Action<int> callback);
        void GetCurrentConnectionSize(Action<int> callback);
        void Release(Action callback);
        void GetPoolCapacity(Action<int, int> callback);
        void UpdatePoolCapacity(int initial, int max, Action callback);
        void GetPoolLifetime(Action<long, long> callback);
        void UpdatePoolLifetime(long objectLifetime, long gcInterval, Action callback);
        void GetTestConnectConfig(Action<int, long> callback);
        void UpdateTestConnectConfig(int count, long interval, Action callback);
        void GetReconnectConfig(Action<int, long> callback);
        void UpdateReconnectConfig(int count, long interval, Action callback);
        ConnectionPropertyConfigurator GetPropertyConfigurator();
    }
}
