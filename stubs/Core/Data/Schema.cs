// Stand-in for the portal framework (Welririx.Core.Data): the schema description of a component's table: its
// columns by common ID and DB column name, and the named links to other components' tables.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Welririx.Core.Business;

namespace Welririx.Core.Data
{
	[Serializable]
	public class SchemaColumn
	{
		internal SchemaColumn(string commonId, string name, string target)
		{
			CommonId = commonId;
			Name = name;
			Target = target;
		}

		/// <summary>The DB column name.</summary>
		public string Name { get; private set; }

		public string CommonId { get; private set; }

		/// <summary>For a link: the component whose key this column holds.</summary>
		internal string Target { get; private set; }

		/// <summary>For a link to child rows: the field of the target that holds this component's key.</summary>
		internal string ChildLink { get; set; }

		/// <summary>For a computed field: its SQL, with {0} for the alias of the table it belongs to.</summary>
		internal string Expression { get; set; }
	}

	[Serializable]
	public class SchemaColumnCollection : IEnumerable
	{
		private readonly List<SchemaColumn> columns = new List<SchemaColumn>();

		internal void Add(SchemaColumn column) { columns.Add(column); }

		public SchemaColumn GetByCommonId(string commonId)
		{
			return columns.FirstOrDefault(c => string.Equals(c.CommonId, commonId, StringComparison.OrdinalIgnoreCase));
		}

		public IEnumerator GetEnumerator() { return columns.GetEnumerator(); }
	}

	/// <summary>A component's table. Name is the component's common-ID root (its class name); the first column is the key.</summary>
	[Serializable]
	public class SchemaTable
	{
		private static readonly Dictionary<string, SchemaTable> known = new Dictionary<string, SchemaTable>();
		private readonly SchemaColumnCollection columns = new SchemaColumnCollection();

		public SchemaTable(string name, string tableName)
		{
			Name = name;
			TableName = tableName;
		}

		public string Name { get; private set; }

		public string TableName { get; private set; }

		public SchemaColumnCollection Columns { get { return columns; } }

		internal SchemaColumn Key { get; private set; }

		/// <summary>Adds a column; the first one added is the key.</summary>
		public SchemaTable Column(string commonId, string name)
		{
			var column = new SchemaColumn(commonId, name, null);
			if (Key == null) Key = column;
			columns.Add(column);
			return this;
		}

		/// <summary>Adds a column that holds the key of the component named target.</summary>
		public SchemaTable Reference(string commonId, string name, string target)
		{
			columns.Add(new SchemaColumn(commonId, name, target));
			return this;
		}

		/// <summary>Adds a link to the rows of the component named target whose field link holds this one's key (a child
		/// collection); it can be searched on, not stored.</summary>
		public SchemaTable Children(string commonId, string target, string link)
		{
			columns.Add(new SchemaColumn(commonId, null, target) { ChildLink = link });
			return this;
		}

		/// <summary>Adds a field that is no column of the table but an SQL expression ({0}: the table's alias); it can
		/// be searched on, not stored.</summary>
		public SchemaTable Computed(string commonId, string expression)
		{
			columns.Add(new SchemaColumn(commonId, null, null) { Expression = expression });
			return this;
		}

		/// <summary>The schema of the component class called name.</summary>
		internal static SchemaTable Find(string name)
		{
			lock (known)
			{
				SchemaTable table;
				if (!known.TryGetValue(name, out table))
				{
					Type type = TypeResolver.AllTypes().FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract);
					if (type == null)
						throw new ArgumentException("No component is called '" + name + "'.");
					table = ((Component)Activator.CreateInstance(type)).GetTheSchemaTable();
					known[name] = table;
				}
				return table;
			}
		}
	}
}
