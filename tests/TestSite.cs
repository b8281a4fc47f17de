using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;
using Mono.Data.Sqlite;

namespace Welririx.Resources.Tests
{
	/// <summary>A copy of the web root (pages, settings, App_Data scripts, bin) in a temporary folder, with its own
	/// database holding the rows of Seed, served in process by ASP.NET.</summary>
	public sealed class TestSite : IDisposable
	{
		/// <summary>Where the test assembly was built (not a shadow copy).</summary>
		private static readonly string AssemblyPath = new Uri(typeof(TestSite).Assembly.CodeBase).LocalPath;

		public static readonly string Source = FindSource();

		public TestSite() : this("")
		{
		}

		/// <summary>A site whose user lacks the access rights given (comma-separated).</summary>
		internal TestSite(string deniedRights)
		{
			Root = Path.Combine(Path.GetTempPath(), "welririx-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(Root, "bin"));
			Directory.CreateDirectory(Path.Combine(Root, "App_Data"));
			foreach (string file in Directory.GetFiles(Source).Where(f => f.EndsWith(".aspx") || f.EndsWith(".ascx") || f.EndsWith(".config")))
				File.Copy(file, Path.Combine(Root, Path.GetFileName(file)));
			string config = Path.Combine(Root, "web.config");
			File.WriteAllText(config, File.ReadAllText(config).Replace("key=\"DeniedRights\" value=\"\"", "key=\"DeniedRights\" value=\"" + deniedRights + "\""));
			foreach (string file in Directory.GetFiles(Path.Combine(Source, "App_Data")).Where(f => !f.EndsWith(".db")))
				File.Copy(file, Path.Combine(Root, "App_Data", Path.GetFileName(file)));
			foreach (string file in Directory.GetFiles(Path.GetDirectoryName(AssemblyPath), "*.dll"))
				File.Copy(file, Path.Combine(Root, "bin", Path.GetFileName(file)));
			Seed(Path.Combine(Root, "App_Data", "welririx.db"));
			// Mono's file watcher reports the copies above as changes and restarts the application, losing sessions.
			Environment.SetEnvironmentVariable("MONO_MANAGED_WATCHER", "disabled");
			Host = (WebHost)ApplicationHost.CreateApplicationHost(typeof(WebHost), "/", Root);
		}

		public string Root { get; private set; }

		internal WebHost Host { get; private set; }

		/// <summary>Creates the module's tables in a new database and puts in the identities and contacts the tests search.</summary>
		public static void Seed(string database)
		{
			using (var connection = new SqliteConnection("Data Source=" + database))
			{
				connection.Open();
				string sql = File.ReadAllText(Path.Combine(Source, "App_Data", "Resources.sql")) + @"
					INSERT INTO CONTACTIDENTITY (IDKEY, NAMELAST, NAMEFIRST, NAMEMID, ISCONTRACTOR, CONTRACTORID, EXPIREDATE) VALUES
						(1000, 'Smith', 'John', 'Q', 'Y', 'C-100', NULL),
						(1001, 'Smithers', 'Wayland', '', 'Y', 'C-200', '2999-12-31 00:00:00'),
						(1002, 'Smith', 'Jane', '', 'N', '', NULL),
						(1003, 'Smithson', 'Old', '', 'Y', 'C-300', '2020-01-01 00:00:00'),
						(1004, 'Sm_th', 'Under', '', 'Y', 'C-400', NULL);
					INSERT INTO CONTACT (CNTCTKEY, IDKEY, CITY, STATE, POSTALCODE, DAYPHONE, EXPIREDATE) VALUES
						(1000, 1000, 'Springfield', 'IL', '62701', '2175550100', NULL),
						(1001, 1001, 'Shelbyville', 'IL', '62565', '2175550111', NULL),
						(1002, 1002, 'Springfield', 'IL', '62701', '2175550122', NULL),
						(1003, 1003, 'Springfield', 'IL', '62701', '2175550133', NULL),
						(1004, 1000, 'Chicago', 'IL', '60601', '3125550144', '2020-06-30 00:00:00'),
						(1005, 1004, 'Peoria', 'IL', '61602', '3095550155', NULL);";
				using (var command = new SqliteCommand(sql, connection))
					command.ExecuteNonQuery();
			}
		}

		/// <summary>Runs SQL on the site's database: the first value of the first row.</summary>
		public object Query(string sql)
		{
			using (var connection = new SqliteConnection("Data Source=" + Path.Combine(Root, "App_Data", "welririx.db")))
			using (var command = new SqliteCommand(sql, connection))
			{
				connection.Open();
				return command.ExecuteScalar();
			}
		}

		public void Dispose()
		{
			try { Directory.Delete(Root, true); } catch (IOException) { }
		}

		private static string FindSource()
		{
			for (string folder = Path.GetDirectoryName(AssemblyPath); folder != null; folder = Path.GetDirectoryName(folder))
				if (File.Exists(Path.Combine(folder, "src", "web.config")))
					return Path.Combine(folder, "src");
			throw new DirectoryNotFoundException("src/web.config is not above the test assembly.");
		}
	}

	/// <summary>Runs requests inside the web application's domain.</summary>
	public sealed class WebHost : MarshalByRefObject
	{
		public string[] Send(string method, string path, string query, string body, string cookie)
		{
			var output = new StringWriter();
			var request = new Request(path.TrimStart('/'), query, output, method, body, cookie);
			HttpRuntime.ProcessRequest(request);
			return new[] { request.Status.ToString(), request.Location, request.Cookie, output.ToString() };
		}

		public override object InitializeLifetimeService() { return null; }

		private sealed class Request : SimpleWorkerRequest
		{
			private readonly string method, cookie;
			private readonly byte[] body;

			public Request(string page, string query, TextWriter output, string method, string body, string cookie) : base(page, query, output)
			{
				this.method = method;
				this.body = Encoding.UTF8.GetBytes(body ?? "");
				this.cookie = cookie;
				Status = 200;
			}

			public int Status;
			public string Location, Cookie;

			public override string GetHttpVerbName() { return method; }

			public override string GetKnownRequestHeader(int index)
			{
				if (index == HeaderCookie) return cookie;
				if (index == HeaderContentType && method == "POST") return "application/x-www-form-urlencoded";
				if (index == HeaderContentLength && method == "POST") return body.Length.ToString();
				return base.GetKnownRequestHeader(index);
			}

			public override byte[] GetPreloadedEntityBody() { return body; }

			public override bool IsEntireEntityBodyIsPreloaded() { return true; }

			public override void SendStatus(int statusCode, string statusDescription) { Status = statusCode; }

			public override void SendKnownResponseHeader(int index, string value)
			{
				if (index == HeaderLocation) Location = value;
				if (index == HeaderSetCookie) Cookie = value.Split(';')[0];
			}

			public override void SendUnknownResponseHeader(string name, string value)
			{
				if (name.Equals("Set-Cookie", StringComparison.OrdinalIgnoreCase)) Cookie = value.Split(';')[0];
			}
		}
	}

	/// <summary>A browser with its own session: it follows redirects and posts forms with the fields a page shows.</summary>
	public sealed class Browser
	{
		private readonly TestSite site;
		private string cookie;

		public Browser(TestSite site)
		{
			this.site = site;
		}

		public string Url { get; private set; }

		public string Html { get; private set; }

		/// <summary>Opens the identity editor from the start page: on the identity of the key, or on a new one for
		/// null, and on the tab, where one is given.</summary>
		public Browser OpenIdentity(string identityKey, string tab = null)
		{
			Get("/Default.aspx");
			if (identityKey == null)
				Submit("NewIdentity");
			else
				Submit("OpenIdentity", "OpenIdentity$0", identityKey);
			if (!Url.Contains("/BrowserUpdateIdentity.aspx"))
				throw new InvalidOperationException("The identity editor did not open: " + Url);
			if (tab != null)
				Submit(tab);
			return this;
		}

		public string Get(string url)
		{
			return Send("GET", url, null);
		}

		/// <summary>Posts the form of the current page with its fields as shown, changed by the given values
		/// (null unticks a check box), and the button whose value is source; the page must show that button.</summary>
		public string Submit(string source, params string[] nameValuePairs)
		{
			if (source != null && !Html.Contains("value=\"" + HttpUtility.HtmlAttributeEncode(source) + "\""))
				throw new InvalidOperationException("The page shows no " + source + ".");
			return Forge(source, nameValuePairs);
		}

		/// <summary>Posts as Submit does, with a button the page need not show, as a forged request would.</summary>
		public string Forge(string source, params string[] nameValuePairs)
		{
			var fields = Fields();
			for (int i = 0; i < nameValuePairs.Length; i += 2)
				fields[nameValuePairs[i]] = nameValuePairs[i + 1];
			if (source != null)
				fields["__source"] = source;
			return Send("POST", Url, string.Join("&", fields.Where(f => f.Value != null).Select(f => HttpUtility.UrlEncode(f.Key) + "=" + HttpUtility.UrlEncode(f.Value))));
		}

		public string Value(string inputId)
		{
			Match input = Regex.Match(Html, "<input[^>]*id=\"" + inputId + "\"[^>]*>");
			return HttpUtility.HtmlDecode(Regex.Match(input.Value, "value=\"([^\"]*)\"").Groups[1].Value);
		}

		public string Attribute(string inputId, string attribute)
		{
			Match input = Regex.Match(Html, "<input[^>]*id=\"" + inputId + "\"[^>]*>");
			return HttpUtility.HtmlDecode(Regex.Match(input.Value, attribute + "=\"([^\"]*)\"").Groups[1].Value);
		}

		/// <summary>The keys of a grid's rows, in order.</summary>
		public string[] RowKeys(string gridId)
		{
			return Regex.Matches(Html, "type=\"radio\" name=\"" + Regex.Escape(gridId) + "\\$selected\" value=\"([^\"]*)\"").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
		}

		public string Text(string id)
		{
			return HttpUtility.HtmlDecode(Regex.Match(Html, "id=\"" + id + "\">([^<]*)<").Groups[1].Value);
		}

		public string Messages
		{
			get { return HttpUtility.HtmlDecode(Regex.Match(Html, "<div class=\"messages\">(.*?)</div>").Groups[1].Value); }
		}

		private Dictionary<string, string> Fields()
		{
			var fields = new Dictionary<string, string>();
			foreach (Match input in Regex.Matches(Html, "<input[^>]*>"))
			{
				string type = Regex.Match(input.Value, "type=\"([^\"]*)\"").Groups[1].Value;
				string name = HttpUtility.HtmlDecode(Regex.Match(input.Value, "name=\"([^\"]*)\"").Groups[1].Value);
				string value = HttpUtility.HtmlDecode(Regex.Match(input.Value, "value=\"([^\"]*)\"").Groups[1].Value);
				bool on = input.Value.Contains("checked=");
				if (name.Length == 0 || input.Value.Contains("disabled=")) continue;
				if (type == "checkbox") { if (on) fields[name] = "on"; }
				else if (type == "radio") { if (on) fields[name] = value; }
				else fields[name] = value;
			}
			return fields;
		}

		private string Send(string method, string url, string body)
		{
			for (int hops = 0; hops < 10; hops++)
			{
				int q = url.IndexOf('?');
				string[] response = site.Host.Send(method, q < 0 ? url : url.Substring(0, q), q < 0 ? "" : url.Substring(q + 1), body, cookie);
				cookie = response[2] ?? cookie;
				if (response[0] != "302")
				{
					if (response[0] != "200")
						throw new WebException("HTTP " + response[0] + " from " + url + ": " + response[3]);
					Url = url;
					return Html = response[3];
				}
				url = response[1];
				method = "GET";
				body = null;
			}
			throw new WebException("Too many redirects from " + url);
		}
	}
}
