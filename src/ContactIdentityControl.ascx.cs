using System;
using Welririx.UI.Web.Controls;
using System.Web.UI;

namespace Welririx.Resources
{
    /// <summary>
    /// Code-behind for the identity lookup control. It holds customer number, last, first and
    /// middle name, and the last four ID digits.
    /// </summary>
    public abstract class ContactIdentityControl : UserControl 
	{
        protected EditBox ebCustomerNo;
        protected EditBox ebLastName;
        protected EditBox ebFirstName;
        protected EditBox ebMidName;
        protected EditBox ebIDLast4;

	    private void Page_Load(object sender, System.EventArgs e) {}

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
