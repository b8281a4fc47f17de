// Stand-in for the portal framework (Welririx.Core.Business, Welririx.Core.Business.Enhancements): what a component
// knows of its edits. The values it had when it was last loaded, added, stored or cleared are kept; a field counts as dirty while
// its value differs from that one. Setting a field to the value it had, or an empty field to empty ("" for nothing,
// false for an unset flag), is no edit, so a form that pushes back every box it shows makes only what was typed dirty.
// The agency children of a component are the components its link columns point at (a contact's identity and type).
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using Welririx.Core.Business.Enhancements;
using Welririx.Core.Data;

namespace Welririx.Core.Business.Enhancements
{
	/// <summary>A component that extends the record linking to it: its edits are edits of that record.</summary>
	public interface IEnhancedComponent
	{
	}
}

namespace Welririx.Core.Business
{
	/// <summary>The stored side of a component: how many of its fields were changed since it was loaded or cleared.</summary>
	public class ComponentDataStore
	{
		internal ComponentDataStore(int dirtyCount)
		{
			DirtyCount = dirtyCount;
		}

		public int DirtyCount { get; private set; }
	}

	public partial interface IComponent
	{
		ComponentDataStore UnderlyingDataStore { get; }

		/// <summary>The linked components in use, of the given type (all of them for null).</summary>
		IComponent[] GetAgencyChildren(Type childType);

		/// <summary>Lets go of the linked components; they are read again, by the keys then stored, on next use.</summary>
		Result ClearAgencyChildren();
	}

	public abstract partial class Component
	{
		private Hashtable asLoaded = new Hashtable();

		public ComponentDataStore UnderlyingDataStore
		{
			get { return new ComponentDataStore(values.Keys.Cast<object>().Union(asLoaded.Keys.Cast<object>()).Count(c => !SameValue(values[c], asLoaded[c]))); }
		}

		public IComponent[] GetAgencyChildren(Type childType)
		{
			return references.Values.OfType<IComponent>().Where(c => childType == null || childType.IsInstanceOfType(c)).ToArray();
		}

		public Result ClearAgencyChildren()
		{
			references.Clear();
			return Result.Success;
		}

		/// <summary>The values now stand as loaded: no field is dirty.</summary>
		private void KeepAsLoaded()
		{
			asLoaded = (Hashtable)values.Clone();
		}

		private static bool SameValue(object first, object second)
		{
			if (first is bool || second is bool)
				return IsSet(first) == IsSet(second);
			return AsStored(first) == AsStored(second);
		}

		private static bool IsSet(object flag)
		{
			return flag is bool ? (bool)flag : "Y".Equals(flag);
		}

		private static string AsStored(object value)
		{
			return Convert.ToString(QueryBuilder.ToDb(value), CultureInfo.InvariantCulture) ?? "";
		}
	}

	public abstract partial class ComponentCollection<T>
	{
		/// <summary>A collection counts its items that have dirty fields.</summary>
		public ComponentDataStore UnderlyingDataStore
		{
			get { return new ComponentDataStore(items.Count(i => i.UnderlyingDataStore.DirtyCount > 0)); }
		}

		/// <summary>The items of a collection are its agency children.</summary>
		public IComponent[] GetAgencyChildren(Type childType)
		{
			return items.Where(i => childType == null || childType.IsInstanceOfType(i)).Cast<IComponent>().ToArray();
		}

		public Result ClearAgencyChildren()
		{
			foreach (T item in items)
				item.ClearAgencyChildren();
			return Result.Success;
		}
	}
}
