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
	/// At its first use in a process the schema scripts App_Data/*.sql run, in name order, then the sibling
	/// modules' script (Modules.sql, embedded). While a named transaction is open on this thread, every statement
	/// on the database runs on its connection, inside it.</summary>
	[Serializable]
	public class CDBProvider
	{
		private static readonly HashSet<string> prepared = new HashSet<string>();

		/// <summary>The open transaction of each database file, on this thread.</summary>
		[ThreadStatic] private static Dictionary<string, OpenTransaction> transactions;

		private sealed class OpenTransaction
		{
			public string Name;
			public SqliteConnection Connection;
			public SqliteTransaction Transaction;
			public Action Kept = delegate { };
		}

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
					var scripts = (Directory.Exists(folder) ? Directory.GetFiles(folder, "*.sql").OrderBy(f => f, StringComparer.Ordinal) : Enumerable.Empty<string>())
						.Select(File.ReadAllText).ToList();
					using (var modules = new StreamReader(typeof(CDBProvider).Assembly.GetManifestResourceStream("Welririx.Modules.sql")))
						scripts.Add(modules.ReadToEnd());
					foreach (string script in scripts)
						using (var command = new SqliteCommand(script, connection))
							command.ExecuteNonQuery();
				}
			}
			return connection;
		}

		private OpenTransaction Current
		{
			get
			{
				OpenTransaction open = null;
				if (transactions != null) transactions.TryGetValue(DatabasePath, out open);
				return open;
			}
		}

		/// <summary>Opens the transaction called name. One its caller left open (never committed or rolled back)
		/// is rolled back first.</summary>
		public Result BeginTransaction(string name)
		{
			if (Current != null)
				End(Current.Name, false);
			SqliteConnection connection = Open();
			if (transactions == null) transactions = new Dictionary<string, OpenTransaction>();
			transactions[DatabasePath] = new OpenTransaction { Name = name, Connection = connection, Transaction = connection.BeginTransaction(true) };
			return Result.Success;
		}

		/// <summary>Commits the open transaction called name; an error when none by that name is open.</summary>
		public Result CommitTransaction(string name)
		{
			return End(name, true);
		}

		/// <summary>Undoes the open transaction called name; nothing to do when none by that name is open.</summary>
		public Result RollBackTransaction(string name)
		{
			return End(name, false);
		}

		private Result End(string name, bool commit)
		{
			OpenTransaction open = Current;
			if (open == null || open.Name != name)
				return commit ? new Result(this, 0, ResultSeverity.Error, "No transaction called '" + name + "' is open.") : Result.Success;
			transactions.Remove(DatabasePath);
			using (open.Connection)
			using (open.Transaction)
			{
				if (commit) open.Transaction.Commit();
				else open.Transaction.Rollback();
			}
			if (commit) open.Kept();
			return Result.Success;
		}

		/// <summary>Runs kept once what was just stored is kept: when the open transaction commits, or at once when none is open.</summary>
		internal void WhenKept(Action kept)
		{
			if (Current == null) kept();
			else Current.Kept += kept;
		}

		/// <summary>Runs work on the open transaction's connection, or on a connection of its own (and no transaction).</summary>
		private T Run<T>(Func<SqliteConnection, SqliteTransaction, T> work)
		{
			OpenTransaction open = Current;
			if (open != null)
				return work(open.Connection, open.Transaction);
			using (SqliteConnection connection = Open())
				return work(connection, null);
		}

		internal DataTable Query(string sql, IList<object> parameters)
		{
			return Run((connection, transaction) =>
			{
				using (SqliteCommand command = Command(connection, transaction, sql, parameters))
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
			});
		}

		/// <summary>Inserts a row under a new key: one more than the largest, and at least 1000, since lower keys mean
		/// "no record" or a row not saved yet. Returns the key.</summary>
		internal int Insert(string table, string keyColumn, IDictionary values)
		{
			return Run((connection, open) =>
			{
				using (SqliteTransaction own = open == null ? connection.BeginTransaction() : null)
				{
					SqliteTransaction transaction = open ?? own;
					object largest;
					using (SqliteCommand command = Command(connection, transaction, "SELECT MAX(" + keyColumn + ") FROM " + table, new object[0]))
						largest = command.ExecuteScalar();
					int key = Math.Max(largest == null || largest is DBNull ? 0 : Convert.ToInt32(largest) + 1, 1000);
					List<string> names = values.Keys.Cast<string>().Where(n => n != keyColumn).Concat(new[] { keyColumn }).ToList();
					List<object> parameters = names.Select(n => n == keyColumn ? key : QueryBuilder.ToDb(values[n])).ToList();
					string sql = "INSERT INTO " + table + " (" + string.Join(", ", names) + ") VALUES ("
						+ string.Join(", ", names.Select((n, i) => "@p" + i)) + ")";
					using (SqliteCommand command = Command(connection, transaction, sql, parameters))
						command.ExecuteNonQuery();
					if (own != null) own.Commit();
					return key;
				}
			});
		}

		/// <summary>Writes values to the row whose key column holds key; returns the number of rows changed.</summary>
		internal int Update(string table, string keyColumn, object key, IDictionary values)
		{
			List<string> names = values.Keys.Cast<string>().Where(n => n != keyColumn).ToList();
			List<object> parameters = names.Select(n => QueryBuilder.ToDb(values[n])).Concat(new[] { key }).ToList();
			string sql = "UPDATE " + table + " SET " + string.Join(", ", names.Select((n, i) => n + " = @p" + i))
				+ " WHERE " + keyColumn + " = @p" + names.Count;
			// With nothing to change, the row is only looked for.
			return Execute(names.Count > 0 ? sql : "UPDATE " + table + " SET " + keyColumn + " = " + keyColumn + " WHERE " + keyColumn + " = @p0", parameters);
		}

		/// <summary>Deletes the row whose key column holds key; returns the number of rows deleted.</summary>
		internal int Delete(string table, string keyColumn, object key)
		{
			return Execute("DELETE FROM " + table + " WHERE " + keyColumn + " = @p0", new[] { key });
		}

		private int Execute(string sql, IList<object> parameters)
		{
			return Run((connection, transaction) =>
			{
				using (SqliteCommand command = Command(connection, transaction, sql, parameters))
					return command.ExecuteNonQuery();
			});
		}

		private static SqliteCommand Command(SqliteConnection connection, SqliteTransaction transaction, string sql, IList<object> parameters)
		{
			var command = new SqliteCommand(sql, connection, transaction);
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

		/// <summary>The key column, then the selected fields (each named by its DB column; a component's common ID selects
		/// all its columns), of each distinct match; condition is the WHERE text.</summary>
		public string SelectColumns(DBOperativeCollection selects, DBOperativeCollection where, out string condition)
		{
			bool all = selects.OfType<IDOperativeByCommonID>().Any(s => s.CommonId == root.Name);
			var columns = new List<string> { all ? "t0.*" : "t0." + root.Key.Name };
			var names = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { root.Key.Name };
			foreach (IDOperativeByCommonID select in selects.OfType<IDOperativeByCommonID>().Where(s => s.CommonId != root.Name))
			{
				string column = Column(select.CommonId), name = column.Substring(column.LastIndexOf('.') + 1);
				if (names.Add(name))
					columns.Add(column + " AS " + name);
			}
			condition = where == null ? "" : Condition(where, Concatinator.AND);
			return "SELECT DISTINCT " + string.Join(", ", columns) + " FROM " + root.TableName + " t0" + joins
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
					return column.Expression != null ? string.Format(column.Expression, alias) : alias + "." + column.Name;
				if (column.Target == null)
					throw new ArgumentException("'" + segments[i] + "' in '" + commonId + "' does not lead to another component.");
				SchemaTable target = SchemaTable.Find(column.Target);
				path += "." + column.CommonId;
				string next;
				if (!aliases.TryGetValue(path, out next))
				{
					next = "t" + (aliases.Count + 1);
					aliases[path] = next;
					if (column.ChildLink != null) // a criterion on a child row: some child row matches
						joins.Append(" JOIN " + target.TableName + " " + next + " ON " + next + "." + target.Columns.GetByCommonId(column.ChildLink).Name + " = " + alias + "." + table.Key.Name);
					else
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
