/*
 * Lists one user's tasks in the dg grid and, before listing, applies any action named by the "fn"
 * request value: marking a task Complete, marking it Open, or deleting it. Each action runs before
 * the list query, so the grid shows the change in the same response. dg_SortClick re-runs the list
 * query with the grid's sort expression. ShowStatus is a binding helper that turns a task status
 * into a checkbox image path.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Intranet;
using System.Text.RegularExpressions;
using MySql.Data.MySqlClient;

namespace Intranet
{
	/// <summary>
	/// Summary description for modTasks.
	/// </summary>
	public class modTasks : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.DataGrid dg;
		protected System.Web.UI.WebControls.Literal litFavorites;

		/// <summary>
		/// Null becomes empty; backslashes are doubled and single quotes doubled, so a\'b becomes
		/// a\\''b.
		/// </summary>
		private static string EscapeSql(string value)
		{
			if (value == null)
				return "";
			return value.Replace("\\", "\\\\").Replace("'", "''");
		}

		private void Page_Load(object sender, System.EventArgs e)
		{
			clsDatabaseStuff db = new clsDatabaseStuff();
			MySqlDataReader rt;	
			string strSQL;

			// The three fn checks are separate case-sensitive comparisons; at most one can match,
			// and any other value only lists tasks.
			if (Request["fn"] == "Complete")
			{
				strSQL = "UPDATE user_tasks SET TaskStatus ='Complete' WHERE TaskID ='" + EscapeSql(Request["TaskID"]) + "' AND UserID = @UserID";
				db.ExecuteSQL(strSQL, new MySqlParameter("@UserID", Request["UserID"]));
			}	
			if (Request["fn"] == "Open")
			{
				strSQL = "UPDATE user_tasks SET TaskStatus ='Open' WHERE TaskID ='" + EscapeSql(Request["TaskID"]) + "' AND UserID = @UserID";
				db.ExecuteSQL(strSQL, new MySqlParameter("@UserID", Request["UserID"]));
			}

			// Delete reads the task id from "ID", while Complete and Open read it from "TaskID".
			if (Request["fn"] == "delete")
			{
				strSQL = "delete from user_tasks where taskid='" + EscapeSql(Request["ID"]) + "' and UserID = @UserID";
				db.ExecuteSQL(strSQL, new MySqlParameter("@UserID", Request["UserID"]));
			}
			
			// Runs on every load, after any action above; newest TaskDate first.
			strSQL	= "SELECT TaskID,TaskDesc,TaskDate,TaskStatus" + 
					" ,Priority ,Duedate" +		
					" FROM user_tasks WHERE UserID='" + EscapeSql(Request["UserID"]) + "'" + 
					" ORDER BY TaskDate DESC" ;
			rt = db.FillDataReader(strSQL);	
			dg.DataSource = rt;
			dg.DataBind();
			// The reader is closed only after DataBind has read all of its rows.
			rt.Close();

          // The grid is still bound for user IDs starting with "guest"; only the disabled-feature
          // notice is added.
          if(Request["UserID"].StartsWith("guest"))
           litFavorites.Text = "<table cellpadding=3 width=100%><tr><td><table><tr><td valign=top><img src='graphics/exclamation.jpg'></td><td><font color=red><b>Feature Disabled for Guest Account!</td></tr><tr><td valign=top></td><td style='font-size:10px'>Add a personalized list of tasks. Keep track of important things to do! You must sign up for an account to use this feature. Contact phonebank for more help</td></tr></table></td></tr></table>";
			
		}

		public void dg_SortClick(object sender, DataGridSortCommandEventArgs e)
		{
			string strSQL;
			clsDatabaseStuff db = new clsDatabaseStuff();
			MySqlDataReader rt;	

			string strSort = e.SortExpression;
			// Null, empty, or any sort text with characters other than letters, digits,
			// underscore, space or comma falls back to "TaskDate DESC"; "Priority DESC" passes,
			// "Priority;x" does not.
			if (!Regex.IsMatch(strSort == null ? "" : strSort, "^[A-Za-z0-9_ ,]+$"))
				strSort = "TaskDate DESC";

			strSQL	= "SELECT TaskID,TaskDesc,TaskDate,TaskStatus" + 
					" ,Priority ,Duedate" +		
					" FROM user_tasks WHERE UserID='" + EscapeSql(Request["UserID"]) + "'" + 
					" ORDER BY " + strSort + " ";
	
			rt = db.FillDataReader(strSQL);	
			dg.DataSource = rt;
			dg.DataBind();
			rt.Close();
		}

		/// <summary>
		/// "Complete" maps to the checked image; "Open", null and any other string map to the
		/// unchecked image.
		/// </summary>
		public string ShowStatus(object status)
		{	
			String newStatus = (String) status;
			switch (newStatus)
			{
				case "Open":
					return "graphics/unchecked1.gif";
	
				case "Complete":
					return "graphics/checked1.gif";
			
			}
			return "graphics/unchecked1.gif";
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
