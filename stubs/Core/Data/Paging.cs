// Stand-in for the portal framework (Welririx.Core.Data.Paging): paged result sets. The stand-in reads every row of a
// result at once, so no further page is ever loaded and AfterPage is never raised.
using System;
using System.Collections.Generic;
using System.Data;

namespace Welririx.Core.Data.Paging
{
	/// <summary>The result of a query: its tables, each a DataTablePager.</summary>
	public class DataSetPager
	{
		private readonly List<DataTablePager> tables = new List<DataTablePager>();

		public IList<DataTablePager> Tables { get { return tables; } }
	}

	/// <summary>A page of rows. Reading the rows would load the next page while auto-paging is on.</summary>
	[Serializable]
	public class DataTablePager : DataTable
	{
		private bool autoPage = true;

		/// <summary>Raised after another page is loaded.</summary>
		public event EventHandler<PagerEventArgs> AfterPage;

		public void DisableAutoPage()
		{
			autoPage = false;
		}

		public void EnableAutoPage()
		{
			autoPage = true;
		}

		/// <summary>Marks the rows as unchanged.</summary>
		public void SetClean()
		{
			AcceptChanges();
		}
	}

	public class PagerEventArgs : EventArgs
	{
		public PagerEventArgs(object pager)
		{
			Pager = pager;
		}

		public object Pager { get; private set; }
	}
}
