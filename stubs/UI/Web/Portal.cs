// Stand-in for the portal framework: the portal's own start page. Its applet is the parent of every applet the
// menu opens; each menu entry (PortalEntry) opens an applet by moniker with the arguments typed in, and the page
// shows what the applet returned when it closed. It does the host's part and no more.
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.Core.Data;

namespace Welririx.UI.Web
{
	public class PortalApplet : VisualApplet
	{
		protected override string PageUrl { get { return PagePath + "/Default.aspx"; } }

		public Result InitView()
		{
			return Result.Success;
		}

		/// <summary>The rule of a menu entry: args[0] is the moniker, the rest are the arguments typed in.</summary>
		public Result Open(params object[] args)
		{
			SetControlValue("lblReturned", "");
			return CallChildApplet((string)args[0], Returned, args.Skip(1).ToArray());
		}

		/// <summary>What a closed applet returned, shown in the label lblReturned (of a grid, its selected row's key; of a
		/// component, its key).</summary>
		public Result Returned(params object[] values)
		{
			string text = values == null ? "null" : values.Length == 0 ? "(nothing)"
				: string.Join(", ", values.Select(v => v == null ? "null" : v is Controls.GridState ? "row " + ((Controls.GridState)v).SelectedKey
					: v is Core.Business.IComponent ? Convert.ToString(((Core.Business.IComponent)v).PrimaryKey, CultureInfo.InvariantCulture) : Convert.ToString(v, CultureInfo.InvariantCulture)));
			return SetControlValue("lblReturned", text);
		}
	}
}

namespace Welririx.UI.Web.Controls
{
	/// <summary>The start page: it shows the session's PortalApplet, and readies the database on a session's first visit.</summary>
	public class StartPage : Page
	{
		protected override VisualApplet ResolveApplet()
		{
			VisualApplet root = Host.Restore(Request.QueryString["aid"] ?? Host.RootId);
			if (root == null)
			{
				// The database, with the tables the schema scripts make, is ready from the portal's first page.
				using (CDBProvider.Default.Open()) { }
				Result result;
				root = Host.Open(typeof(PortalApplet).FullName, null, null, null, out result);
				Host.RootId = root.Record.Id;
			}
			return root;
		}
	}

	/// <summary>A menu entry: Arguments lists "Caption:type" pairs (type string, int or bool; blank passes an empty
	/// string and record an empty Hashtable, with no box shown) separated by ';'.</summary>
	public class PortalEntry : WebControl, IPortalControl
	{
		public string Text { get; set; }

		public string Moniker { get; set; }

		public string Arguments { get; set; }

		private string[][] Parameters
		{
			get { return (Arguments ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(a => a.Split(':')).ToArray(); }
		}

		PostedRule IPortalControl.LoadPosted(NameValueCollection form, AppletRecord record)
		{
			if (form["__source"] != UniqueID)
				return null;
			string[][] parameters = Parameters;
			var args = new object[parameters.Length + 1];
			args[0] = Moniker;
			for (int i = 0; i < parameters.Length; i++)
			{
				string text = form[UniqueID + "$" + i] ?? "";
				int number;
				bool flag;
				switch (parameters[i].Length > 1 ? parameters[i][1].Trim() : "string")
				{
					case "int":
						if (!int.TryParse(text.Trim(), out number)) { record.Messages.Add(parameters[i][0] + " must be a whole number."); return null; }
						args[i + 1] = number;
						break;
					case "record":
						args[i + 1] = new System.Collections.Hashtable();
						break;
					case "bool":
						args[i + 1] = bool.TryParse(text.Trim(), out flag) && flag;
						break;
					default:
						args[i + 1] = text;
						break;
				}
			}
			return new PostedRule("Open", ClientID, true, args);
		}

		protected override void Render(HtmlTextWriter writer)
		{
			writer.Write("<fieldset class=\"entry\"><legend>" + System.Web.HttpUtility.HtmlEncode(Text) + "</legend>");
			string[][] parameters = Parameters;
			for (int i = 0; i < parameters.Length; i++)
				if (parameters[i].Length < 2 || (parameters[i][1].Trim() != "blank" && parameters[i][1].Trim() != "record"))
					writer.Write("<label>" + System.Web.HttpUtility.HtmlEncode(parameters[i][0]) + " <input type=\"text\" name=\"" + UniqueID + "$" + i + "\" /></label> ");
			writer.Write("<button type=\"submit\" name=\"__source\" value=\"" + UniqueID + "\">Open</button></fieldset>");
		}
	}
}
