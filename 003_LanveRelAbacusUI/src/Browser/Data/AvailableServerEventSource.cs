/*
 * Keeps a server's list of clouds in step with a remote management-events connection. Connect
 * builds a client from the parent server's name and hands it to AttachModel, which unhooks and
 * disposes the old client, does a first full sync and hooks the new one; Disconnect and Dispose
 * pass null instead. Cube list and status events are marshalled to the owning thread through
 * SynchronizationContext.Send before they touch ParentViewModel.Clouds, and a lock serializes
 * those edits. Client faults set IsFaulted and are re-raised through the weakly held Faulted
 * event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using RenneTia.Shared.Types;
using RenneTia.Shared.WCF;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Dravovex.ViewModels;

namespace LanveRel.Abacus.UI.Browser.Data
{
	public class AvailableServerEventSource : ViewModelHierarchyItem<AbacusEnvironment, AvailableServer, ManagementEventsClient>, IDisposable
	{
		
		#region Member Variables

		/// <summary>
		/// Created by the event's add accessor, so it stays null until someone subscribes, and
		/// OnFaulted then raises nothing.
		/// </summary>
		private WeakEvent<GenericArgs<Exception>> _faulted;
		private bool _isFaulted;
		private ManagementEventsSubscriber _events;

		#endregion

		#region Events

		protected virtual void OnFaulted(GenericArgs<Exception> e)
		{
			if (_faulted != null)
				_faulted.Raise(this, e);
		}
		public event GenericHandler<Exception> Faulted
		{
			add { WeakEvent<GenericArgs<Exception>>.TryAdd(ref _faulted, "Faulted", value); }
			remove { WeakEvent<GenericArgs<Exception>>.TryRemove(ref _faulted, value, true); }
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Makes one AttachModel call finish its teardown and wiring before another begins.
		/// </summary>
		private object _modelChangeLock = new object();
		/// <summary>
		/// Guards edits to the parent's cloud list and to their RemoteData, made by SyncCubes and
		/// OnCubeStatusChanged.
		/// </summary>
		private object _cubesChangedLock = new object();

		#endregion
		internal AvailableServerEventSource(AbacusEnvironment env, AvailableServer parent)
			: base(env, parent, null)
		{
			_events = new ManagementEventsSubscriber();
		}

		/// <summary>
		/// Reconciles local clouds with the server's cubes by ID: with server A,B and local B,C, it
		/// removes C, creates a cloud for A, then sets RemoteData on A and B. Cube IDs must be
		/// unique, because ToDictionary throws on a duplicate key.
		/// </summary>
		private void SyncCubes(IEnumerable<ECube> cubes)
		{
			// Make sure this is the main thread
			if (!CheckThreadAccess())
			{
				// Send blocks until the owning thread has run this same method, so the caller
				// returns only after the sync is done.
				SynchronizationContext.Send(o => SyncCubes((IEnumerable<ECube>)o), cubes);
				return;
			}

			// Lock the code and dispatch it

			bool lockTaken = false;
			try
			{
				System.Threading.Monitor.Enter(_cubesChangedLock, ref lockTaken);

				// Find the clouds that don't exist in the remote server and prepare them for removal

				Dictionary<string, ECube> serverCubesMap = cubes.ToDictionary(c => c.ID);
				// ToArray snapshots the matches so that Remove doesn't change the collection while
				// it is being enumerated.
				foreach (var localCube in ParentViewModel.Clouds.Where(ic => !serverCubesMap.ContainsKey(ic.CloudID)).ToArray())
					ParentViewModel.Clouds.Remove(localCube);

				// Find the clouds that don't exist in the local browser (and create a cloud instance for them)

				Dictionary<string, AvailableCloud> localCubesMap = ParentViewModel.Clouds.ToDictionary(c => c.CloudID);
				foreach (var serverCube in cubes.Where(ic => !localCubesMap.ContainsKey(ic.ID)).ToArray())
				{
					var cloud = new AvailableCloud(Environment, ParentViewModel, serverCube);
				}

				// Update the local clouds
				foreach (var serverCube in cubes)
					ParentViewModel.Clouds[serverCube].RemoteData = serverCube;

			}
			finally
			{
				if (lockTaken) System.Threading.Monitor.Exit(_cubesChangedLock);
			}
		}

		public bool IsFaulted
		{
			get { return _isFaulted; }
			private set { UpdateOnChangeAndRaise(ref _isFaulted, value, "IsFaulted"); }
		}

		public IManagementEvents Events
		{
			get { return _events; }
		}

		public void Connect()
		{
			if (Model != null)
				return;

			var bindingType = WcfBindings.DetermineBindingType(ParentViewModel.Name);
			var client = ManagementEventsClient.CreateClient(bindingType, ParentViewModel.Name);
			AttachModel(client, false);
		}

		public void Disconnect()
		{
			if (Model == null)
				return;

			AttachModel(null, false);
		}

		public override void AttachModel(ManagementEventsClient model, bool attachOwningThread = true)
		{
			bool lockTaken = false;
			try
			{
				System.Threading.Monitor.Enter(_modelChangeLock, ref lockTaken);
				// Every attach, including a detach to null, clears any earlier fault.
				IsFaulted = false;

				if (Model != null)
				{
					Model.EventSource.Dettach(_events);
					Model.BeforeClientInitialized -= OnClientInitialized;
					Model.Faulted -= OnClientFaulted;
					Model.EventSource.CubesChanged -= OnCubesChanged;
					Model.EventSource.CubeStatusChanged -= OnCubeStatusChanged;
					Model.Dispose();

					// Clears remote state so that clouds stop showing data from the discarded
					// client.
					ParentViewModel.Clouds.ForEach(c => c.RemoteData = null);
				}

				base.AttachModel(model, attachOwningThread);
				// A null model means disconnect: the old client is gone and nothing new is wired.
				if (model == null)
					return;

				// The first full sync runs before any event handlers are hooked.
				SyncCubes(ParentViewModel.Manager.cloudManager.GetCubes());

				model.Faulted += OnClientFaulted;
				model.BeforeClientInitialized += OnClientInitialized;
				Model.EventSource.Attach(_events);
				Model.EventSource.CubesChanged += OnCubesChanged;
				Model.EventSource.CubeStatusChanged += OnCubeStatusChanged;
			}
			finally
			{
				if (lockTaken) System.Threading.Monitor.Exit(_modelChangeLock);
			}
		}
		protected virtual void OnClientFaulted(object sender, GenericArgs<Exception> args)
		{
			IsFaulted = true;
			OnFaulted(args);
		}
		protected virtual void OnClientInitialized(object sender, CancelEventArgs e)
		{
			try
			{
				// Any exception from fetching or syncing is discarded here, so it does not leave
				// the BeforeClientInitialized handler.
				SyncCubes(ParentViewModel.Manager.cloudManager.GetCubes());
			}
			catch
			{
			}
		}
		protected virtual void OnCubesChanged(object sender, GenericArgs<RemoteCubesArgs> e)
		{
			// Forward the event to the main thread
			SynchronizationContext.Send(o => SyncCubes(e.Args.Cubes), null);
		}
		/// <summary>
		/// The lookup and any creation of a missing cloud run on the owning thread outside the
		/// lock; only the RemoteData assignment is locked.
		/// </summary>
		protected virtual void OnCubeStatusChanged(object sender, GenericArgs<RemoteCubeArgs> e)
		{
			// Forward the event to the main thread
			SynchronizationContext.Send(o =>
			{
				// Locate the cube in the parent's cloud list
				var localCube = ParentViewModel.Clouds[e.Args.Cube];
				// If we can't find the cube, we should add it
				if (localCube == null)
					localCube = new AvailableCloud(Environment, ParentViewModel, e.Args.Cube);

				bool lockTaken = false;
				try
				{
					System.Threading.Monitor.Enter(_cubesChangedLock, ref lockTaken);

					// Reattach the cloud
					localCube.RemoteData = e.Args.Cube;
				}
				finally
				{
					if (lockTaken) System.Threading.Monitor.Exit(_cubesChangedLock);
				}
			}, null);
		}

		public void Dispose()
		{
			Disconnect();
		}
	}
}
