/*
 * Hands out ObjectContextManager instances for two manager types and keeps one shared instance of
 * each in static fields. RequestContext creates the shared instance on first use, and
 * RequestNewContext builds an unshared one on every call. SetContext replaces the shared instance
 * and sets the lock flag on RepositoryBase, and Dispose closes the shared connection. Any other
 * type makes these methods throw InvalidOperationException, although Dispose may return early
 * before reaching the throw.
 */
namespace ValvaRo.Repository
{
	using System;
	using System.Data;

	public static class ObjectContextProvider
	{
		private static MaestroObjectContextManager _maestroManager;
		private static PrismObjectContextManager _prismManager;

		public static ObjectContextManager<PrismEntities> RequestContext(Type managerType)
		{
			if (managerType == typeof(PrismObjectContextManager))
			{
				// Created lazily, so every later call returns this same instance until SetContext
				// replaces it.
				if (_prismManager == null)
				{
					_prismManager = new PrismObjectContextManager();
				}
				return _prismManager;
			}

			if (managerType == typeof(MaestroObjectContextManager))
			{
				if (_maestroManager == null)
				{
					_maestroManager = new MaestroObjectContextManager();
				}
				return _maestroManager;
			}

			throw new InvalidOperationException("Failed to generate context manager.");
		}

		public static ObjectContextManager<PrismEntities> RequestNewContext(Type managerType)
		{
			if (managerType == typeof(PrismObjectContextManager))
			{
				return new PrismObjectContextManager();
			}

			if (managerType == typeof(MaestroObjectContextManager))
			{
				return new MaestroObjectContextManager();
			}

			throw new InvalidOperationException("Failed to generate context manager.");
		}

		public static void SetContext(Type managerType)
		{
			if (managerType == typeof(PrismObjectContextManager))
			{
				_prismManager = new PrismObjectContextManager();
				// The Prism path always turns the lock on.
				RepositoryBase<PrismObjectContextManager>._applyLock = true;
				return;
			}

			if (managerType == typeof(MaestroObjectContextManager))
			{
				_maestroManager = new MaestroObjectContextManager();
				// If building the entities or reading the connection string fails, the exception
				// is ignored and the flag keeps its previous value.
				try
				{
					using (PrismEntities entities = new PrismEntities(global::ValvaRo.Configuration.ConfigHelper.ConnectionString))
					{
						// The lock is on only when the connection string lacks "sql" in any letter
						// case, so a string that contains "SQL" turns it off.
						RepositoryBase<PrismObjectContextManager>._applyLock = entities.Connection.ConnectionString.IndexOf("sql", StringComparison.OrdinalIgnoreCase) == -1;
					}
				}
				catch (Exception)
				{
				}
			}
			else
			{
				throw new InvalidOperationException("Failed to generate context manager.");
			}
		}

		public static void Dispose(Type managerType)
		{
			// Returns early based on the Prism manager's connection for any type other than
			// the Maestro manager.
			if (managerType != typeof(MaestroObjectContextManager) && (_prismManager == null || _prismManager.ObjectContext == null || _prismManager.ObjectContext.Connection == null || _prismManager.ObjectContext.Connection.State == ConnectionState.Closed))
			{
				return;
			}

			if (managerType == typeof(PrismObjectContextManager))
			{
				// The early return above has already confirmed that this connection exists and is
				// not closed.
				_prismManager.ObjectContext.Connection.Close();
				return;
			}

			if (managerType == typeof(MaestroObjectContextManager))
			{
				if (_maestroManager != null && _maestroManager.ObjectContext != null && _maestroManager.ObjectContext.Connection != null && _maestroManager.ObjectContext.Connection.State != ConnectionState.Closed)
				{
					_maestroManager.ObjectContext.Connection.Close();
				}
				return;
			}

			throw new InvalidOperationException("Failed to release context manager.");
		}
	}
}
