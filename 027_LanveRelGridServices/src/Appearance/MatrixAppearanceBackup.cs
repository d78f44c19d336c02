/*
 * Takes a snapshot of a report matrix's layout state and writes it back later: field sizes,
 * modified row and column headers, modified member ranges, tuple sizes and slicer ranges. Backup,
 * Restore and the partial Backup methods all read report.Matrix, so they work only on an instance
 * built with a Report. The collection-only constructors leave report null. The usual order is
 * Backup first, then Restore or RestoreAlways, then RestoreModifiedMemberRanges. Restore does not
 * touch member ranges.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace LanveRel.GridServices.Appearance
{
	public class MatrixAppearanceBackup
	{
		protected MatrixRangeCollection fields;
		protected MemberRangeCollection members;
		protected MatrixRangeCollection values;
		protected MatrixRangeCollection panelRanges;
		protected SlicerRangeCollection slicerRanges;
		protected Hashtable modifiedRowHeaders;
		protected Hashtable modifiedColumnHeaders;
		protected MatrixRangeCollection modifiedMemberRanges;
		protected Hashtable modifiedTupleSizes;
		protected String singleKey = "empty";
		protected Report report;
		protected bool singleInstanceBackupMode = true;
		protected int hitCounter = 0;

		internal MatrixAppearanceBackup()
		{
			fields = new MatrixRangeCollection();
			members = new MemberRangeCollection();
			values = new MatrixRangeCollection();
			modifiedMemberRanges = new MatrixRangeCollection();
		}

		/// <summary>
		/// Captures only the field ranges at construction; the other tables stay null until Backup
		/// runs.
		/// </summary>
		internal MatrixAppearanceBackup(Report report) 
		{
			this.report = report;
			fields = report.Matrix.GetAllFieldRanges();
		}

		internal MatrixAppearanceBackup(MatrixRangeCollection fields) 
		{
			this.fields = fields;
		}

		internal MatrixAppearanceBackup(MatrixRangeCollection fields, MemberRangeCollection members) : this(fields) 
		{
			this.members = members;
		}

		internal MatrixAppearanceBackup(MatrixRangeCollection fields, MemberRangeCollection members, MatrixRangeCollection values) : this(fields, members) 
		{
			this.values = values;
		}

		internal MatrixAppearanceBackup(MatrixRangeCollection fields, MemberRangeCollection members, MatrixRangeCollection values, MatrixRangeCollection memberRanges) : this(fields, members, values) 
		{
			this.modifiedMemberRanges = memberRanges;
		}

		/// <summary>
		/// A null field collection counts as not empty, so this is true only for an existing
		/// collection with no entries.
		/// </summary>
		public bool IsEmpty 
		{
			get 
			{
				if (fields==null) return false;
				return fields.Count==0;
			}
		}

		public LanveRel.GridServices.MatrixRangeCollection Fields
		{
			get 
			{
				return fields;
			}
		}

		/// <summary>
		/// Created on first read, so callers always get a collection even after a constructor that
		/// left it null.
		/// </summary>
		public MatrixRangeCollection ModifiedMemberRanges 
		{
			get 
			{
				if (modifiedMemberRanges == null) 
				{
					modifiedMemberRanges = new MatrixRangeCollection();
				}
				return modifiedMemberRanges;
			}
		}

		public Hashtable ModifiedTupleSizes {
			get {
				if (modifiedTupleSizes == null) {
					modifiedTupleSizes = new Hashtable();
				}
				return modifiedTupleSizes;
			}
		}

		public LanveRel.GridServices.MatrixRangeCollection Members
		{
			get 
			{
				return members;
			}
		}

		public LanveRel.GridServices.MatrixRangeCollection Values
		{
			get 
			{
				return values;
			}
		}

		public bool AlreadyHasBackup 
		{
			get 
			{
				return hitCounter==0;
			}
		}

		public bool SingleInstanceBackupMode 
		{
			get 
			{
				return singleInstanceBackupMode;
			}
		}

		public void UpdateFieldsAppearance(MatrixRangeCollection fieldsWithNoAppearance)
		{
		}

		public void Backup() 
		{

			// Member ranges and tuple sizes are stored through Clone. The header tables are stored
			// exactly as the matrix returns them.
			fields = report.Matrix.GetAllFieldRanges();
			modifiedRowHeaders = report.Matrix.ModifiedRowHeaders;
			modifiedColumnHeaders = report.Matrix.ModifiedColumnHeaders;
			modifiedMemberRanges = report.Matrix.ModifiedMemberRanges.Clone() as LanveRel.GridServices.MatrixRangeCollection;
			modifiedTupleSizes = report.Matrix.ModifiedTupleSizes.Clone() as Hashtable;
		}

		public void BackupHeaders()
		{

			modifiedRowHeaders = report.Matrix.ModifiedRowHeaders;
			modifiedColumnHeaders = report.Matrix.ModifiedColumnHeaders;
		}

		public void BackupFields()
		{

			fields = report.Matrix.GetAllFieldRanges();
		}

		public void BackupSlicerRanges() 
		{

			slicerRanges = report.Matrix.SlicerRanges.Clone() as LanveRel.GridServices.SlicerRangeCollection;
		}

		public void RestoreAlways()
		{
			Restore(true);
		}
		public void Restore()
		{
			Restore(false);
		}
		/// <summary>
		/// When forced, the saved tables replace the appearance's tables outright. When not forced,
		/// saved entries are merged only where they still match the current matrix. Field sizes are
		/// merged in both modes.
		/// </summary>
		public void Restore(bool forced)
		{
			MatrixRangeCollection currentFields = report.Matrix.GetAllFieldRanges();
			FieldRange currentFieldRange = null;
			// A field is copied back only when its key appears in the backup; fields added since
			// the backup keep their current size.
			for (int i = 0; i < currentFields.Count; i++) {
				currentFieldRange = currentFields[i] as FieldRange;
				if (fields.ContainsKey(currentFieldRange.Key))
				{
					currentFieldRange.Size = (fields[currentFieldRange.Key] as FieldRange).Size;
					currentFieldRange.AutoSize = (fields[currentFieldRange.Key] as FieldRange).AutoSize;
					currentFieldRange.IsModified = (fields[currentFieldRange.Key] as FieldRange).IsModified;
				} 
			} 

			if (modifiedTupleSizes!=null) {
				if (forced) {
					report.Appearance.ModifiedTupleSizes = modifiedTupleSizes.Clone() as Hashtable;
				} else {
					string tupleKey = string.Empty;
					int columnIndex = 0;
					// The array is only read, never filled, so each column goes through
					// FindVerticalFieldRangeByColumn.
					FieldRange[] fieldsArray = new FieldRange[report.Matrix.ColumnHeaders.Count];
					for (int i = 0; i < report.Matrix.ColumnHeaders.Count; i++) {
						columnIndex = report.Matrix.ColumnHeaders[i].Index;
						if (fieldsArray[i]==null) {
							currentFieldRange = report.Matrix.FindVerticalFieldRangeByColumn(columnIndex);
						} else {
							currentFieldRange = fieldsArray[i];
						}
						// Columns with no vertical field range are keyed by their member tuple. An
						// empty tuple string is skipped.
						if (currentFieldRange == null) {
							tupleKey = report.Matrix.GetRangeTupleByColumn(columnIndex, RangeTypes.Members).ToString();
							if (tupleKey.Length>0 && modifiedTupleSizes.ContainsKey(tupleKey)) {
								report.Matrix.AddModifiedTupleSize(tupleKey, (int)(modifiedTupleSizes[tupleKey]));
							}
						} else {
							// A field's saved size is restored only for vertical fields, keyed by
							// the field key.
							if( currentFieldRange.Direction == LayoutDirection.vertical && modifiedTupleSizes.ContainsKey(currentFieldRange.Key)) {
								report.Matrix.AddModifiedTupleSize(currentFieldRange.Key, (int)(modifiedTupleSizes[currentFieldRange.Key]));
							}
						}
					}
				}
			}

			Header header = null;
			ArrayList repeatedHeaders = new ArrayList();
			if (modifiedRowHeaders != null) 
			{
				if (forced) 
				{
					report.Appearance.ModifiedRowHeaders = modifiedRowHeaders.Clone() as Hashtable;
				} 
				else 
				{
					// A saved header is put back only if its index still exists in the matrix. The
					// rest are collected so they can be dropped afterwards.
					foreach (DictionaryEntry entry in modifiedRowHeaders) 
					{
						header = entry.Value as Header;
						if (report.Matrix.RowHeaders.Contains(header.Index)) 
						{
							report.Matrix.RowHeaders[header.Index] = header;
							report.Matrix.AddModifiedRowHeader(header);
						} 
						else 
						{
							repeatedHeaders.Add(header);
						}
					}
				}
			}
			// Removal waits until enumeration is over, because removing from a Hashtable inside
			// its foreach throws InvalidOperationException.
			if (!forced) 
			{
				for (int i = 0; i < repeatedHeaders.Count; i++) 
				{
					modifiedRowHeaders.Remove((repeatedHeaders[i] as Header).Index);
				}
			}


			if (modifiedColumnHeaders!=null) 
			{
				if (forced) 
				{
					report.Appearance.ModifiedColumnHeaders = modifiedColumnHeaders.Clone() as Hashtable;
				} 
				else 
				{
					repeatedHeaders = new ArrayList();
					foreach (DictionaryEntry entry in modifiedColumnHeaders) 
					{
						header = entry.Value as Header;
						if (report.Matrix.ColumnHeaders.Contains(header.Index)) 
						{
							report.Matrix.ColumnHeaders[header.Index] = header;
							report.Matrix.AddModifiedColumnHeader(header);
						} 
						else 
						{
							repeatedHeaders.Add(header);
						}
					}
					// Same deferred removal for column headers. Stale indexes are dropped from the
					// backup so later restores skip them.
					for (int i = 0; i < repeatedHeaders.Count; i++) 
					{
						modifiedColumnHeaders.Remove((repeatedHeaders[i] as Header).Index);
					}
				}
			}
		}

		/// <summary>
		/// Adds every saved member range back to the matrix. An empty or null backup leaves the
		/// matrix unchanged.
		/// </summary>
		public void RestoreModifiedMemberRanges() 
		{
			if (modifiedMemberRanges!=null && modifiedMemberRanges.Count>0) 
			{
				for (int i = 0; i < modifiedMemberRanges.Count; i++) 
				{
					report.Matrix.AddModifiedMemberRange(modifiedMemberRanges[i] as MemberRange);
				}
			}
		}
	}
}
