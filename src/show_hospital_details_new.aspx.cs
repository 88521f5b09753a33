/*
 * Fills a hospital details page on its first request, using database rows keyed by the hospital id
 * held in session state. One connection is opened and shared by three lookups. The first reads the
 * administrator row's about text, support number, notice and service flags. The second reads that
 * row's address, name and landmark, and the third reads a thumbnail path. Free text is
 * HTML-encoded before it reaches the labels; the about and notice texts also get line breaks and
 * non-breaking spaces, and empty values get fixed fallback wording. The name and address are also
 * written back into session state, and the connection is closed whatever the outcome.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

/// <summary>
/// Implementing IRequiresSessionState gives the page read and write access to session state, which
/// it needs to read Session["hid"] and to store the name and address.
/// </summary>
public class home_design : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected HtmlImage Image1;
    protected Label lbl_hos_name;
    protected Label lblemergency_no;
    protected Label lblabout_us;
    protected Label lbladdress;
    protected Label lblland_mark;
    protected Label lblambu;
    protected Label lbl_blood_bank;
    protected Label lblmedi;
    protected Label lblnotice;
    protected Label lbl_hos_name1;
    protected Label lblemergency_no1;
    protected System.Web.UI.WebControls.Image ImageButton1;

    /// <summary>
    /// Labels are set only on the first request; on a postback they keep whatever view state
    /// restored.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {

            // This one connection stays open for both adapter fills and the scalar command, and
            // the finally block closes it.
            SqlConnection con = new SqlConnection(common.connect());
            try
            {
                con.Open();
                SqlDataAdapter da = null;

                string aboutquery = "select aboutus,customer_support,notice,ambulance,mediclaim,Blood_bank from administrator where hid=@hid";
                da = new SqlDataAdapter(aboutquery, con);
                // Session["hid"] must be set before this page loads. If it is missing, ToString
                // throws and the request ends in an error.
                da.SelectCommand.Parameters.AddWithValue("@hid", Session["hid"].ToString());
                DataSet dsnotic = new DataSet();
                da.Fill(dsnotic, "picupload");
                // With no matching row, none of the labels filled in this block change, and the
                // page goes on to the second query.
                if (dsnotic.Tables["picupload"].Rows.Count > 0)
                {
                    // A NULL column comes back as DBNull, whose ToString is empty, so NULL and
                    // empty text both show "Not Mentioned".
                    if (dsnotic.Tables["picupload"].Rows[0]["aboutus"].ToString() != "")
                    {
                        string stri1 = "";
                        string asp_ck1 = "";

                        string strlb1;
                        strlb1 = dsnotic.Tables["picupload"].Rows[0]["aboutus"].ToString();
                        int ileng1;
                        // Walks the text one character at a time and builds HTML: each character
                        // is HTML-encoded, a carriage return becomes <br>, and some spaces become
                        // &nbsp; so leading spaces and spaces after a line break survive HTML's
                        // space collapsing.
                        for (ileng1 = 0; ileng1 <= strlb1.Length - 1; ileng1++)
                        {
                            if (strlb1.Substring(ileng1, 1) == " ")
                            {
                                // A space is written as &nbsp; at the start of the text, right
                                // after a <br>, or after an emitted entity ending in ";". A run of
                                // spaces therefore alternates: "a   b" becomes "a &nbsp; b".
                                if (stri1 == "" || asp_ck1 == "br" || stri1.EndsWith(";"))
                                {
                                    stri1 = stri1 + "&nbsp;";
                                }
                                else
                                {
                                    stri1 = stri1 + " ";
                                }
                            }
                            else if (strlb1.Substring(ileng1, 1) == "\r")
                            {
                                stri1 = stri1 + "<br>";
                                asp_ck1 = "br";
                                // This skips the character after a carriage return, so a "\r\n"
                                // pair yields one <br>. For example, "a\r\nb" becomes "a<br>b":
                                // 'a' is encoded, '\r' adds <br> and skips '\n', then 'b' is
                                // encoded.
                                ileng1 = ileng1 + 1;
                            }
                            else
                            {
                                // Only a non-space, non-return character clears the "br" flag, so
                                // every space in a run after a line break becomes &nbsp;. An
                                // encoded character such as "&amp;" ends in ";", so the next space
                                // is also written as &nbsp;.
                                stri1 = stri1 + HttpUtility.HtmlEncode(strlb1.Substring(ileng1, 1));
                                asp_ck1 = "";
                            }

                        }

                        lblabout_us.Text = stri1;
                    }
                    else
                    {
                        lblabout_us.Text = "Not Mentioned";
                    }

                    if (dsnotic.Tables["picupload"].Rows[0]["customer_support"].ToString() != "")
                    {
                        // ASP.NET Label renders Text as-is, so values taken from the database are
                        // encoded here; the same value feeds both support-number labels.
                        lblemergency_no.Text = HttpUtility.HtmlEncode(dsnotic.Tables["picupload"].Rows[0]["customer_support"].ToString());
                        lblemergency_no1.Text = HttpUtility.HtmlEncode(dsnotic.Tables["picupload"].Rows[0]["customer_support"].ToString());
                    }
                    else
                    {
                        lblemergency_no.Text = "Not Mentioned";
                        lblemergency_no1.Text = "Not Mentioned";
                    }
                    if (dsnotic.Tables["picupload"].Rows[0]["notice"].ToString() == "")
                    {
                        lblnotice.Text = "No Notice For Now";
                    }

                    else
                    {
                        string stri = "";
                        string asp_ck = "";

                        string strlb;
                        strlb = dsnotic.Tables["picupload"].Rows[0]["notice"].ToString();
                        int ileng;
                        // Same conversion as the about text: spaces, carriage returns and encoding
                        // are handled character by character, so the notice keeps its line breaks
                        // and leading spaces.
                        for (ileng = 0; ileng <= strlb.Length - 1; ileng++)
                        {
                            if (strlb.Substring(ileng, 1) == " ")
                            {
                                if (stri == "" || asp_ck == "br" || stri.EndsWith(";"))
                                {
                                    stri = stri + "&nbsp;";
                                }
                                else
                                {
                                    stri = stri + " ";
                                }
                            }
                            else if (strlb.Substring(ileng, 1) == "\r")
                            {
                                stri = stri + "<br>";
                                asp_ck = "br";
                                ileng = ileng + 1;
                            }
                            else
                            {
                                stri = stri + HttpUtility.HtmlEncode(strlb.Substring(ileng, 1));
                                asp_ck = "";
                            }

                        }

                        lblnotice.Text = stri;
                    }

                    // NULL (empty via DBNull) means "Not Mentioned".
                    if (dsnotic.Tables["picupload"].Rows[0]["ambulance"].ToString() != "")
                    {
                        // Equals on the boxed column value is true only when it is an Int32 equal
                        // to 1, 2 or 0. Any other value, or a column read as a different numeric
                        // type, matches no branch and leaves the label's text unchanged.
                        if (dsnotic.Tables["picupload"].Rows[0]["ambulance"].Equals(1))
                        {
                            lblambu.Text = "Available";
                        }
                        else if (dsnotic.Tables["picupload"].Rows[0]["ambulance"].Equals(2))
                        {
                            lblambu.Text = "Not Available";
                        }
                        else if (dsnotic.Tables["picupload"].Rows[0]["ambulance"].Equals(0))
                        {
                            lblambu.Text = "Not Mentioned";
                        }
                    }
                    else
                    {
                        lblambu.Text = "Not Mentioned";
                    }
                    // Blood bank uses the same 1 / 2 / 0 coding and NULL handling as the ambulance
                    // flag.
                    if (dsnotic.Tables["picupload"].Rows[0]["Blood_bank"].ToString() != "")
                    {
                        if (dsnotic.Tables["picupload"].Rows[0]["Blood_bank"].Equals(1))
                        {
                            lbl_blood_bank.Text = "Available";
                        }
                        else if (dsnotic.Tables["picupload"].Rows[0]["Blood_bank"].Equals(2))
                        {
                            lbl_blood_bank.Text = "Not Available";
                        }
                        else if (dsnotic.Tables["picupload"].Rows[0]["Blood_bank"].Equals(0))
                        {
                            lbl_blood_bank.Text = "Not Mentioned";
                        }
                    }
                    else
                    {
                        lbl_blood_bank.Text = "Not Mentioned";
                    }
                    if (dsnotic.Tables["picupload"].Rows[0]["mediclaim"].ToString() != "")
                    {

                        // Mediclaim is shown as plain encoded text, without the line-break
                        // conversion used for the about text and notice.
                        lblmedi.Text = HttpUtility.HtmlEncode(dsnotic.Tables["picupload"].Rows[0]["mediclaim"].ToString());

                    }
                    else
                    {
                        lblmedi.Text = "No Information Found";
                    }

                }
                // This reads the same administrator row again for the address, name and landmark.
                string hosnamequery = "select addr,hname,landmark from administrator where hid=@hid";
                da = new SqlDataAdapter(hosnamequery, con);
                da.SelectCommand.Parameters.AddWithValue("@hid", Session["hid"].ToString());
                DataSet dshosname = new DataSet();
                da.Fill(dshosname, "administrator");
                if (dshosname.Tables["administrator"].Rows.Count > 0)
                {
                    // Positional indexes follow the select list, so column 0 is addr and column 1
                    // is hname; reordering the query would swap these values.
                    string haddr = dshosname.Tables["administrator"].Rows[0][0].ToString();
                    string hname = dshosname.Tables["administrator"].Rows[0][1].ToString();
                    lbladdress.Text = HttpUtility.HtmlEncode(haddr);
                    lbl_hos_name.Text = HttpUtility.HtmlEncode(hname);
                    lbl_hos_name1.Text = HttpUtility.HtmlEncode(hname);
                    lblland_mark.Text = HttpUtility.HtmlEncode(dshosname.Tables["administrator"].Rows[0]["landmark"].ToString());
                    // The raw, unencoded name and address go into session state, so later requests
                    // in this session can read them without another query.
                    Session["hosname"] = hname;
                    Session["haddr"] = haddr;

                }

                // Convert.ToInt32 throws FormatException if the session id isn't numeric, and that
                // exception passes through the catch below.
                string imagequery = "select thumbpic from thumbnail where hid=" + Convert.ToInt32(Session["hid"].ToString());
                SqlCommand cmdimg = new SqlCommand(imagequery, con);
                // ExecuteScalar returns null when no thumbnail row exists, which selects the
                // placeholder. A row whose thumbpic is NULL returns DBNull instead, so Src becomes
                // an empty string. The query runs a second time on the next line to read the
                // value.
                if (cmdimg.ExecuteScalar() != null)
                {
                    Image1.Src = cmdimg.ExecuteScalar().ToString();
                }
                else
                {


                    Image1.Src = "image/placeholder-600.jpg";
                }
           
            }
            catch (Exception)
            {
                // Any failure goes on to ASP.NET's error handling, so no half-filled page is shown.
                throw;
            }
            finally
            {
                // Closing here runs on both the success path and the rethrow path, so the
                // connection is never left open.
                con.Close();
            }
           
        }
    }
}
