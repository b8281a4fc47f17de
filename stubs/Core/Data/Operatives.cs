// Stand-in for the portal framework (Welririx.Core.Data): search criteria by common ID, which the data layer
// (QueryBuilder) turns into parameterised SQL.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Welririx.Core.Data
{
	/// <summary>Comparison of a common ID with a value. Several names are synonyms.</summary>
	public enum ComparisonOperator
	{
		Equal = 0,
		GreaterThan = 1,
		GreaterThanOrEqual = 2,
		GreaterThanOrEqualTo = GreaterThanOrEqual,
		GE = GreaterThanOrEqual,
		LessThanOrEqualTo = 3,
		NotEqual = 4,
		NE = NotEqual,
		Like = 5,
		StartsWith = 6,
		SBW = StartsWith,
		BeginsWithIgnoreCase = 7,
		IN = 8,
		IsNull = 12,
		Null = IsNull,
		IS = IsNull
	}

	/// <summary>How a criterion joins the ones before it.</summary>
	public enum Concatinator
	{
		None = 0,
		AND = 1,
		And = AND,
		OR = 2,
		Or = OR
	}

	/// <summary>The order rows are read in.</summary>
	public enum OrderByDirection
	{
		Ascending = 0,
		Descending = 1
	}

	/// <summary>One entry of a DBOperativeCollection: a criterion or a nested group.</summary>
	[Serializable]
	public abstract class DBOperative
	{
		public virtual object Value { get { return null; } }
	}

	/// <summary>A criterion on a common ID: a dotted path from a component (Contact.Identity.LastName). Without a
	/// value it names a column to select.</summary>
	[Serializable]
	public class IDOperativeByCommonID : DBOperative
	{
		private readonly object value;

		public IDOperativeByCommonID(string family, string commonId)
		{
			Family = family;
			CommonId = commonId;
			Operator = ComparisonOperator.Equal;
		}

		public IDOperativeByCommonID(string family, string commonId, object value) : this(family, commonId, ComparisonOperator.Equal, value) { }

		public IDOperativeByCommonID(string family, string commonId, ComparisonOperator op) : this(family, commonId, op, null) { }

		public IDOperativeByCommonID(string family, string commonId, ComparisonOperator op, object value) : this(family, commonId)
		{
			Operator = op;
			this.value = value;
		}

		public string Family { get; private set; }

		public string CommonId { get; private set; }

		public ComparisonOperator Operator { get; private set; }

		public override object Value { get { return value; } }
	}

	/// <summary>A group of criteria: inner joins the items with each other, outer joins the group to what precedes it.</summary>
	[Serializable]
	public class IDOpNestCollection : DBOperative
	{
		public IDOpNestCollection(DBOperativeCollection items, Concatinator inner, Concatinator outer)
		{
			Items = items;
			Inner = inner;
			Outer = outer;
		}

		public DBOperativeCollection Items { get; private set; }

		public Concatinator Inner { get; private set; }

		public Concatinator Outer { get; private set; }
	}

	/// <summary>A list of criteria, joined by AND unless a nested group says otherwise; also a list of columns to select.</summary>
	[Serializable]
	public class DBOperativeCollection : IEnumerable
	{
		private readonly List<DBOperative> items = new List<DBOperative>();

		public void Add(DBOperative operative)
		{
			items.Add(operative);
		}

		public int Count { get { return items.Count; } }

		public DBOperative this[int index] { get { return items[index]; } }

		public void RemoveAt(int index)
		{
			items.RemoveAt(index);
		}

		public IEnumerator GetEnumerator()
		{
			return items.GetEnumerator();
		}
	}
}
