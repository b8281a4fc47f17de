// Stand-in for the portal framework (Welririx.Core.Business): the base of business components and of their
// collections. A component keeps its row's values by DB column name and loads itself through its SchemaTable.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Mono.Data.Sqlite;
using Welririx.Core.Data;

namespace Welririx.Core.Business
{
	public partial interface IComponent
	{
		Result LoadByKey();

		Result Load(DBOperativeCollection where);

		object PrimaryKey { get; }
	}

	public interface IReadOnlyComponent
	{
		Result Clear();

		Result Load();
	}

	public interface IComponentCollection
	{
		object this[int index] { get; }

		int Count { get; }

		/// <summary>The most rows Load reads; 0 reads all.</summary>
		int MaxRecords { get; set; }
	}

	[Serializable]
	public abstract partial class Component : IComponent, IReadOnlyComponent, IDisposable
	{
		private readonly Hashtable values = new Hashtable();
		/// <summary>The components that link columns point at, by column, once used.</summary>
		private readonly Hashtable references = new Hashtable();
		private bool loaded;

		protected Component()
		{
			ClearValues();
		}

		/// <summary>The table, columns and links of this component.</summary>
		public abstract SchemaTable GetTheSchemaTable();

		protected virtual CDBProvider Provider { get { return CDBProvider.Default; } }

		/// <summary>The key of an empty component: the "no record" key; a component keyed by a code has none (null).</summary>
		protected virtual object NullKey { get { return NullDefault.IntDefault; } }

		/// <summary>True once the component was read from the database or stored in it.</summary>
		public bool IsLoaded { get { return loaded; } }

		/// <summary>The family that common IDs of this component belong to: the last part of its namespace.</summary>
		protected string Family { get { return GetType().Namespace.Substring(GetType().Namespace.LastIndexOf('.') + 1); } }

		public virtual object PrimaryKey
		{
			get { return values[GetTheSchemaTable().Key.Name]; }
			set { values[GetTheSchemaTable().Key.Name] = value; }
		}

		/// <summary>The stored value of a DB column (null when empty).</summary>
		public object GetDataValue(string columnName)
		{
			return values[columnName];
		}

		protected void SetValue(string columnName, object value)
		{
			values[columnName] = value;
		}

		protected string GetString(string columnName)
		{
			return Converter.CastToString(values[columnName]);
		}

		protected int GetInt(string columnName)
		{
			return Converter.CastToInt(values[columnName]);
		}

		protected bool GetFlag(string columnName)
		{
			object value = values[columnName];
			return value is bool ? (bool)value : "Y".Equals(value);
		}

		/// <summary>The component the link column points at: after a load, read by the stored key on first use (an
		/// empty one when the key is "no record"). Add and Update store its key, as it then stands, in the column.</summary>
		protected T GetReference<T>(string columnName) where T : Component, new()
		{
			var item = references[columnName] as T;
			if (item == null)
			{
				item = new T();
				object key = values[columnName];
				if (key is string ? ((string)key).Length > 0 : key != null && Converter.CastToInt(key) > NullDefault.IntDefault)
				{
					item.PrimaryKey = key is string ? key : (object)Converter.CastToInt(key);
					item.LoadByKey();
				}
				references[columnName] = item;
			}
			return item;
		}

		protected void SetReference(string columnName, object item)
		{
			references[columnName] = item;
		}

		/// <summary>The key a link column holds, or will hold once stored, without reading the linked component.</summary>
		protected object GetReferenceKey(string columnName)
		{
			var item = references[columnName] as Component;
			return item != null ? item.PrimaryKey : values[columnName];
		}

		/// <summary>Links the component to owner through the link column, unless it already points at a record.</summary>
		internal void LinkTo(string columnName, Component owner)
		{
			object key = GetReferenceKey(columnName);
			if (key == null || (key is string ? ((string)key).Length == 0 : Converter.CastToInt(key) <= NullDefault.IntDefault))
				SetReference(columnName, owner);
		}

		private void StoreReferences()
		{
			foreach (DictionaryEntry reference in references)
				values[reference.Key] = ((Component)reference.Value).PrimaryKey;
		}

		protected DateTime GetDate(string columnName)
		{
			object value = values[columnName];
			DateTime date;
			if (value is DateTime) return (DateTime)value;
			if (value != null && DateTime.TryParse(value.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out date)) return date;
			return NullDefault.DateTimeDefault;
		}

		/// <summary>Loads by the key already set.</summary>
		public virtual Result Load()
		{
			return LoadByKey();
		}

		public virtual Result LoadByKey()
		{
			var where = new DBOperativeCollection();
			where.Add(new IDOperativeByCommonID(Family, GetTheSchemaTable().Name + "." + GetTheSchemaTable().Key.CommonId, PrimaryKey));
			return Load(where);
		}

		/// <summary>Loads the first row that matches; NoDataFound (and nothing changed) when none does.</summary>
		public virtual Result Load(DBOperativeCollection where)
		{
			DataTable rows = Select(GetTheSchemaTable(), where, Provider);
			if (rows.Rows.Count == 0)
				return Result.NoDataFound;
			Fill(rows.Rows[0]);
			return Result.Success;
		}

		/// <summary>Stores the component as a new row; its key becomes the new row's key (1000 or more), and its fields
		/// stand as loaded.</summary>
		public virtual Result Add()
		{
			SchemaTable table = GetTheSchemaTable();
			StoreReferences();
			try
			{
				PrimaryKey = Provider.Insert(table.TableName, table.Key.Name, values);
			}
			catch (SqliteException e)
			{
				return new Result(this, 0, ResultSeverity.Error, e.Message, e);
			}
			KeepAsLoaded();
			loaded = true;
			return Result.Success;
		}

		/// <summary>Stores the fields changed since the component was loaded, added or last stored in the row of its key,
		/// so that a copy read before another applet stored the record puts back nothing that applet changed; they count
		/// as stored once the store is kept (not if its transaction is rolled back). NoDataFound when there is no such row.</summary>
		public virtual Result Update()
		{
			SchemaTable table = GetTheSchemaTable();
			StoreReferences();
			var changed = new Hashtable();
			foreach (object column in values.Keys)
				if (!SameValue(values[column], asLoaded[column]))
					changed[column] = values[column];
			try
			{
				CDBProvider provider = Provider;
				if (provider.Update(table.TableName, table.Key.Name, PrimaryKey, changed) == 0)
					return Result.NoDataFound;
				provider.WhenKept(() => { foreach (DictionaryEntry value in changed) asLoaded[value.Key] = value.Value; });
				return Result.Success;
			}
			catch (SqliteException e)
			{
				return new Result(this, 0, ResultSeverity.Error, e.Message, e);
			}
		}

		/// <summary>Deletes the row of the component's key: NoDataFound when there is none, code 6012 when other rows
		/// still refer to it.</summary>
		public virtual Result Delete()
		{
			SchemaTable table = GetTheSchemaTable();
			try
			{
				return Provider.Delete(table.TableName, table.Key.Name, PrimaryKey) == 0 ? Result.NoDataFound : Result.Success;
			}
			catch (SqliteException e)
			{
				return new Result(this, e.ErrorCode == SQLiteErrorCode.Constraint ? 6012 : 0, ResultSeverity.Error, e.Message, e);
			}
		}

		/// <summary>Empties the component: every field blank, the key the "no record" key.</summary>
		public virtual Result Clear()
		{
			ClearValues();
			return Result.Success;
		}

		private void ClearValues()
		{
			values.Clear();
			references.Clear();
			loaded = false;
			PrimaryKey = NullKey;
			KeepAsLoaded();
		}

		/// <summary>Takes the fields of another component of the same class (the keys of its links as they stand), and
		/// the values it was loaded with, so the copy's changes are the other's.</summary>
		protected void CopyValues(Component other)
		{
			other.StoreReferences();
			ClearValues();
			foreach (DictionaryEntry value in other.values)
				values[value.Key] = value.Value;
			asLoaded = (Hashtable)other.asLoaded.Clone();
		}

		internal void Fill(DataRow row)
		{
			values.Clear();
			references.Clear();
			loaded = true;
			// SQLite hands whole numbers back as long; keys and the other numbers are ints where they fit.
			foreach (DataColumn column in row.Table.Columns)
				values[column.ColumnName] = row.IsNull(column) ? null
					: row[column] is long && (long)row[column] == (int)(long)row[column] ? (int)(long)row[column] : row[column];
			KeepAsLoaded();
		}

		internal static DataTable Select(SchemaTable table, DBOperativeCollection where, CDBProvider provider)
		{
			var query = new QueryBuilder(table);
			string sql = query.SelectRows(where);
			return provider.Query(sql, query.Parameters);
		}

		public void Dispose() { }
	}

	/// <summary>What a grid bound to a collection edits: new items, and items by key.</summary>
	internal interface IEditableCollection
	{
		Component AddNew();

		Component Find(string key);

		void Remove(Component item);
	}

	/// <summary>A list of components of one class, loaded by criteria on that class's common IDs.</summary>
	[Serializable]
	public abstract partial class ComponentCollection<T> : IComponent, IReadOnlyComponent, IComponentCollection, IEnumerable, IEditableCollection where T : Component, new()
	{
		private readonly List<T> items = new List<T>();
		private Component owner;
		private string ownerColumn;

		/// <summary>Makes the items the child rows of owner: an item added without a link in linkColumn is linked to it.</summary>
		public void OwnedBy(Component owner, string linkColumn)
		{
			this.owner = owner;
			ownerColumn = linkColumn;
		}

		/// <summary>A new item for a grid's added row; a numbered key is a temporary one (below 1000) that no other item
		/// carries, until the item is stored.</summary>
		Component IEditableCollection.AddNew()
		{
			var item = new T();
			if (item.PrimaryKey is int)
				item.PrimaryKey = items.Select(i => Converter.CastToInt(i.PrimaryKey)).Where(k => k < 1000).DefaultIfEmpty(NullDefault.IntDefault).Max() + 1;
			Add(item);
			return item;
		}

		Component IEditableCollection.Find(string key)
		{
			return items.FirstOrDefault(i => Converter.CastToString(i.PrimaryKey) == key);
		}

		void IEditableCollection.Remove(Component item)
		{
			Remove((T)item);
		}

		protected virtual CDBProvider Provider { get { return CDBProvider.Default; } }

		protected IList<T> Items { get { return items; } }

		public int Count { get { return items.Count; } }

		public object this[int index] { get { return items[index]; } }

		public int MaxRecords { get; set; }

		/// <summary>Appends an item in memory; nothing is stored.</summary>
		public Result Add(T item)
		{
			if (owner != null)
				item.LinkTo(ownerColumn, owner);
			items.Add(item);
			return Result.Success;
		}

		/// <summary>Takes an item out, in memory; nothing is deleted.</summary>
		public Result Remove(T item)
		{
			items.Remove(item);
			return Result.Success;
		}

		/// <summary>A collection has no key of its own.</summary>
		public object PrimaryKey { get { return null; } }

		/// <summary>Loads every row.</summary>
		public virtual Result Load()
		{
			return Load(new DBOperativeCollection());
		}

		public Result LoadByKey()
		{
			return Load();
		}

		/// <summary>Replaces the items with the rows that match; NoDataFound when none does.</summary>
		public virtual Result Load(DBOperativeCollection where)
		{
			items.Clear();
			foreach (DataRow row in Component.Select(new T().GetTheSchemaTable(), where, Provider).Rows)
			{
				if (MaxRecords > 0 && items.Count >= MaxRecords)
					break;
				var item = new T();
				item.Fill(row);
				items.Add(item);
			}
			return items.Count == 0 ? Result.NoDataFound : Result.Success;
		}

		public virtual Result Clear()
		{
			items.Clear();
			return Result.Success;
		}

		public IEnumerator GetEnumerator()
		{
			return items.GetEnumerator();
		}
	}
}
