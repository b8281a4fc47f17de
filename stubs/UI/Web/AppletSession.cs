// Stand-in for the portal framework (Welririx.UI.Web): the applets of one browser session. It creates applets by
// moniker, keeps each instance's state, components and control values, runs the lifecycle, calls the InitView
// overload that fits the arguments, fires rules by name, and closes children back into their parent's callback.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Web;
using Welririx.Core;
using Welririx.Core.Collections;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web
{
	/// <summary>What the portal keeps of one applet instance between requests.</summary>
	internal sealed class AppletRecord
	{
		public AppletRecord(string id, Type type, string parentId, string callback)
		{
			Id = id;
			Type = type;
			ParentId = parentId;
			Callback = callback;
		}

		public readonly string Id, ParentId, Callback;
		public readonly Type Type;
		public readonly Hashtable State = new Hashtable();
		public readonly ComponentList CompList = new ComponentList();
		/// <summary>Control values by control id: strings, bools, GridStates.</summary>
		public readonly Hashtable ControlValues = new Hashtable(StringComparer.Ordinal);
		/// <summary>Attributes set by commands, by control id and attribute name.</summary>
		public readonly Dictionary<string, Hashtable> Attributes = new Dictionary<string, Hashtable>();
		public readonly List<string> Messages = new List<string>();
		/// <summary>The view url each container (a tab, a user control container) of the view shows.</summary>
		public readonly Dictionary<string, string> Hosted = new Dictionary<string, string>();
		public List<string> ControlIds = new List<string>();
		public string ViewUrl, Title, LoadedView, SourceId, Question, QuestionCallback, ActiveTab;
		public string[] Answers;
		public bool Closed, EditMode;
		/// <summary>Shown inside a container of its host's view, not on a page of its own.</summary>
		public bool Contained;

		public Hashtable AttributesOf(string controlId)
		{
			Hashtable table;
			if (!Attributes.TryGetValue(controlId, out table))
				Attributes[controlId] = table = new Hashtable(StringComparer.OrdinalIgnoreCase);
			return table;
		}
	}

	public sealed class AppletSession
	{
		private const string SessionKey = "Welririx.Portal";
		private static readonly AppletSession detached = new AppletSession();
		private readonly Dictionary<string, AppletRecord> records = new Dictionary<string, AppletRecord>();
		private int counter;

		/// <summary>The session of the current web request (one shared session where no request runs).</summary>
		public static AppletSession Current
		{
			get
			{
				HttpContext http = HttpContext.Current;
				if (http == null || http.Session == null)
					return detached;
				var session = http.Session[SessionKey] as AppletSession;
				if (session == null)
					http.Session[SessionKey] = session = new AppletSession();
				return session;
			}
		}

		/// <summary>The virtual folder of the module's views ("" at the site's root).</summary>
		internal static string PagePath
		{
			get { return HttpRuntime.AppDomainAppVirtualPath == null ? "" : HttpRuntime.AppDomainAppVirtualPath.TrimEnd('/'); }
		}

		/// <summary>The page of this request, if any.</summary>
		internal Controls.Page LivePage { get; set; }

		/// <summary>The applet whose code runs now; commands go to it.</summary>
		internal VisualApplet Running { get; private set; }

		/// <summary>The id of the applet whose view is to be shown next, when a request opened or closed one.</summary>
		internal string NextView { get; set; }

		internal string RootId { get; set; }

		/// <summary>Creates an applet: SetDefaultValues, the InitView overload that fits the arguments, SaveStateSettings.</summary>
		public VisualApplet Open(string moniker, VisualApplet parent, EventDelegate callback, object[] args, out Result result)
		{
			return Open(moniker, parent, callback, args, "InitView", out result);
		}

		/// <summary>The same, with the entry point named (InitViewEx for an applet contained in a page).</summary>
		internal VisualApplet Open(string moniker, VisualApplet parent, EventDelegate callback, object[] args, string entry, out Result result)
		{
			Type type = TypeResolver.Resolve(moniker, parent == null ? null : parent.GetType().Namespace);
			string callbackName = callback != null && callback.Target == parent && parent != null ? callback.Method.Name : null;
			var record = new AppletRecord("a" + (++counter), type, parent == null ? null : parent.Record.Id, callbackName);
			records[record.Id] = record;
			VisualApplet applet = Attach(record);
			result = Run(applet, () =>
			{
				Result r = applet.CallSetDefaultValues();
				r += InitView(applet, entry, args ?? new object[0]);
				if (record.ViewUrl == null)
					record.ViewUrl = applet.ViewUrl;
				Save(applet);
				return r;
			});
			return applet;
		}

		/// <summary>The applet with this id as it was left (RetrieveStateSettings has run); null once it is closed.</summary>
		public VisualApplet Restore(string id)
		{
			AppletRecord record;
			if (id == null || !records.TryGetValue(id, out record))
				return null;
			VisualApplet applet = Attach(record);
			Result result = Run(applet, applet.CallRetrieveStateSettings);
			if (result.HasFailed)
				record.Messages.Add(result.Description);
			return applet;
		}

		/// <summary>Runs a rule of the applet: the public method of that name, with no arguments, with the arguments as a
		/// params array, or with the first argument converted to its one parameter. SourceID is the raising control.</summary>
		public Result Fire(VisualApplet applet, string rule, string sourceId, params object[] args)
		{
			applet.Record.SourceId = sourceId;
			return Run(applet, () => Invoke(applet, rule, args ?? new object[0]));
		}

		/// <summary>The applet with this id: the instance this request's page shows, or else as it was left.</summary>
		internal VisualApplet Instance(string id)
		{
			VisualApplet applet = LivePage == null ? null : LivePage.Shown(id);
			return applet ?? Restore(id);
		}

		/// <summary>Saves the applet's state at the end of a request (nothing once it is closed).</summary>
		public void Save(VisualApplet applet)
		{
			if (!applet.Record.Closed)
				Run(applet, () => { applet.CallSaveStateSettings(false); return Result.Success; });
		}

		/// <summary>The record of the applet that opened this one (the shared state of a session where there is none).</summary>
		internal AppletRecord ParentOf(VisualApplet applet)
		{
			AppletRecord record;
			return applet.Record.ParentId != null && records.TryGetValue(applet.Record.ParentId, out record) ? record : applet.Record;
		}

		internal void Show(VisualApplet applet)
		{
			NextView = applet.Record.Id;
		}

		/// <summary>The page of the applet's view: of the nearest applet up its parents with a view of its own.</summary>
		internal string UrlOf(string id)
		{
			AppletRecord record;
			while (id != null && records.TryGetValue(id, out record) && (record.ViewUrl == null || record.Contained))
				id = record.ParentId;
			if (id == null || !records.TryGetValue(id, out record))
				return null;
			// A user control is shown on the host page.
			if (record.ViewUrl.EndsWith(".ascx", StringComparison.OrdinalIgnoreCase))
				return PagePath + "/Host.aspx?view=" + HttpUtility.UrlEncode(record.ViewUrl) + "&aid=" + record.Id;
			return record.ViewUrl + (record.ViewUrl.Contains("?") ? "&" : "?") + "aid=" + record.Id;
		}

		/// <summary>Closes the applet (CleanUpStateSettings), then calls the parent's callback with the values and shows
		/// the parent's view.</summary>
		internal Result Close(VisualApplet applet, object[] values)
		{
			AppletRecord record = applet.Record;
			if (record.Closed)
				return Result.Success;
			Run(applet, () => { applet.CallCleanUpStateSettings(); return Result.Success; });
			record.Closed = true;
			records.Remove(record.Id);
			if (NextView == record.Id)
				NextView = null;
			VisualApplet parent = Instance(record.ParentId);
			if (parent == null)
				return Result.Success;
			NextView = parent.Record.Id;
			Result result = Result.Success;
			if (record.Callback != null)
				result = Run(parent, () => (Result)parent.GetType().GetMethod(record.Callback, BindingFlags.Public | BindingFlags.Instance,
					null, new[] { typeof(object[]) }, null).Invoke(parent, new object[] { values }));
			Save(parent);
			return result;
		}

		private VisualApplet Attach(AppletRecord record)
		{
			var applet = (VisualApplet)Activator.CreateInstance(record.Type);
			applet.Record = record;
			applet.Host = this;
			return applet;
		}

		internal Result Run(VisualApplet applet, Func<Result> action)
		{
			VisualApplet previous = Running;
			Running = applet;
			try
			{
				return action() ?? Result.Success;
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
			finally
			{
				Running = previous;
			}
		}

		private static Result InitView(VisualApplet applet, string entry, object[] args)
		{
			try
			{
				return applet.GetType().InvokeMember(entry, BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance,
					null, applet, args) as Result ?? Result.Success;
			}
			catch (MissingMethodException)
			{
				return new Result(applet, 0, ResultSeverity.Error, applet.GetType().Name + " has no " + entry + " for (" +
					string.Join(", ", args.Select(a => a == null ? "null" : a.GetType().Name)) + ").");
			}
		}

		private static Result Invoke(VisualApplet applet, string rule, object[] args)
		{
			MethodInfo[] methods = applet.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(m => m.Name == rule).ToArray();
			MethodInfo method = methods.FirstOrDefault(m => m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(object[]));
			object[] call = null;
			if (method != null && (args.Length > 0 || !methods.Any(m => m.GetParameters().Length == 0)))
				call = new object[] { args };
			else if ((method = methods.FirstOrDefault(m => m.GetParameters().Length == 0)) != null && args.Length == 0)
				call = new object[0];
			else if ((method = methods.FirstOrDefault(m => m.GetParameters().Length == 1)) != null && args.Length > 0)
				call = new[] { Convert.ChangeType(args[0], method.GetParameters()[0].ParameterType) };
			if (call == null)
				return new Result(applet, 0, ResultSeverity.Error, applet.GetType().Name + " has no rule " + rule + ".");
			return method.Invoke(applet, call) as Result ?? Result.Success;
		}
	}
}
