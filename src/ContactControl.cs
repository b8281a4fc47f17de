using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.ComponentModel;
using Welririx.Core;
using Welririx.Core.Language;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Resources
{
	using ServerApplication = Welririx.Core.ServerApplication;
	using ServerString      = Welririx.Core.ServerString;
	using ClientString      = Welririx.UI.Web.ClientString;

	/// <summary>
	///		Summary description for ContactControl.
	/// </summary>
	
	[
	ToolboxData("<{0}:ContactControl runat=server></{0}:ContactControl>")
	]
	public class ContactControl : UserControlContainer
	{
		#region enums

		/// <summary>
		/// This is a three-state override for an attribute of the hosted applet. Leave is the first
		/// member, so an unset property defaults to Leave.
		/// </summary>
		public enum AttributeOveride
		{
			Leave,
			True,
			False
		}

		/// <summary>
		/// This selects which user control is hosted. Normal is the first member, so it applies
		/// when Type is never set.
		/// </summary>
		public enum ControlType
		{
			Normal,
			CallCentre_AU,
            Compact
		}

		#endregion

		#region Data Attributes

		// user control to load
		ControlType m_ctCtrlType;
		// determines if the hosted applet should be allowed to resize
		AttributeOveride m_CanMinimizeOverideApplet;
		// determines if the hosted applet should hug the bottom 
		AttributeOveride m_FollowsBottomEdgeOverideApplet;
		// determines if the hosted applet should hug the right
		AttributeOveride m_FollowsRightEdgeOverideApplet;
		// Allows the owner to show/hide the groupbox header
		AttributeOveride m_HasHeader;
		
		#endregion

		// The type will determine which page to show
		[Description("This type will determine what page to display")]
		public ControlType Type
		{
			// The value is stored without validation, and any ControlType is accepted.
			get 
			{
				return m_ctCtrlType;
			}
			set
			{
				m_ctCtrlType = value;
			}
		}

		// set the FollowsBottomEdge attribute of the hosted applet
		[Description("Set this to set the FollowsBottomEdge attribute of the Applet(child)")]
		public AttributeOveride FollowsBottomEdgeOverideApplet
		{
			// Like the other overrides, this is backed by a plain field. A value set in code lasts
			// one request, while markup attributes are applied again on every request.
			get 
			{
				return m_FollowsBottomEdgeOverideApplet;
			}
			set
			{
				m_FollowsBottomEdgeOverideApplet = value;
			}
		}

		// set the CanMinimize attribute of the hosted applet
		[Description("Set this to set the CanMinimize attribute of the Applet(child)")]
		public AttributeOveride CanMinimizeOverideApplet
		{
			get 
			{
				return m_CanMinimizeOverideApplet;
			}
			set
			{
				m_CanMinimizeOverideApplet = value;
			}
		}

		// set the FollowsRightEdge attribute of the hosted applet
		[Description("Set this to set the FollowsRightEdge attribute of the Applet(child)")]
		public AttributeOveride FollowsRightEdgeOverideApplet
		{
			get 
			{
				return m_FollowsRightEdgeOverideApplet;
			}
			set
			{
				m_FollowsRightEdgeOverideApplet = value;
			}
		}

		// Allows the owner to show/hide the groupbox header
		[Description("Set this to show/hide the groupbox header")]
		public AttributeOveride HasHeader
		{
			get 
			{
				return m_HasHeader;
			}
			set
			{
				m_HasHeader = value;
			}
		}

		// Constructor
		public ContactControl()	
		{
		}

		/// <summary>
		/// Rendering adds nothing of its own, and all output comes from UserControlContainer.
		/// </summary>
		protected override void Render(HtmlTextWriter writer)
		{
			base.Render (writer);	
		}

	}
}
