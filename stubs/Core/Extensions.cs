// Stand-in for the portal framework (Welririx.Core.Extensions): turning a component's field values into search
// criteria. A bind is "ComponentId.Property[.Property]"; the criterion goes under another common ID (collectionBind).
using System;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web.Controls;

namespace Welririx.Core.Extensions
{
	/// <summary>Builds the criterion for the field property of source, read through componentBind, under collectionBind.</summary>
	public delegate void GetPropertyParamDelegate(Component source, SchemaTable table, string property, string componentBind, string collectionBind, DBOperativeCollection where);

	public static class ComponentExtensions
	{
		/// <summary>Adds a criterion for the component's value at bind under collectionBind: text matches the rows that
		/// start with it; a key above 1 and a set date match exactly. An empty value, a flag or "no record" adds none.</summary>
		public static void GetParam(this Component c, string bind, string collectionBind, DBOperativeCollection where)
		{
			string[] path = bind.Split(new[] { '.' }, 2);
			object value = path.Length < 2 ? null : GridState.ValueAt(c, path[1]);
			string family = c.GetType().Namespace.Substring(c.GetType().Namespace.LastIndexOf('.') + 1);
			if (value is string && ((string)value).Trim().Length > 0)
				where.Add(new IDOperativeByCommonID(family, collectionBind, ComparisonOperator.StartsWith, ((string)value).Trim()));
			else if ((value is int && (int)value > NullDefault.IntDefault) || (value is DateTime && (DateTime)value != NullDefault.DateTimeDefault))
				where.Add(new IDOperativeByCommonID(family, collectionBind, value));
		}

		/// <summary>The same, with the criterion built by propertyParam from the bind's last property and the component
		/// that holds it (the one the bind leads to: Contact.Identity.LastName gives the contact's identity).</summary>
		public static void GetParam(this Component c, string bind, string collectionBind, DBOperativeCollection where, GetPropertyParamDelegate propertyParam)
		{
			string[] path = bind.Split('.');
			var source = (path.Length > 2 ? GridState.ValueAt(c, string.Join(".", path, 1, path.Length - 2)) : c) as Component ?? c;
			propertyParam(source, source.GetTheSchemaTable(), path[path.Length - 1], bind, collectionBind, where);
		}
	}

	public static class ComponentUtils
	{
		/// <summary>Adds a criterion for the source's stored value of column under collectionBind (text: starts with);
		/// none when the column is unknown or its value empty.</summary>
		public static void AddInputParam(Component source, SchemaColumn column, string family, string collectionBind, DBOperativeCollection where)
		{
			object value = column == null || column.Name == null ? null : source.GetDataValue(column.Name);
			if (value is string ? ((string)value).Trim().Length > 0 : value != null && !(value is bool))
				where.Add(new IDOperativeByCommonID(family, collectionBind, value is string ? ComparisonOperator.StartsWith : ComparisonOperator.Equal,
					value is string ? ((string)value).Trim() : value));
		}
	}
}
