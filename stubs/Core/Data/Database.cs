// Stand-in for the portal framework (Welririx.Core.Data): the data provider on one SQLite file, and the builder
// that turns criteria by common ID into parameterised SQL, joining the tables a common-ID path crosses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Mono.Data.Sqlite;

namespace Welririx.Core.Data
{
	/// <summary>The database: the SQLite file the setting Database names (below the web application's folder).
	/// At its first use in a process the schema scripts App_Data/*.sql run, in name order.</summary>
	[Serializable]
	public class CDBProvider
	{
		private static readonly HashSet<string> prepared = new HashSet<string>();

		public CDBProvider(string databasePath)
		{
			DatabasePath = databasePath;
		}

		public static CDBProvider Default
		{
			get { return new CDBProvider(ServerApplication.MapPath(ServerApplication.Settings["Database"] ?? Path.Combine("App_Data", "welririx.db"))); }
		}

		public string DatabasePath { get; private set; }

		internal SqliteConnection Open()
		{
			var connection = new SqliteConnection("Data Source=" + DatabasePath);
			connection.Open();
			lock (prepared)
			{
				if (prepared.Add(DatabasePath))
				{
					string folder = ServerApplication.MapPath("App_Data");
					foreach (string script in Directory.Exists(folder) ? Directory.GetFiles(folder, "*.sql").OrderBy(f => f, StringComparer.Ordinal).ToArray() : new string[0])
						using (var command = new SqliteCommand(File.ReadAllText(script), connection))
							command.ExecuteNonQuery();
				}
			}
			return connection;
		}

		internal DataTable Query(string sql, IList<object> parameters)
		{
			using (SqliteConnection connection = Open())
			using (SqliteCommand command = Command(connection, sql, parameters))
			using (IDataReader reader = command.ExecuteReader())
			{
				var table = new DataTable();
				for (int i = 0; i < reader.FieldCount; i++)
					table.Columns.Add(reader.GetName(i), typeof(object));
				while (reader.Read())
				{
					var values = new object[reader.FieldCount];
					reader.GetValues(values);
					table.Rows.Add(values);
				}
				return table;
			}
		}

		/// <summary>Inserts a row under a new key: one more than the largest, and at least 1000, since lower keys mean
		/// "no record" or a row not saved yet. Returns the key.</summary>
		internal int Insert(string table, string keyColumn, IDictionary values)
		{
			using (SqliteConnection connection = Open())
			using (SqliteTransaction transaction = connection.BeginTransaction())
			{
				object largest;
				using (var command = new SqliteCommand("SELECT MAX(" + keyColumn + ") FROM " + table, connection, transaction))
					largest = command.ExecuteScalar();
				int key = Math.Max(largest == null || largest is DBNull ? 0 : Convert.ToInt32(largest) + 1, 1000);
				List<string> names = values.Keys.Cast<string>().Where(n => n != keyColumn).Concat(new[] { keyColumn }).ToList();
				List<object> parameters = names.Select(n => n == keyColumn ? key : QueryBuilder.ToDb(values[n])).ToList();
				string sql = "INSERT INTO " + table + " (" + string.Join(", ", names) + ") VALUES ("
					+ string.Join(", ", names.Select((n, i) => "@p" + i)) + ")";
				using (SqliteCommand command = Command(connection, sql, parameters))
				{
					command.Transaction = transaction;
					command.ExecuteNonQuery();
				}
				transaction.Commit();
				return key;
			}
		}

		private static SqliteCommand Command(SqliteConnection connection, string sql, IList<object> parameters)
		{
			var command = new SqliteCommand(sql, connection);
			for (int i = 0; i < parameters.Count; i++)
				command.Parameters.AddWithValue("@p" + i, parameters[i] ?? DBNull.Value);
			return command;
		}
	}

	/// <summary>Builds one SELECT over a component's table from criteria by common ID. Each path segment that is a
	/// link joins the linked table once; values become parameters @p0, @p1, ...</summary>
	internal sealed class QueryBuilder
	{
		private readonly SchemaTable root;
		private readonly StringBuilder joins = new StringBuilder();
		private readonly Dictionary<string, string> aliases = new Dictionary<string, string>();
		private readonly List<object> parameters = new List<object>();

		public QueryBuilder(SchemaTable root)
		{
			this.root = root;
		}

		public IList<object> Parameters { get { return parameters; } }

		public string SelectRows(DBOperativeCollection where)
		{
			string condition = where == null ? "" : Condition(where, Concatinator.AND);
			return "SELECT DISTINCT t0.* FROM " + root.TableName + " t0" + joins
				+ (condition.Length > 0 ? " WHERE " + condition : "") + " ORDER BY t0." + root.Key.Name;
		}

		/// <summary>The items joined by join; a nested group joins by its own outer concatenator (None: by join).</summary>
		public string Condition(DBOperativeCollection items, Concatinator join)
		{
			var text = new StringBuilder();
			foreach (DBOperative item in items)
			{
				var nest = item as IDOpNestCollection;
				string term = nest != null ? Condition(nest.Items, nest.Inner) : Term((IDOperativeByCommonID)item);
				if (term.Length == 0) continue;
				if (nest != null) term = "(" + term + ")";
				if (text.Length > 0)
					text.Append((nest != null && nest.Outer != Concatinator.None ? nest.Outer : join) == Concatinator.OR ? " OR " : " AND ");
				text.Append(term);
			}
			return text.ToString();
		}

		private string Term(IDOperativeByCommonID criterion)
		{
			string column = Column(criterion.CommonId);
			object value = ToDb(criterion.Value);
			switch (criterion.Operator)
			{
				case ComparisonOperator.IsNull:
					return column + " IS NULL";
				case ComparisonOperator.NotEqual:
					return value == null ? column + " IS NOT NULL" : column + " <> " + Parameter(value);
				case ComparisonOperator.GreaterThan:
					return column + " > " + Parameter(value);
				case ComparisonOperator.GreaterThanOrEqual:
					return column + " >= " + Parameter(value);
				case ComparisonOperator.LessThanOrEqualTo:
					return column + " <= " + Parameter(value);
				case ComparisonOperator.Like:
					return column + " LIKE " + Parameter(value);
				case ComparisonOperator.StartsWith:
				case ComparisonOperator.BeginsWithIgnoreCase:
					return column + " LIKE " + Parameter(Escape(Convert.ToString(value, CultureInfo.InvariantCulture)) + "%") + " ESCAPE '\\'";
				case ComparisonOperator.IN:
					var keys = ((IEnumerable)criterion.Value).Cast<object>().Select(k => Parameter(ToDb(k))).ToArray();
					return keys.Length == 0 ? "1 = 0" : column + " IN (" + string.Join(", ", keys) + ")";
				default:
					return value == null ? column + " IS NULL" : column + " = " + Parameter(value);
			}
		}

		/// <summary>The SQL column a common ID names. A leading segment that names the root component is skipped;
		/// a path that ends on a component gives its key column.</summary>
		public string Column(string commonId)
		{
			string[] segments = commonId.Split('.');
			SchemaTable table = root;
			string alias = "t0", path = "";
			for (int i = segments[0] == root.Name ? 1 : 0; i < segments.Length; i++)
			{
				SchemaColumn column = table.Columns.GetByCommonId(segments[i]);
				if (column == null)
					throw new ArgumentException("'" + segments[i] + "' in '" + commonId + "' is not a field of " + table.Name + ".");
				if (i == segments.Length - 1)
					return alias + "." + column.Name;
				if (column.Target == null)
					throw new ArgumentException("'" + segments[i] + "' in '" + commonId + "' does not lead to another component.");
				SchemaTable target = SchemaTable.Find(column.Target);
				path += "." + column.CommonId;
				string next;
				if (!aliases.TryGetValue(path, out next))
				{
					next = "t" + (aliases.Count + 1);
					aliases[path] = next;
					joins.Append(" LEFT JOIN " + target.TableName + " " + next + " ON " + next + "." + target.Key.Name + " = " + alias + "." + column.Name);
				}
				table = target;
				alias = next;
			}
			return alias + "." + table.Key.Name;
		}

		private string Parameter(object value)
		{
			parameters.Add(value);
			return "@p" + (parameters.Count - 1);
		}

		private static string Escape(string text)
		{
			return text.Replace("\\", "\\\\").Replace("%", "\\%").Replace("_", "\\_");
		}

		/// <summary>Values as stored: flags 'Y'/'N', dates as sortable text (the empty date as NULL), enums as numbers.</summary>
		internal static object ToDb(object value)
		{
			if (value == null || value is DBNull) return null;
			if (value is bool) return (bool)value ? "Y" : "N";
			if (value is char) return value.ToString();
			if (value is DateTime)
				return (DateTime)value == NullDefault.DateTimeDefault ? null : ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
			if (value is Enum) return Convert.ToInt32(value, CultureInfo.InvariantCulture);
			return value;
		}
	}
}
