/*
 * Dispose calls Commit and suppresses finalization, so ending a using block, as
 * DataModelContext.Execute does, commits the transaction.
 */
using System;

namespace Sollador.DataSpider.Framework.DataObjects
{
	public class Transaction : IDisposable
	{
		public void Rollback()
		{
		}

		public void Commit()
		{
		}

		#region IDisposable メンバ

		public void Dispose()
		{
			this.Commit();
			GC.SuppressFinalize(this);
		}

		#endregion
	}
}
