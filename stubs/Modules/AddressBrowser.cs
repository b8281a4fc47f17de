// Stand-in for the sibling module Welririx.Property: its address browser, the page (src/AddressBrowser.aspx) that shows
// an address with the contact module's panel of its current and past contacts (the container AddressContacts), opened
// with the address key.
using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.Property
{
	public class AddressBrowserApplet : ChildVisualApplet
	{
		public Result InitView(int addressKey)
		{
			SaveStateValue("AddressContacts.Key", addressKey);
			SetControlValue("lblAddress", addressKey.ToString());
			return OpenModalWindow(PagePath + "/AddressBrowser.aspx", 800, 500, "Address " + addressKey);
		}
	}
}
