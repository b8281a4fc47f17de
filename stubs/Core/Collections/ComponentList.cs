// Stand-in for the portal framework (Welririx.Core.Collections): an applet's named components (its CompList),
// kept with the applet's state so that they survive postbacks.
using System;
using System.Collections.Generic;
using Welririx.Core.Business;

namespace Welririx.Core.Collections
{
	[Serializable]
	public class ComponentList
	{
		private readonly Dictionary<string, object> components = new Dictionary<string, object>();

		/// <summary>Creates the component a moniker names and keeps it under id.</summary>
		public void Add(string moniker, string id)
		{
			components[id] = ServerApplication.NewComponent(moniker, null);
		}

		public void Add(object component, string id)
		{
			components[id] = component;
		}

		public void Add(string id, object component)
		{
			components[id] = component;
		}

		/// <summary>The component kept under id, or null.</summary>
		public IComponent GetByID(string id)
		{
			object component;
			return id != null && components.TryGetValue(id, out component) ? component as IComponent : null;
		}

		public T GetById<T>(string id)
		{
			return (T)GetByID(id);
		}

		public object this[string id]
		{
			get { object component; return id != null && components.TryGetValue(id, out component) ? component : null; }
			set { components[id] = value; }
		}
	}
}
