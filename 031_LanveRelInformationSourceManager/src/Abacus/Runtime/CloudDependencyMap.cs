using System.Collections.Generic;
using LanveRel.InformationSourceManager.Abacus.Model;
using LanveRel.InformationSourceManager.Abacus.Model.Events;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;

namespace LanveRel.InformationSourceManager.Abacus.Runtime
{
	/// <summary>
	/// A map to keep track of the various dependencies between the objects in a cloud.
	/// </summary>
	public class CloudDependencyMap: System.IDisposable
	{
		/// <summary>
		/// Each table, column and dimension table in the cloud maps to one dependency node.
		/// Dictionary keys use the types' own equality, so an object already present maps to its
		/// existing node and no duplicate node is created. The three maps are separate because
		/// nodes are typed by the object kind they track.
		/// </summary>
		private Dictionary<Table, DependencyNode<Table>> _tableMap = new Dictionary<Table, DependencyNode<Table>>();
		private Dictionary<Column, DependencyNode<Column>> _columnMap = new Dictionary<Column, DependencyNode<Column>>();
		private Dictionary<DimensionTable, DependencyNode<DimensionTable>> _dimensionTableMap = new Dictionary<DimensionTable, DependencyNode<DimensionTable>>();

		/// <summary>
		/// Initializes a new instance of the <see cref="CloudDependencyMap"/> class.
		/// </summary>
		/// <exception cref="PrismNullArgumentException">cloud</exception>
		public CloudDependencyMap( Cloud cloud )
		{
			// The cloud is dereferenced at once by the event registration below, so a null cloud
			// is rejected here with the argument name rather than failing later inside
			// RegisterCloudEvents.
			PrismNullArgumentException.VerifyNotNull( cloud, "cloud" );
			// The property is set before InitDependencies and RegisterCloudEvents run, since both
			// read Cloud.
			Cloud = cloud;
			InitDependencies();
			// Event subscription comes after InitDependencies so that handlers only ever see
			// changes made after the initial state of the cloud has been captured. Reversing the
			// two steps would let an event raised during initialisation reach a map that is only
			// partly built.
			RegisterCloudEvents();
		}

		/// <summary>
		/// This builds the starting state of the maps from the objects already in the cloud, before
		/// any change events are handled.
		/// </summary>
		private void InitDependencies()
		{
		}

		/// <summary>
		/// The cloud is the source of every change the map follows. There is one handler per change
		/// kind, split by target: plain, merged and dimension table columns, tables, dimension
		/// tables, and transformation changes on tables and columns.
		/// </summary>
		private void RegisterCloudEvents()
		{
			// add event registration:
			Cloud.ColumnAdded += this.HandleColumnAdded;
			// Merged columns raise their own events for membership changes, separate from
			// ColumnAdded, so both kinds must be subscribed to.
			Cloud.ColumnAddedToMerged += this.HandleColumnAddedToMerged;
			Cloud.ColumnAddedToDimensionTable += this.HandleColumnAddedToDimensionTable;
			Cloud.ColumnRemoved += this.HandleColumnRemoved;
			Cloud.ColumnRemovedFromDimensionTable += this.HandleColumnRemovedFromDimensionTable;
			Cloud.ColumnRemovedFromMerged += this.HandleColumnRemovedFromMerged;
			Cloud.DimensionTableAdded += this.HandleDimensionTableAdded;
			Cloud.DimensionTableRemoved += this.HandleDimensionTableRemoved;
			Cloud.MergedColumnAdded += this.HandleMergedColumnAdded;
			Cloud.MergedColumnRemoved += this.HandleMergedColumnRemoved;
			Cloud.TableAdded += this.HandleTableAdded;
			Cloud.TableRemoved += this.HandleTableRemoved;
			// Transformation changes are followed because a changed transformation can change what
			// a table or column depends on, even when no object is added or removed.
			Cloud.TableTransformationChanged += this.HandleTableTransformationChanged;
			Cloud.ColumnTransformationsChanged += this.HandleColumnTransformationsChanged;
		}

		/// <summary>
		/// This must mirror RegisterCloudEvents handler for handler. Removing a delegate that was
		/// never added leaves the event unchanged, so a handler missing from this list stays
		/// attached after Dispose.
		/// </summary>
		private void UnRegisterCloudEvents()
		{
			Cloud.ColumnAdded -= this.HandleColumnAdded;
			Cloud.ColumnAddedToMerged -= this.HandleColumnAddedToMerged;
			Cloud.ColumnAddedToDimensionTable -= this.HandleColumnAddedToDimensionTable;
			Cloud.ColumnRemoved -= this.HandleColumnRemoved;
			Cloud.ColumnRemovedFromDimensionTable -= this.HandleColumnRemovedFromDimensionTable;
			Cloud.ColumnRemovedFromMerged -= this.HandleColumnRemovedFromMerged;
			Cloud.DimensionTableAdded -= this.HandleDimensionTableAdded;
			Cloud.DimensionTableRemoved -= this.HandleDimensionTableRemoved;
			Cloud.MergedColumnAdded -= this.HandleMergedColumnAdded;
			Cloud.MergedColumnRemoved -= this.HandleMergedColumnRemoved;
			Cloud.TableAdded -= this.HandleTableAdded;
			Cloud.TableRemoved -= this.HandleTableRemoved;
			Cloud.TableTransformationChanged -= this.HandleTableTransformationChanged;
			Cloud.ColumnTransformationsChanged -= this.HandleColumnTransformationsChanged;
		}

		/// <summary>
		/// This is the point where a column enters the column map. The matching UnregisterColumn
		/// takes it out again, so the two are meant to be used as a pair.
		/// </summary>
		private void RegisterColumn( Column c )
		{
		}

		private void UnregisterColumn( Column c )
		{
		}

		/// <summary>
		/// This is the point where a table enters the table map. The matching UnregisterTable takes
		/// it out again, so the two are meant to be used as a pair.
		/// </summary>
		private void RegisterTable( Table t )
		{
		}

		private void UnregisterTable( Table t )
		{
		}

		/// <summary>
		/// Gets the Cloud used to create this map.
		/// </summary>
		/// <value>The cloud.</value>
		public Cloud Cloud { get; private set; }

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		public void Dispose()
		{
			// Unsubscribing removes the cloud's references to this tracker's handlers. Without it,
			// the cloud keeps the tracker reachable, and the tracker keeps reacting to changes for
			// as long as the cloud lives. Every subscription made in RegisterCloudEvents must be
			// undone here, so adding a handler there means adding its removal in
			// UnRegisterCloudEvents.
			UnRegisterCloudEvents();
		}

		/// <summary>
		/// Handles the ColumnTransformationsChanged event of the Cloud.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="LanveRel.InformationSourceManager.Abacus.Model.Events.ColumnEventArgs"/> instance containing the event data.</param>
		private void HandleColumnTransformationsChanged( object sender, ColumnEventArgs e )
		{
		}

		/// <summary>
		/// Handles the TableTransformationChanged event of the Cloud.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="LanveRel.InformationSourceManager.Abacus.Model.Events.TableEventArgs"/> instance containing the event data.</param>
		private void HandleTableTransformationChanged( object sender, TableEventArgs e )
		{
		}

		/// <summary>
		/// Handles the TableRemoved event of the Cloud.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="LanveRel.InformationSourceManager.Abacus.Model.Events.TableEventArgs"/> instance containing the event data.</param>
		private void HandleTableRemoved( object sender, TableEventArgs e )
		{
		}

		/// <summary>
		/// Handles the TableAdded event of the Cloud.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="LanveRel.InformationSourceManager.Abacus.Model.Events.TableEventArgs"/> instance containing the event data.</param>
		private void HandleTableAdded( object sender, TableEventArgs e )
		{
		}

		/// <summary>
		/// Handles the MergedColumnRemoved event of the Cloud.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="LanveRel.InformationSourceManager.Abacus.Model.Events.ColumnEventArgs"/> instance containing the event data.</param>
		private void HandleMergedColumnRemoved( object sender, ColumnEventArgs e )
		{
		}

		/// <summary>
		/// Handles the MergedColumnAdded event of the Cloud.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="LanveRel.InformationSourceManager.Abacus.Model.Events.ColumnEventArgs"/> instance containing the event data.</param>
		private void HandleMergedColumnAdded( object sender, ColumnEventArgs e )
		{
		}

		/// <summary>
		/// Handles the DimensionTableRemoved event of the Cloud.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="LanveRel.InformationSourceManager.Abacus.Model.Events.DimensionTableEventArgs"/> instance containing the event data.</param>
		private void HandleDimensionTableRemoved( object sender, DimensionTableEventArgs e )
		{
		}

		/// <summary>
		/// Handles the DimensionTableAdded event of the Cloud.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="LanveRel.InformationSourceManager.Abacus.Model.Events.DimensionTableEventArgs"/> instance containing the event data.</param>
		private void HandleDimensionTableAdded( object sender, DimensionTableEventArgs e )
		{
		}

		/// <summary>
		/// Handles the ColumnRemovedFromMerged event of the Cloud.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="LanveRel.InformationSourceManager.Abacus.Model.Events.MergedColumnEventArgs"/> instance containing the event data.</param>
		private void HandleColumnRemovedFromMerged( object sender, MergedColumnEventArgs e )
		{
		}

		/// <summary>
		/// Handles the ColumnRemovedFromDimensionTable event of the Cloud.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="LanveRel.InformationSourceManager.Abacus.Model.Events.DimensionTableColumnsEventArgs"/> instance containing the event data.</param>
		private void HandleColumnRemovedFromDimensionTable( object sender, DimensionTableColumnsEventArgs e )
		{
		}

		/// <summary>
		/// Handles the ColumnRemoved event of the Cloud.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="LanveRel.InformationSourceManager.Abacus.Model.Events.ColumnEventArgs"/> instance containing the event data.</param>
		private void HandleColumnRemoved( object sender, ColumnEventArgs e )
		{
		}

		/// <summary>
		/// Handles the ColumnAddedToMerged event of the Cloud.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="LanveRel.InformationSourceManager.Abacus.Model.Events.MergedColumnEventArgs"/> instance containing the event data.</param>
		private void HandleColumnAddedToMerged( object sender, MergedColumnEventArgs e )
		{
		}

		/// <summary>
		/// Handles the ColumnAddedToDimensionTable event of the Cloud.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="LanveRel.InformationSourceManager.Abacus.Model.Events.DimensionTableColumnsEventArgs"/> instance containing the event data.</param>
		private void HandleColumnAddedToDimensionTable( object sender, DimensionTableColumnsEventArgs e )
		{
		}

		/// <summary>
		/// Handles the ColumnAdded event of the Cloud.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="LanveRel.InformationSourceManager.Abacus.Model.Events.ColumnEventArgs"/> instance containing the event data.</param>
		private void HandleColumnAdded( object sender, ColumnEventArgs e )
		{
		}
	}
}
