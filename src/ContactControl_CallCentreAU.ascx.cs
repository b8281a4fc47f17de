using System;
using Welririx.UI.Web.Controls;
using System.Web.UI;

namespace Welririx.Resources
{
	/// <summary>
	/// Code-behind for the call-centre contact layout. It declares only the controls that layout
	/// carries, so pager, fax, country and the foreign-address box are absent here, unlike the
	/// compact layout.
	/// </summary>
	public abstract class ContactControl_CallCentreAU : UserControl 
	{
        protected EditBox ebFirstName;
        protected EditBox ebLastName;
        protected EditBox ebMI;
        protected EditBox ebAddressLine1;
        protected EditBox ebAddressLine2;
        protected EditBox ebMobile;
        protected EditBox ebEvePhone;
        protected EditBox ebZip;
        protected EditBox ebState;
        protected EditBox ebCity;
        protected EditBox ebDayPhone;
        protected EditBox ebTitle;
        protected EditBox ebemail;
        protected EditBox ebcontactType;
        protected Button infoButton;
        protected GroupBox GroupBox3;
        protected GroupBox GroupBox2;
        protected GroupBox GroupBox123;

	    private void Page_Load(object sender, System.EventArgs e) {}

	    /// <summary>
	    /// The designer hook runs before the base init so the Load handler is attached before the
	    /// page fires Load.
	    /// </summary>
	    protected override void OnInit(EventArgs e)
	    {
	        //
	        // CODEGEN: This call is required by the ASP.NET Web Form Designer.
	        //
            this.InitializeComponent();
            base.OnInit(e);
	    }

	    /// <summary>
	    /// Required method for Designer support - do not modify
	    /// the contents of this method with the code editor.
	    /// </summary>
	    private void InitializeComponent()
	    {
	        this.Load += new System.EventHandler(this.Page_Load);
	    }
	}
}
