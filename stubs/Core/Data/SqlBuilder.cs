// Stand-in for the portal framework (Welririx.Core.Data): a query over the columns and criteria given by common ID,
// rooted at the component the first common ID names; its rows carry the DB column names (CNTCTKEY, NAMEFIRST, ...).
using System;
using System.Data;
using System.Linq;
using Welririx.Core.Data.Paging;

namespace Welririx.Core.Data
{
	public class SqlBuilder
	{
		private readonly CDBProvider provider;
		private DBOperativeCollection selects, wheres;

		public SqlBuilder(CDBProvider provider)
		{
			this.provider = provider;
			InitializeQuery();
		}

		public void InitializeQuery()
		{
			selects = new DBOperativeCollection();
			wheres = new DBOperativeCollection();
		}

		/// <summary>The columns to read: a common ID of a field, or of a whole component (all its columns).</summary>
		public void SetAllSelectColumns(DBOperativeCollection columns)
		{
			selects = columns ?? new DBOperativeCollection();
		}

		public void SetAllWhereOperatives(DBOperativeCollection where)
		{
			wheres = where ?? new DBOperativeCollection();
		}

		/// <summary>Runs the query: the key of the root component first, then the columns asked for, one row per match.
		/// criteria is the SQL condition. NoDataFound when no row matches.</summary>
		public Result ExecuteSql(out DataSetPager dsp, out string criteria)
		{
			IDOperativeByCommonID first = selects.OfType<IDOperativeByCommonID>().Concat(wheres.OfType<IDOperativeByCommonID>()).FirstOrDefault();
			if (first == null)
				throw new InvalidOperationException("The query names no component.");
			var query = new QueryBuilder(SchemaTable.Find(first.CommonId.Split('.')[0]));
			string sql = query.SelectColumns(selects, wheres, out criteria);
			var table = new DataTablePager();
			table.Merge(provider.Query(sql, query.Parameters));
			// SQLite hands whole numbers back as long; they are ints where they fit, as components read them.
			foreach (DataRow row in table.Rows)
				foreach (DataColumn column in table.Columns)
					if (row[column] is long && (long)row[column] == (int)(long)row[column])
						row[column] = (int)(long)row[column];
			table.AcceptChanges();
			dsp = new DataSetPager();
			dsp.Tables.Add(table);
			return table.Rows.Count == 0 ? Result.NoDataFound : Result.Success;
		}
	}
}
