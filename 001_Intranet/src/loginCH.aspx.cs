/*
 * Serves a login page. On first load it reads settings from the intranet table and redirects to
 * the trial-activation or reactivation page when a flag is "N". On the first day of the month it
 * asks a remote endpoint whether activation is still valid. With NT authentication on, it checks
 * the user count against the licence key and signs in the Windows user, or a guest profile chosen
 * by cookies; otherwise it fills the branding labels and logo. On every request it then overwrites
 * the tag line and company name. The login button checks the typed ID and password against
 * User_Info and transfers to the dashboard frame, or to the set-password page.
 */
namespace Intranet
{
	using System;
	using System.Data.OleDb;
	using System.IO;
	using System.Net;

	using System.Web;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
	using System.Web.UI.WebControls;

	/// <summary>
	///	Summary description for login.
	/// </summary>
	public class loginCH : System.Web.UI.Page
	{
		/// <summary>
		/// ASP.NET binds these protected fields to the server controls with the same IDs in the
		/// page markup, so a renamed field loses its control.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlTable HeaderTable;
		protected System.Web.UI.WebControls.Label lblUserName;
		protected System.Web.UI.WebControls.TextBox txtUserID;
		protected System.Web.UI.WebControls.TextBox txtPassword;
		protected System.Web.UI.WebControls.Label lblError;
		protected System.Web.UI.WebControls.Label CompanyNameShdw;
		protected System.Web.UI.WebControls.Label CompanyName;
		protected System.Web.UI.WebControls.Label CompanyTag;
		protected System.Web.UI.WebControls.Literal imgLogo;
		protected System.Web.UI.WebControls.Literal LogoAlign;
		protected System.Web.UI.WebControls.Button cmdLogin;
	

		private void Page_Load(object sender, System.EventArgs e)
		{
			string strSQL = "";
			clsDatabaseStuff clsDB = new clsDatabaseStuff();
			// Hidden on every request; since the button's Click handler runs after Load, the label
			// only stays visible when cmdLogin_Click shows it after a failed login.
			lblError.Visible = false;
			MySql.Data.MySqlClient.MySqlDataReader dtsRecord;
			
			// Settings, licence checks and auto-logon run only on the first request; postbacks
			// skip straight to the aaa block at the end.
			if(IsPostBack == false)
			{
				
				//Check for trialactivated
				//---------------------------
				strSQL = "select trialactivated,MActivation,AccessMode from intranet";
				dtsRecord = clsDB.FillDataReader(strSQL);
				// The result of Read() is not checked, so the intranet table must hold a row; only
				// its first row is used.
				dtsRecord.Read();
				string strTrialActivated = "";
				string strMActivation = "";
				string strAccessMode = "";
				strTrialActivated = dtsRecord["trialactivated"].ToString();
				strMActivation = dtsRecord["MActivation"].ToString();
				strAccessMode = dtsRecord["AccessMode"].ToString();
				dtsRecord.Close();

				// Response.Redirect with one argument ends the response, so nothing after a
				// redirect runs.
				if(strTrialActivated == "N")
					Response.Redirect("activate_trial.aspx");

				if(strAccessMode == "N")
					Response.Redirect("reactivate.aspx");

				//Check for maintenance active - YES or NO
				//--------------------------------------------
				if(strMActivation == "Y")
				{
					//Do this only on 1st of the month
					if(DateTime.Now.Day == 1)
					{

						try
						{
							// The server's machine name is sent as the svr parameter, and the
							// 15-second timeout caps how long the login page can stall.
							HttpWebRequest webRequest = WebRequest.Create("http://www.vendor.example/checkActivation.aspx?svr=" + Server.MachineName) as HttpWebRequest;
							webRequest.Timeout = 15000;
							HttpWebResponse webResponse = webRequest.GetResponse() as HttpWebResponse;
							if(webRequest.HaveResponse == true && webResponse != null)
							{
								StreamReader reader = new StreamReader(webResponse.GetResponseStream());
								string content=reader.ReadToEnd();
								// Any body other than exactly "ok" sets AccessMode to N, so every
								// later first load is redirected to reactivate.aspx by the check
								// above.
								if(content != "ok")
								{
									strSQL = "update intranet set AccessMode = 'N'";
									clsDB.ExecuteSQL(strSQL);
									Response.Write("<style> BODY { BACKGROUND-POSITION: right 50%; BACKGROUND-IMAGE: url(graphics/menu_bg.gif); BACKGROUND-REPEAT: repeat-y } </style><table><tr><td><img align=absmiddle border=0 src=graphics/exclamation.jpg></td><td><font style='font-size:22px;color:orange'>Your account is not up to date or has been expired!</font></td><tr><td></td><td><font style='font-size:14px;font-family:arial;color:black'><b>To reactivate your dashboard, contact:<br> PritaZo Dashboard at (555) 010-0199 <br>or email <a href='mailto:sales@vendor.example'>sales@vendor.example</a></font></td></tr></table>");
									Response.End();
						
								}
							}
						}
						catch(Exception ex)
						{
							// Timeouts and connection errors end up only in this local, so an
							// unreachable endpoint leaves access unchanged.
							string EX = ex.Message;
						}
					}
				}

				strSQL = "SELECT LKey,TagLine,CompanyName,LogoWidth,LogoHeight,NTAuthenticate FROM intranet";
				dtsRecord = clsDB.FillDataReader(strSQL);
				dtsRecord.Read();
				// Appending "" turns a DBNull column into an empty string instead of throwing as a
				// cast would.
				string strTagLine = dtsRecord["TagLine"]+"";
				string strCompanyName = dtsRecord["CompanyName"]+"";
				string strLogoWidth = dtsRecord["LogoWidth"]+"";
				string strLogoHeight = dtsRecord["LogoHeight"]+"";
				string strNTAuthenticate = dtsRecord["NTAuthenticate"]+"";
				string strLKey = dtsRecord["LKey"]+"";
				dtsRecord.Close();

				// Try to auto-logon if NTAuthenticate is set and not in admin mode
				if(Request["admin"] != "y" && strNTAuthenticate == "Y")
				{

					//Check users greater than licenes
					string strActivities;
					try
					{
						dtsRecord = clsDB.FillDataReader("select count(userid) as cnt from activity");
						dtsRecord.Read();
						strActivities = dtsRecord["cnt"].ToString();
						dtsRecord.Close();

						// With LKey 10, 12 activity rows end the response with the licence
						// message, while 10 rows pass; an empty or non-numeric LKey throws and the
						// empty catch skips the check.
						if(Convert.ToInt16(strActivities) > Convert.ToInt16(strLKey))
						{
							Response.Write("<style> BODY { BACKGROUND-POSITION: right 50%; BACKGROUND-IMAGE: url(graphics/menu_bg.gif); BACKGROUND-REPEAT: repeat-y } </style><table><tr><td><img align=absmiddle border=0 src=graphics/exclamation.jpg></td><td><font style='font-size:22px;color:orange'>User Licenses Exceeded!</font></td><tr><td></td><td><font style='font-size:14px;font-family:arial;color:black'><b>To obtain additional user licenses, contact:<br> PritaZo Dashboard at (555) 010-0199 <br>or email <a href='mailto:info@vendor.example'>info@vendor.example</a></font></td></tr></table>");
							Response.End();

						}
					}
					catch(Exception)
					{
						
					}

					string strUserID = Request.ServerVariables["LOGON_USER"].Replace("\\", "999");
					string strColor = "";
					string strColor2 = "";
			
					strSQL = "SELECT DefaultColor FROM intranet";
							
					dtsRecord = clsDB.FillDataReader(strSQL);
					dtsRecord.Read();
					string strDefaultColor = dtsRecord["DefaultColor"]+"";
					dtsRecord.Close();
					
					strSQL ="SELECT UserID,UserColor FROM User_Info WHERE UserID = '"+MySql.Data.MySqlClient.MySqlHelper.EscapeString(strUserID)+"'";
				
					dtsRecord = clsDB.FillDataReader(strSQL);
			
					// A match keeps the stored ID and color; no match clears the ID so the guest
					// branch below runs.
					if (dtsRecord.Read()) 
					{
						strUserID = dtsRecord["UserID"]+"";
						strColor = dtsRecord["UserColor"]+"";
					}
					else
						strUserID = "";
					dtsRecord.Close();
					if (strUserID == "") 
					{
						// With LKey "2" no session is created: the notice is written above the
						// page and the normal login form still renders.
						if(strLKey == "2")
						{
							Response.Write("&nbsp;<img src='graphics/exclamation.jpg' border=0>&nbsp;<b>Guest profile is disabled for Trial Version! Your security is set for NT Authentication, you can enter NT Domain/ID below to access.</b>");
						}
						else
						{
							Session["LoggedIn"] = "Y";
							
							try
							{
								HttpCookie cookie = Request.Cookies["user_type"];
								HttpCookie cookie2 = Request.Cookies["res"];
								// A missing user_type or res cookie makes .Value throw on null,
								// which the generic catch below turns into the plain guest
								// profile.
								if(cookie.Value.ToString() == "banker")
								{
									// Any res value other than this literal selects the guest ID
									// with the 1280x768 suffix.
									if(cookie2.Value.ToString() == "velronia")
										Server.Transfer("fr_default.aspx?enc=n&UserID=guestbanker&Colors="+strDefaultColor+"~"+strDefaultColor);
									else
										Server.Transfer("fr_default.aspx?enc=n&UserID=guestbanker1280x768&Colors="+strDefaultColor+"~"+strDefaultColor);

								}
								else if(cookie.Value.ToString() == "supervisor")
								{
									if(cookie2.Value.ToString() == "velronia")
										Server.Transfer("fr_default.aspx?enc=n&UserID=guestsupervisor&Colors="+strDefaultColor+"~"+strDefaultColor);
									else
										Server.Transfer("fr_default.aspx?enc=n&UserID=guestsupervisor1280x768&Colors="+strDefaultColor+"~"+strDefaultColor);

								}
								else if(cookie.Value.ToString() == "manager")
								{
								}
								else
								{
									Server.Transfer("fr_default.aspx?enc=n&UserID=guest&Colors="+strDefaultColor+"~"+strDefaultColor);
								}
													
								
							}
							catch(System.Threading.ThreadAbortException)
							{
								// Server.Transfer ends the request by throwing
								// ThreadAbortException; rethrowing keeps the generic catch from
								// treating a completed transfer as a failure and transferring
								// again.
								throw;
							}
							catch(Exception)
							{
								Session["LoggedIn"] = "Y";
								// strColor is still empty here, so with DefaultColor "blue" Colors
								// becomes "blue~".
								Server.Transfer("fr_default.aspx?enc=n&UserID=guest&Colors="+strDefaultColor+"~"+strColor);
							}
						}
					}
					else 
					{
						Session["LoggedIn"] = "Y";
						// Colors carries the default and the user color joined by "~", e.g.
						// "blue~green".
						Server.Transfer("fr_default.aspx?enc=n&UserID="+strUserID+"&Colors="+strDefaultColor+"~"+strColor);
					}
				}


				// An empty tag line is replaced by a non-breaking space placeholder and the logo
				// is aligned to the top; otherwise the logo is centered.
				if(strTagLine.Length < 1)
				{
					CompanyTag.Text = "<font style='font-size:13px'>&nbsp;</font>";
					LogoAlign.Text = "top";
				}
				else
				{
					CompanyTag.Text = strTagLine;
					LogoAlign.Text = "center";
				}
				CompanyName.Text = strCompanyName;
				CompanyNameShdw.Text = strCompanyName;

				//Logo
				//----
				if(System.IO.File.Exists(Server.MapPath("/Intranet/Logo/logo.lgo")) == false)
				{
					imgLogo.Text = "<img src=graphics/logo-right2.gif border=0 >";
				}
				else
				{
					imgLogo.Text = "<table cellpadding=0 cellspacing=0><tr><td style='border-top:1px inset;border-bottom:1px outset;border-left:2px outset;border-right:1px inset;'>"+
						"	<img border=0 src='/Intranet/Logo/logo.lgo' Width='" +
						strLogoWidth + "' Height='" +
						strLogoHeight + "'></tr></table>";
				}

			}

			// Runs on every request; the insert fills aaa only when it is empty, so the read below
			// always finds a row and repeated loads add no duplicates.
			strSQL = "insert into aaa(name) select '内部网&报告仪表板' from dual where not exists(select * from aaa)";
			clsDB.ExecuteSQL(strSQL);

			strSQL = "select name from aaa";
			dtsRecord = clsDB.FillDataReader(strSQL);
			dtsRecord.Read();
			// These fixed assignments replace the tag line and company name set in the first-load
			// block, on postbacks as well.
			CompanyTag.Text = "为更多帮助这里点击";
			CompanyTag.Text = CompanyTag.Text + " -- " + dtsRecord["name"]+"";
			dtsRecord.Close();

			CompanyName.Text = "我的公司仪表板";
			CompanyNameShdw.Text = "我的公司仪表板";



		}

		/// <summary>
		/// Runs on postback after Page_Load, so the labels are already set and lblError is hidden.
		/// </summary>
		private void cmdLogin_Click(object sender, System.EventArgs e)
		{
			string strSQL = "";
			string strUserID = "";
			string strColor = "";
			clsDatabaseStuff clsDB = new clsDatabaseStuff();

			strSQL = "SELECT DefaultColor FROM intranet";
							
			MySql.Data.MySqlClient.MySqlDataReader dtsRecord;

		
			dtsRecord = clsDB.FillDataReader(strSQL);
			dtsRecord.Read();
			string strDefaultColor = dtsRecord["DefaultColor"]+"";
			dtsRecord.Close();

			
			strSQL ="SELECT UserID,UserColor FROM User_Info WHERE UserID = '"+MySql.Data.MySqlClient.MySqlHelper.EscapeString(txtUserID.Text.Replace("\\","999"))+"' AND Password = '"+MySql.Data.MySqlClient.MySqlHelper.EscapeString(txtPassword.Text)+"'";
				
			dtsRecord = clsDB.FillDataReader(strSQL);
			
			if (dtsRecord.Read()) 
			{
				strUserID = dtsRecord["UserID"]+"";
				strColor = dtsRecord["UserColor"]+"";
				}
			else
				strUserID = "";
			
			dtsRecord.Close();
		
			if (strUserID != "") 
			{
				Session["LoggedIn"] = "Y";
				
				// LogonClick is set only on this manual path, never by NT auto-logon.
				HttpCookie cookie = new HttpCookie("LogonClick");
				cookie.Value= "Y";
				Response.Cookies.Add(cookie);
				// The transfer uses the rewritten typed ID, not the UserID column as the
				// auto-logon path does.
				Server.Transfer("fr_default.aspx?enc=n&UserID="+txtUserID.Text.Replace("\\","999")+"&Colors="+strDefaultColor+"~"+strColor);
							
			}
			else 
			{
				// An account whose stored password is NULL or empty matches this query whatever
				// was typed; an empty stored password with an empty typed one already matched the
				// query above.
				strSQL ="SELECT UserID,UserColor FROM User_Info WHERE UserID = '"+MySql.Data.MySqlClient.MySqlHelper.EscapeString(txtUserID.Text.Replace("\\","999"))+"' AND ((Password) Is null OR Password = '')";
				
				dtsRecord = clsDB.FillDataReader(strSQL);
			
				if (dtsRecord.Read()) 
				{
					strColor = dtsRecord["UserColor"]+"";
					strUserID = dtsRecord["UserID"]+"";
					dtsRecord.Close();
					
					Server.Transfer("set_pwd.aspx?UserID="+strUserID+"&Colors="+strDefaultColor+"~"+strColor); 
				}
				else
				{
					dtsRecord.Close();
					// Every other case shows the error label and leaves the login form in place.
					lblError.Visible = true;
				}
			}
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent attaches the Click and Load handlers before base.OnInit runs, so
		/// both are wired by the time Load fires.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///	Required method for Designer support - do not modify
		///	the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.cmdLogin.Click += new System.EventHandler(this.cmdLogin_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}

}
