/*
 * Handles sign-in to the intranet. On the first load it reads the single intranet settings row: it
 * redirects when the trial is not activated or access is switched off, and on the first day of a
 * month it may query a remote activation service. When NT authentication is on and the "admin"
 * query flag is not "y", it checks the license count, maps the Windows logon to a User_Info id and
 * transfers straight to fr_default.aspx. Otherwise it shows the branding and waits for the form,
 * whose button handler checks the id and password. Each successful path sets Session["LoggedIn"]
 * and passes Colors as "default~user".
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MySql.Data.MySqlClient;

namespace Intranet{
	public class login : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlTable HeaderTable;
		protected System.Web.UI.WebControls.Label lblUserName;
		protected System.Web.UI.WebControls.TextBox txtUserID;
		protected System.Web.UI.WebControls.TextBox txtPassword;
		protected System.Web.UI.WebControls.Button cmdLogin;
		protected System.Web.UI.WebControls.Label lblError;
		protected System.Web.UI.WebControls.Label CompanyNameShdw;
		protected System.Web.UI.WebControls.Label CompanyName;
		protected System.Web.UI.WebControls.Label CompanyTag;
		protected System.Web.UI.WebControls.Literal imgLogo;
		protected System.Web.UI.WebControls.Literal LogoAlign;

		/// <summary>
		/// Null passes through. Other values are escaped for use inside single-quoted MySQL
		/// literals.
		/// </summary>
		private static string SqlEscape(string value)
		{
			if(value==null) return value;
			return MySqlHelper.EscapeString(value);
		}

		private void Page_Load(object sender, System.EventArgs e)
		{
			string query="";
			string lki="";
			string lkey="";
			string accessMode="";
			clsDatabaseStuff o1=new clsDatabaseStuff();
			// The error label is hidden on every load, so it shows only after a failed click in
			// the same request.
			lblError.Visible=false;
			if(!IsPostBack)
			{
				query="select trialactivated,MActivation,AccessMode from intranet";
				MySqlDataReader dbread=o1.FillDataReader(query);
				dbread.Read();
				lki=dbread["trialactivated"].ToString();
				lkey=dbread["MActivation"].ToString();
				accessMode=dbread["AccessMode"].ToString();
				dbread.Close();
				// Response.Redirect without a second argument ends the response, so the checks
				// below do not run after it.
				if(lki=="N") 
				{
					Response.Redirect("activate_trial.aspx");
				}
				if(accessMode=="N") 
				{
					Response.Redirect("reactivate.aspx");
				}
				// The remote check runs only when MActivation is "Y", and only on day 1 of the
				// month.
				if(lkey == "Y")
				{
					if(DateTime.Now.Day == 1)
					{
						try
						{
							HttpWebRequest wb = (HttpWebRequest) WebRequest.Create("http://www.vendor-portal.example/checkActivation.aspx?svr=" + Server.MachineName);
							// The timeout is 15000 ms. A timeout or any other error is swallowed
							// and login continues as if the check passed.
							wb.Timeout=15000;
							HttpWebResponse wbRes=(HttpWebResponse) wb.GetResponse();
							string pageData="";
							if(wb.HaveResponse && wbRes!=null)
							{
								StreamReader sr= new StreamReader(wbRes.GetResponseStream());
								pageData=(sr.ReadToEnd());
								// Any reply other than exactly "ok" sets AccessMode to 'N'. Later
								// loads are then sent to reactivate.aspx, and this request ends
								// with the expiry notice.
								if(pageData!="ok")
								{
									query="update intranet set AccessMode = 'N'";
									o1.ExecuteSQL(query);
									Response.Write("<style> BODY { BACKGROUND-POSITION: right 50%; BACKGROUND-IMAGE: url(graphics/menu_bg.gif); BACKGROUND-REPEAT: repeat-y } </style><table><tr><td><img align=absmiddle border=0 src=graphics/exclamation.jpg></td><td><font style='font-size:22px;color:orange'>Your account is not up to date or has been expired!</font></td><tr><td></td><td><font style='font-size:14px;font-family:arial;color:black'><b>To reactivate your dashboard, contact:<br> Vendor Support at (800) 555-0100 <br>or email <a href='mailto:sales@vendor-portal.example'>sales@vendor-portal.example</a></font></td></tr></table>");
									Response.End();
								}
							}
						}
						catch(Exception ex1)
						{
							String st=ex1.Message;
						}
					}
				}
				dbread=o1.FillDataReader("SELECT LKey,TagLine,CompanyName,LogoWidth,LogoHeight,NTAuthenticate FROM intranet");
				dbread.Read();
				string tagline=dbread["TagLine"].ToString();
				string cmpname=dbread["CompanyName"].ToString();
				string logowd=dbread["LogoWidth"].ToString();
				string logoht=dbread["LogoHeight"].ToString();
				string ntath=dbread["NTAuthenticate"].ToString();
				string tlky=dbread["LKey"].ToString();
				dbread.Close();
				// The NT path is skipped when the query string has admin=y, which leaves the form
				// available for form-based sign-in.
				if(Request["admin"]!="y" && ntath=="Y")
				{
					try
					{
						dbread=o1.FillDataReader("select count(userid) as cnt from activity");
						dbread.Read();
						string cnt=dbread["cnt"].ToString();
						dbread.Close();
						// The activity rows, one per logon name written by intranet_top, are
						// compared with LKey as a user limit. For example, LKey "25" with 26 rows
						// shows the license message. Conversion or query errors are ignored.
						if(Convert.ToInt16(cnt)>Convert.ToInt16(tlky)) 
						{
							Response.Write("<style> BODY { BACKGROUND-POSITION: right 50%; BACKGROUND-IMAGE: url(graphics/menu_bg.gif); BACKGROUND-REPEAT: repeat-y } </style><table><tr><td><img align=absmiddle border=0 src=graphics/exclamation.jpg></td><td><font style='font-size:22px;color:orange'>User Licenses Exceeded!</font></td><tr><td></td><td><font style='font-size:14px;font-family:arial;color:black'><b>To obtain additional user licenses, contact:<br> Vendor Support at (800) 555-0100 <br>or email <a href='mailto:info@vendor-portal.example'>info@vendor-portal.example</a></font></td></tr></table>");
							Response.End();
						}
					}
					catch(Exception ex1) {}

					// A Windows logon such as DOMAIN\ann becomes DOMAIN999ann, the same form
					// cmdLogin_Click builds from the typed id.
					string uid=Request.ServerVariables["LOGON_USER"].Replace("\\","999");
					string dateColor="";
					string dfltColor="";
					query="SELECT DefaultColor FROM intranet";
					dbread=o1.FillDataReader(query);
					dbread.Read();
					dfltColor=dbread["DefaultColor"].ToString();
					dbread.Close();
					query="SELECT UserID,UserColor FROM User_Info WHERE UserID = '" + SqlEscape(uid) + "'";
					dbread=o1.FillDataReader(query);
					if(dbread.Read()) 
					{
						uid=dbread["UserID"].ToString();
						dateColor=dbread["UserColor"].ToString();
					}
					else uid="";
					dbread.Close();

					// The first else pairs with the trial test and the second with uid=="". An
					// unknown logon gets the guest profile, except on a trial (LKey "2"), where a
					// message is written and the form is still shown.
					if(uid=="")
						if(tlky=="2") Response.Write("&nbsp;<img src='graphics/exclamation.jpg' border=0>&nbsp;<b>Guest profile is disabled for Trial Version! Your security is set for NT Authentication, you can enter NT Domain/ID below to access.</b>");
						else
						{
							Session["LoggedIn"]="Y";
							// Server.Transfer ends this page. For a guest, both halves of Colors
							// are the site default.
							Server.Transfer("fr_default.aspx?enc=n&UserID=guest&Colors=" + dfltColor + "~" + dfltColor);
						}

					else
					{
						Session["LoggedIn"]="Y";
						Server.Transfer("fr_default.aspx?enc=n&UserID=" + uid + "&Colors=" + dfltColor + "~" + dateColor);
					}

				}
				if(tagline.Length < 1)
				{
					CompanyTag.Text="<font style='font-size:13px'>&nbsp;</font>";
					LogoAlign.Text="top";
				}
				else
				{
					CompanyTag.Text=tagline;
					LogoAlign.Text="center";
				}
				CompanyName.Text=cmpname;
				CompanyNameShdw.Text=cmpname;
				// The login page looks for logo.lgo, while the top frame looks for logo.gif.
				if(!System.IO.File.Exists(Server.MapPath("/Intranet/Logo/logo.lgo")))
					imgLogo.Text="<img src=graphics/logo-right2.gif border=0 >";
				else
				{
					imgLogo.Text="<table cellpadding=0 cellspacing=0><tr><td style='border-top:1px inset;border-bottom:1px outset;border-left:2px outset;border-right:1px inset;'>" 
						+"\t<img border=0 src='/Intranet/Logo/logo.lgo' Width='" + logowd + "' Height='" + logoht + "'>" 
						+"</tr></table>";
			
				}
			}
		}

		/// <summary>
		/// Runs on postback after Page_Load, which skips its body when IsPostBack is true.
		/// </summary>
		private void cmdLogin_Click(object sender, System.EventArgs e)
		{
			string query="";
			string uid="";
			string dateColor="";
			string dfltColor="";
			string ql="\"";
			clsDatabaseStuff o1=new clsDatabaseStuff();
			query="SELECT DefaultColor FROM intranet";
			MySqlDataReader dbread=o1.FillDataReader(query);
			dbread.Read();
			dfltColor=dbread["DefaultColor"].ToString();
			dbread.Close();
			// The typed id gets the same backslash-to-"999" replacement as the NT path. The
			// password is matched in the same query.
			query="SELECT UserID,UserColor FROM User_Info WHERE UserID = '" + SqlEscape(txtUserID.Text.Replace("\\","999")) + "' AND Password = '" + SqlEscape(txtPassword.Text) + "'";
			dbread=o1.FillDataReader(query);
			if(dbread.Read())
			{
				uid=dbread["UserID"].ToString();
				dateColor=dbread["UserColor"].ToString();
			}
			else uid="";
			dbread.Close();
			if(uid!="")
			{
				Session["LoggedIn"]="Y";
				// On success, a LogonClick cookie with value "Y" is set alongside the session
				// flag.
				HttpCookie tlog=new HttpCookie("LogonClick");
				tlog.Value="Y";
				Response.Cookies.Add(tlog);
				// The forwarded UserID is built from the typed text, not from the UserID column
				// the query returned.
				Server.Transfer("fr_default.aspx?enc=n&UserID=" + txtUserID.Text.Replace("\\","999") + "&Colors=" + dfltColor + "~" + dateColor);
			}

			else
			{
				// With no id-and-password match, an account with a null or empty password is sent
				// to set_pwd.aspx to choose one.
				query="SELECT UserID,UserColor FROM User_Info WHERE UserID = '" + SqlEscape(txtUserID.Text.Replace("\\","999")) + "' AND ((Password) Is null OR Password = '')";
				dbread=o1.FillDataReader(query);
				if(dbread.Read())
				{
					dateColor=dbread["UserColor"].ToString();
					uid=dbread["UserID"].ToString();
					dbread.Close();
					Server.Transfer("set_pwd.aspx?UserID=" + uid + "&Colors=" + dfltColor + "~" + dateColor);
				}
				else
				{
					dbread.Close();
					// Only when neither query finds the id is the error label shown.
					lblError.Visible=true;
				}
			}
		}



		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.cmdLogin.Click += new System.EventHandler(this.cmdLogin_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}
}
