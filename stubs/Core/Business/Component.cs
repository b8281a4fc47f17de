// Stand-in for the portal framework (Welririx.Core.Business): the base of business components and of their
// collections. A component keeps its row's values by DB column name and loads itself through its SchemaTable.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Welririx.Core.Data;

namespace Welririx.Core.Business
{
	public interface IComponent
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
	}

	[Serializable]
	public abstract class Component : IComponent, IReadOnlyComponent, IDisposable
	{
		private readonly Hashtable values = new Hashtable();

		protected Component()
		{
			ClearValues();
		}

		/// <summary>The table, columns and links of this component.</summary>
		public abstract SchemaTable GetTheSchemaTable();

		protected virtual CDBProvider Provider { get { return CDBProvider.Default; } }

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

		/// <summary>Stores the component as a new row; its key becomes the new row's key (1000 or more).</summary>
		public virtual Result Add()
		{
			SchemaTable table = GetTheSchemaTable();
			PrimaryKey = Provider.Insert(table.TableName, table.Key.Name, values);
			return Result.Success;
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
			PrimaryKey = NullDefault.IntDefault;
		}

		internal void Fill(DataRow row)
		{
			values.Clear();
			foreach (DataColumn column in row.Table.Columns)
				values[column.ColumnName] = row.IsNull(column) ? null : row[column];
		}

		internal static DataTable Select(SchemaTable table, DBOperativeCollection where, CDBProvider provider)
		{
			var query = new QueryBuilder(table);
			string sql = query.SelectRows(where);
			return provider.Query(sql, query.Parameters);
		}

		public void Dispose() { }
	}

	/// <summary>A list of components of one class, loaded by criteria on that class's common IDs.</summary>
	[Serializable]
	public abstract class ComponentCollection<T> : IComponent, IReadOnlyComponent, IComponentCollection, IEnumerable where T : Component, new()
	{
		private readonly List<T> items = new List<T>();

		protected virtual CDBProvider Provider { get { return CDBProvider.Default; } }

		protected IList<T> Items { get { return items; } }

		public int Count { get { return items.Count; } }

		public object this[int index] { get { return items[index]; } }

		/// <summary>A collection has no key of its own.</summary>
		public object PrimaryKey { get { return null; } }

		public abstract Result Load();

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
