// Stand-in for the portal framework (Welririx.Core): the server application's services (dates, component factory,
// local strings, system configuration), with its settings read from the web application's appSettings.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web.Hosting;
using Welririx.Core.AccessControl;

namespace Welririx.Core
{
	public static class ServerApplication
	{
		private static NameValueCollection settings;
		private static readonly Localizer strings = new Localizer();
		private static readonly SysConfig.SystemConfiguration sysConfig = new SysConfig.SystemConfiguration();

		/// <summary>The portal's settings: a copy of appSettings that a test may change.</summary>
		public static NameValueCollection Settings
		{
			get
			{
				if (settings == null)
					settings = new NameValueCollection(ConfigurationManager.AppSettings);
				return settings;
			}
		}

		/// <summary>A path below the web application's folder (the setting AppRoot where no web application hosts the code).</summary>
		public static string MapPath(string relativePath)
		{
			string root = HostingEnvironment.IsHosted ? HostingEnvironment.ApplicationPhysicalPath
				: (Settings["AppRoot"] ?? AppDomain.CurrentDomain.BaseDirectory);
			return Path.GetFullPath(Path.Combine(root, relativePath));
		}

		public static DateTime GetDateToday() { return DateTime.Today; }

		public static DateTime GetDateNow() { return DateTime.Now; }

		public static object NewComponent(string moniker, object reserved, IAccessUser user)
		{
			return NewComponent(moniker, user);
		}

		public static object NewComponent(string moniker, IAccessUser user)
		{
			return Activator.CreateInstance(TypeResolver.Resolve(moniker, null));
		}

		public static T NewComponent<T>()
		{
			return (T)Activator.CreateInstance(TypeResolver.Implementation(typeof(T)));
		}

		public static Localizer Strings { get { return strings; } }

		public static SysConfig.SystemConfiguration SysConfig { get { return sysConfig; } }
	}

	/// <summary>Texts of the applets, read from App_Data/Strings.txt: a [ClassName] line opens a class's section,
	/// then Key=Text lines; {0}, {1} take arguments. A key a class lacks is looked up in its base classes.</summary>
	public class Localizer
	{
		private Dictionary<string, string> texts;
		private DateTime loadedStamp;

		public Result LoadLocalString(ref string value, object owner, string key, params string[] args)
		{
			value = LoadLocalString(key, owner, args);
			return Result.Success;
		}

		public string LoadLocalString(string key, object owner)
		{
			return LoadLocalString(key, owner, null);
		}

		internal string LoadLocalString(string key, object owner, string[] args)
		{
			Dictionary<string, string> table = Texts();
			string text = null;
			for (Type type = owner as Type ?? (owner == null ? null : owner.GetType()); type != null && text == null; type = type.BaseType)
				table.TryGetValue(type.Name + "." + key, out text);
			if (text == null)
				text = key;
			return args != null && args.Length > 0 ? string.Format(text, args) : text;
		}

		private Dictionary<string, string> Texts()
		{
			string path = ServerApplication.MapPath(Path.Combine("App_Data", "Strings.txt"));
			DateTime stamp = File.Exists(path) ? File.GetLastWriteTimeUtc(path) : DateTime.MinValue;
			if (texts == null || stamp != loadedStamp)
			{
				var table = new Dictionary<string, string>();
				string section = "";
				if (File.Exists(path))
					foreach (string raw in File.ReadAllLines(path))
					{
						string line = raw.Trim();
						if (line.Length == 0 || line.StartsWith("#")) continue;
						if (line.StartsWith("[") && line.EndsWith("]"))
							section = line.Substring(1, line.Length - 2).Trim();
						else if (line.IndexOf('=') > 0)
							table[section + "." + line.Substring(0, line.IndexOf('=')).Trim()] = line.Substring(line.IndexOf('=') + 1).Trim();
					}
				texts = table;
				loadedStamp = stamp;
			}
			return texts;
		}
	}

	/// <summary>Finds the class a moniker (full type name) or an interface names, in the loaded assemblies or in the
	/// assembly named after the moniker's namespace.</summary>
	internal static class TypeResolver
	{
		private static readonly Dictionary<string, Type> cache = new Dictionary<string, Type>();

		/// <summary>An unqualified moniker is looked up in the namespace of the code that asks for it.</summary>
		public static Type Resolve(string moniker, string callerNamespace)
		{
			lock (cache)
			{
				Type type;
				if (cache.TryGetValue(callerNamespace + "|" + moniker, out type))
					return type;
				type = Find(moniker);
				if (type == null && moniker.IndexOf('.') < 0 && callerNamespace != null)
					type = Find(callerNamespace + "." + moniker);
				if (type == null)
					throw new TypeLoadException("No class answers to the moniker '" + moniker + "'.");
				cache[callerNamespace + "|" + moniker] = type;
				return type;
			}
		}

		public static Type Implementation(Type contract)
		{
			if (!contract.IsInterface && !contract.IsAbstract)
				return contract;
			string name = contract.Namespace + "." + (contract.IsInterface && contract.Name.StartsWith("I") ? contract.Name.Substring(1) : contract.Name);
			Type type = Find(name);
			if (type != null && contract.IsAssignableFrom(type))
				return type;
			type = AllTypes().FirstOrDefault(t => contract.IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface);
			if (type == null)
				throw new TypeLoadException("No class implements " + contract.FullName + ".");
			return type;
		}

		public static IEnumerable<Type> AllTypes()
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = assembly.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
				foreach (Type t in types)
					yield return t;
			}
		}

		private static Type Find(string fullName)
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type type = assembly.GetType(fullName, false);
				if (type != null) return type;
			}
			// The module's assembly is named after its namespace; load it if nothing has yet.
			for (int dot = fullName.LastIndexOf('.'); dot > 0; dot = fullName.LastIndexOf('.', dot - 1))
			{
				try
				{
					Type type = Assembly.Load(fullName.Substring(0, dot)).GetType(fullName, false);
					if (type != null) return type;
				}
				catch (IOException) { }
				catch (BadImageFormatException) { }
			}
			return null;
		}
	}
}

namespace Welririx.Core.SysConfig
{
	/// <summary>The system configuration; the phone patterns come from the settings PhoneAreaPattern,
	/// PhonePrefixPattern, PhoneSuffixPattern and PhoneExtensionPattern.</summary>
	public class SystemConfiguration
	{
		private readonly ConfigurationValues config = new ConfigurationValues();

		/// <summary>Whether applets publish messages about what they validate (the setting ContextPublishing).</summary>
		public bool IsContextPublishingEnabled { get { return "true".Equals(ServerApplication.Settings["ContextPublishing"], StringComparison.OrdinalIgnoreCase); } }

		public ConfigurationValues Config { get { return config; } }
	}

	public class ConfigurationValues
	{
		private readonly CultureSettings cultureInfo = new CultureSettings();

		public CultureSettings CultureInfo { get { return cultureInfo; } }
	}

	public class CultureSettings
	{
		public string PhoneAreaPattern { get { return ServerApplication.Settings["PhoneAreaPattern"] ?? ""; } }

		public string PhonePrefixPattern { get { return ServerApplication.Settings["PhonePrefixPattern"] ?? ""; } }

		public string PhoneSuffixPattern { get { return ServerApplication.Settings["PhoneSuffixPattern"] ?? ""; } }

		public string PhoneExtensionPattern { get { return ServerApplication.Settings["PhoneExtensionPattern"] ?? ""; } }
	}
}
