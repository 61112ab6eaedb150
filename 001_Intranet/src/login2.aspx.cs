/*
 * Sends a Windows-authenticated user to the intranet frame page on the first request. A logon
 * found in User_Info via clsDatabaseStuff sets Session["LoggedIn"] and transfers with its stored
 * id and color. Otherwise the banker, supervisor and manager tables from AppSettings are checked
 * on SQL Server in that order, and the first hit transfers with a guest id ending in "1280x768".
 * With no hit, an access-denied text ends the response.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Configuration;
using System.Data.OleDb;
using System.Data.SqlClient;


namespace Intranet
{
	/// <summary>
	///NT Authentication Page
	/// </summary>
	public class login2 : System.Web.UI.Page
	{
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Only the first request does work; a postback leaves the page empty.
			if(IsPostBack == false)
			{
				string dbServer = System.Configuration.ConfigurationSettings.AppSettings["DBServer"];
				string dbName = System.Configuration.ConfigurationSettings.AppSettings["DBName"];
				string uid = System.Configuration.ConfigurationSettings.AppSettings["UID"];
				string pwd = System.Configuration.ConfigurationSettings.AppSettings["Pwd"];
				string tBankers = System.Configuration.ConfigurationSettings.AppSettings["BankerTable"];
				string tSupervisor = System.Configuration.ConfigurationSettings.AppSettings["SupervisorTable"];
				string tManager = System.Configuration.ConfigurationSettings.AppSettings["ManagerTable"];

				string strUserID = Request.ServerVariables["LOGON_USER"].Replace("\\", "999");
				string strColor = "";
				string strColor2 = "";
				string strSQL = "";
			
				clsDatabaseStuff clsDB = new clsDatabaseStuff();

				MySql.Data.MySqlClient.MySqlDataReader dtsRecord;

				// The id is escaped with MySqlHelper.EscapeString because it sits inside a quoted
				// literal.
				strSQL ="SELECT UserID,UserColor FROM User_Info WHERE UserID = '"+MySql.Data.MySqlClient.MySqlHelper.EscapeString(strUserID)+"'";
				
				dtsRecord = clsDB.FillDataReader(strSQL);
			
				// Without a row the id is cleared, and that empty value selects the role-table
				// branch.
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
					// strColor2 is never assigned, so a stored color "blue" gives Colors=~blue.
					Server.Transfer("/intranet/fr_default.aspx?enc=n&UserID="+strUserID+"&Colors="+strColor2+"~"+strColor);

				}
				else if (strUserID == "")
				{
					string SQL;
					string SQLconnect= "server="+dbServer+";Timeout=4;Connect Timeout=10;database="+dbName+";User ID="+uid+";PWD="+pwd+"";

					SqlConnection conn = new SqlConnection(SQLconnect);

					SQL = "SELECT * FROM "+tBankers+" where userlogin = @login";
					
					conn.Open();
					SqlCommand cmd = new SqlCommand(SQL, conn);
					cmd.Parameters.AddWithValue("@login", Request.ServerVariables["LOGON_USER"]);
					SqlDataReader reader = cmd.ExecuteReader(); 

					if (reader.Read()) 
					{
						// Closing happens before Server.Transfer because the transfer ends the
						// request, so the closes after this block would not run.
						reader.Close();
						conn.Close();
						Session["LoggedIn"] = "Y";
						Server.Transfer("/intranet/fr_default.aspx?enc=n&UserID=guestbanker1280x768&Colors="+strColor2+"~"+strColor2);
						Response.End();
					}
					reader.Close();
					conn.Close();

					SQL = "SELECT * FROM "+tSupervisor+" where userlogin = @login";
					
					// The same connection is reopened for each role query after the previous
					// close.
					conn.Open();
					cmd = new SqlCommand(SQL, conn);
					cmd.Parameters.AddWithValue("@login", Request.ServerVariables["LOGON_USER"]);
					reader = cmd.ExecuteReader(); 

					if (reader.Read()) 
					{
						reader.Close();
						conn.Close();
						Session["LoggedIn"] = "Y";
						Server.Transfer("/intranet/fr_default.aspx?enc=n&UserID=guestsupervisor1280x768&Colors="+strColor2+"~"+strColor2);
						Response.End();
					}
					reader.Close();
					conn.Close();

					SQL = "select * from "+tManager+" where login = @login";
					
						
					conn.Open();
					cmd = new SqlCommand(SQL, conn);
					// Only the manager query strips the case-sensitive "ad-ent\" and "s2\"
					// prefixes, and it compares against the login column.
					cmd.Parameters.AddWithValue("@login", Request.ServerVariables["LOGON_USER"].Replace("ad-ent\\","").Replace("s2\\",""));
					reader = cmd.ExecuteReader(); 

					if (reader.Read()) 
					{
						reader.Close();
						conn.Close();
						Session["LoggedIn"] = "Y";
						Server.Transfer("/intranet/fr_default.aspx?enc=n&UserID=guestmanager1280x768&Colors="+strColor2+"~"+strColor2);
						Response.End();
					}
					reader.Close();
					conn.Close();



					// Reached only when no role table has a row for this logon.
					Response.Write("Access Denied Message Here!");
					Response.End();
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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
