/*
 * Copies the hid query value into session state, then redirects to the hospital details page.
 */
using System;

public class start_page : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // A missing hid stores null, which replaces any earlier session value.
        Session["hid"] = Request.QueryString["hid"];
        Response.Redirect("show_hospital_details_new.aspx");
    }
}
