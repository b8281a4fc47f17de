// Stand-in for the portal framework (Welririx.UI.Web.Controls): moves values between bound controls and the
// components in the applet's CompList. A Bind names the CompList id, then properties: "Identity.LastName",
// "Contact.ContactType.Code".
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Welririx.Core;

namespace Welririx.UI.Web.Controls
{
	internal static class Binding
	{
		/// <summary>The object that holds the last property of the bind, and that property; null when there is none.</summary>
		public static Tuple<object, PropertyInfo> Resolve(AppletRecord record, string bind)
		{
			if (string.IsNullOrEmpty(bind))
				return null;
			string[] path = bind.Split(new[] { '.' }, 2);
			return path.Length < 2 ? null : Resolve(record.CompList.GetByID(path[0]), path[1]);
		}

		/// <summary>The same for a property path from an object.</summary>
		public static Tuple<object, PropertyInfo> Resolve(object target, string properties)
		{
			string[] path = ("." + properties).Split('.');
			for (int i = 1; target != null && i < path.Length; i++)
			{
				PropertyInfo property = target.GetType().GetProperty(path[i], BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
				if (property == null)
					return null;
				if (i == path.Length - 1)
					return Tuple.Create(target, property);
				target = property.GetValue(target, null);
			}
			return null;
		}

		/// <summary>The property's value as a control shows it: text, or a bool for a check box.</summary>
		public static object Pull(AppletRecord record, string bind, bool flag)
		{
			Tuple<object, PropertyInfo> bound = Resolve(record, bind);
			object value = bound.Item2.GetValue(bound.Item1, null);
			if (flag)
				return value is bool && (bool)value;
			if (value is DateTime)
				return (DateTime)value == NullDefault.DateTimeDefault ? "" : ((DateTime)value).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
			return Converter.CastToString(value);
		}

		/// <summary>Sets the property from a control's value; what does not convert to its type leaves it as it was.</summary>
		public static void Push(AppletRecord record, string bind, object value)
		{
			Set(Resolve(record, bind), value);
		}

		/// <summary>Sets the property at the end of the path from the target, converted as Push does.</summary>
		public static void Set(object target, string properties, object value)
		{
			Set(Resolve(target, properties), value);
		}

		private static void Set(Tuple<object, PropertyInfo> bound, object value)
		{
			if (bound == null || value == null || !bound.Item2.CanWrite)
				return;
			Type type = bound.Item2.PropertyType;
			string text = Convert.ToString(value, CultureInfo.InvariantCulture).Trim();
			object converted;
			DateTime date;
			if (type == typeof(string))
				converted = text;
			else if (type == typeof(bool))
				converted = value is bool ? value : (object)text.Equals("true", StringComparison.OrdinalIgnoreCase);
			else if (type == typeof(DateTime))
				converted = value is DateTime ? value : text.Length == 0 ? NullDefault.DateTimeDefault
					: DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? (object)date : null;
			else if (type.IsEnum)
				converted = Enum.GetNames(type).FirstOrDefault(n => n.Equals(text, StringComparison.OrdinalIgnoreCase)) == null ? null : Enum.Parse(type, text, true);
			else if (type == typeof(int) && value is int)
				converted = value;
			else if (type == typeof(int))
				converted = Converter.CastToInt(text);
			else if (type == typeof(long))
				converted = Converter.CastToLong(text);
			else
				converted = null;
			if (converted != null)
				bound.Item2.SetValue(bound.Item1, converted, null);
		}
	}
}
