/*
 * Lists users and groups, and carries out delete and password-reset actions requested through the
 * fn value. Page_Load first runs whichever fn action is present, on any request. On a first load
 * it then binds dgUsers and dgGroups from fresh queries, so a delete request's result shows in the
 * same response. The buttons only redirect to the add, import and add-group pages.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Drawing.Imaging;
using ChartDirector;
using MySql.Data.MySqlClient;

namespace IntranetAdmin
{
	public class users_groups : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DataGrid dgUsers;
		protected System.Web.UI.WebControls.Button cmdAdd;
		protected System.Web.UI.WebControls.Button cmdImport;
		protected System.Web.UI.WebControls.Button cmdAddGroup;
		protected System.Web.UI.WebControls.DataGrid dgGroups;
		protected System.Web.UI.WebControls.Literal litSetTab;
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
			this.cmdAdd.Click += new System.EventHandler(this.cmdAdd_Click);
			this.cmdImport.Click += new System.EventHandler(this.cmdImport_Click);
			this.cmdAddGroup.Click += new System.EventHandler(this.cmdAddGroup_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void Page_Load(object sender, System.EventArgs e)
		{
            string strSQL = "";
            clsDatabaseStuff dbConnection = new clsDatabaseStuff();
			// Escaped once and shared by the deleteUser and reset branches.
			string _userID = SqlEscape(Request["UserID"]);

			if(Request["fn"] == "deleteUser")
			{
				// Removes the user_info row, then the user's rows in each per-user table listed
				// below.
				strSQL = "DELETE FROM user_info WHERE UserID = '" + _userID + "'";
				dbConnection.ExecuteSQL(strSQL);

				strSQL = "delete from user_charts_access where userid = '" + _userID + "'";
				dbConnection.ExecuteSQL(strSQL);

				strSQL = "delete from user_charts_exclude where userid = '" + _userID + "'";
				dbConnection.ExecuteSQL(strSQL);

				strSQL = "delete from user_contacts where userid = '" + _userID + "'";
				dbConnection.ExecuteSQL(strSQL);

				strSQL = "delete from user_event_weekly where userid = '" + _userID + "'";
				dbConnection.ExecuteSQL(strSQL);

				strSQL = "delete from user_events where userid = '" + _userID + "'";
				dbConnection.ExecuteSQL(strSQL);

				strSQL = "delete from user_events_daily where userid = '" + _userID + "'";
				dbConnection.ExecuteSQL(strSQL);

				strSQL = "delete from user_favorites where userid = '" + _userID + "'";
				dbConnection.ExecuteSQL(strSQL);

				strSQL = "delete from user_links where userid = '" + _userID + "'";
				dbConnection.ExecuteSQL(strSQL);

				strSQL = "delete from user_metrics_access where userid = '" + _userID + "'";
				dbConnection.ExecuteSQL(strSQL);

				strSQL = "delete from user_metrics_exclude where userid = '" + _userID + "'";
				dbConnection.ExecuteSQL(strSQL);

				strSQL = "delete from user_kpi_access where userid = '" + _userID + "'";
				dbConnection.ExecuteSQL(strSQL);

				strSQL = "delete from user_kpi_exclude where userid = '" + _userID + "'";
				dbConnection.ExecuteSQL(strSQL);

				strSQL = "delete from user_reports_access where userid = '" + _userID + "'";
				dbConnection.ExecuteSQL(strSQL);

				strSQL = "delete from user_reports_exclude where userid = '" + _userID + "'";
				dbConnection.ExecuteSQL(strSQL);

				strSQL = "delete from user_notes where userid = '" + _userID + "'";
				dbConnection.ExecuteSQL(strSQL);

				strSQL = "delete from user_portals where userid = '" + _userID + "'";
				dbConnection.ExecuteSQL(strSQL);

				strSQL = "delete from user_tasks where userid = '" + _userID + "'";
				dbConnection.ExecuteSQL(strSQL);
			}

			if(Request["fn"] == "deleteGroup")
			{
				int _groupID;
				// A GroupID that does not parse as an integer skips the delete without any
				// message.
				if(int.TryParse(Request["GroupID"], out _groupID))
				{
					strSQL = "DELETE FROM user_group WHERE GroupID = " + _groupID;
					dbConnection.ExecuteSQL(strSQL);
				}
			}

			if(Request["fn"] == "reset")
			{
				// Clears the user's password to NULL, then sends a browser alert.
				strSQL = "UPDATE user_info SET Password = Null WHERE UserID = '" + _userID + "'";
				dbConnection.ExecuteSQL(strSQL);
				Response.Write("<script>alert('Password Reset!')</script>");
			}

			if(!IsPostBack)
			{
				// Admin and guest are hidden, matching the import's seat count; UserID2 shows 999
				// as a backslash, because the SQL literal '\\' is a single backslash to MySQL.
				strSQL = "SELECT UserID, REPLACE(UserID,'999','\\\\') As UserID2,GroupDesc,Password,FName,LName,Email,Active,Phone FROM User_Info LEFT JOIN User_Group ON User_Group.GroupID = User_Info.GroupID WHERE UserID !='Admin' AND UserID != 'guest' ORDER BY UserID";
				MySqlDataReader dbData = dbConnection.FillDataReader(strSQL);
				dgUsers.DataSource = dbData;
				dgUsers.DataBind();
				dbData.Close();
				dbData = dbConnection.FillDataReader("SELECT GroupID,GroupDesc   FROM user_group ORDER BY GroupDesc");
				dgGroups.DataSource = dbData;
				dgGroups.DataBind();
				dbData.Close();
			}

			// show=groups, which user_edit's New Group button sends, switches the page to the
			// groups tab through script.
			if(Request["show"] == "groups")
				litSetTab.Text = "<script>setTabGroups()</script>";

		}

		private void cmdAdd_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("users_add.aspx");
		}

		private void cmdImport_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("users_import.aspx");
		}

		private void cmdAddGroup_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("groups_add.aspx");
		}

		/// <summary>
		/// Doubles backslashes and apostrophes so the ID fits inside a quoted SQL literal, and null
		/// becomes an empty string.
		/// </summary>
		private static string SqlEscape(string value)
		{
			if(value == null)
				return "";
			return value.Replace("\\","\\\\").Replace("'","''");
		}

	}
}
