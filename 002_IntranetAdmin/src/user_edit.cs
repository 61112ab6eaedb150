/*
 * Edits one user record chosen by the UserID request value. On first load Page_Load fills the
 * department list from User_Group with a blank first item and loads the user's fields and active
 * flag. It also checks the PM box and sets the level when a pm_users row exists. cmdSave_Click
 * writes the form back with an UPDATE keyed by the original UserID and replaces the pm_users row.
 * When the ID text changed, it moves the user's rows in the per-user tables to the new ID, then
 * returns to users_groups.aspx. Cancel and New Group only redirect.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text.RegularExpressions;
using System.Drawing.Imaging;
using ChartDirector;
using MySql.Data.MySqlClient;

namespace IntranetAdmin
{
	public class user_edit : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox txtUserID;
		protected System.Web.UI.WebControls.TextBox txtFName;
		protected System.Web.UI.WebControls.TextBox txtLName;
		protected System.Web.UI.WebControls.TextBox txtTitle;
		protected System.Web.UI.WebControls.TextBox txtEmail;
		protected System.Web.UI.WebControls.TextBox txtPhone;
		protected System.Web.UI.WebControls.CheckBox chkActive;
		protected System.Web.UI.WebControls.DropDownList lstDepartment;
		protected System.Web.UI.WebControls.Button cmdCancel;
		private void Page_Load(object sender, System.EventArgs e)
		{
            string strSQL = "";
            clsDatabaseStuff dbConnection = new clsDatabaseStuff();

			// Adds an onload attribute to the New Group button on every request.
			cmdNewGroup.Attributes.Add("onload","openWinGroup()");
			if(!IsPostBack)
			{	
				strSQL = "SELECT GroupID,GroupDesc FROM User_Group";
				MySqlDataReader dbData = dbConnection.FillDataReader(strSQL);
				lstDepartment.DataSource = dbData;
				lstDepartment.DataTextField = "GroupDesc";
				lstDepartment.DataValueField = "GroupID";
				lstDepartment.DataBind();
				// The blank item at index 0 stands for no department; cmdSave maps it back to
				// GroupID 0.
				lstDepartment.Items.Insert(0,"");
				dbData.Close();
				// The LEFT JOIN keeps the user even when the GroupID has no group row, leaving
				// GroupDesc empty.
				strSQL = "SELECT UserID,User_Info.GroupID,GroupDesc,Password,FName,LName,Email,Active,Phone,Title FROM User_Info LEFT JOIN User_Group ON User_Group.GroupID = User_Info.GroupID WHERE UserID = '" + SqlEscape(Request["UserID"]) + "'";
				dbData = dbConnection.FillDataReader(strSQL);
				if(dbData.Read())
				{
					// Reverses the import's encoding, showing a stored 999 as a backslash.
					txtUserID.Text = dbData["UserID"].ToString().Replace("999","\\");
					txtFName.Text = dbData["FName"].ToString();
					txtLName.Text = dbData["LName"].ToString();
					txtTitle.Text = dbData["Title"].ToString();
					txtEmail.Text = dbData["Email"].ToString();
					txtPhone.Text = dbData["Phone"].ToString();
					if(dbData["Active"].ToString() == "Y")
						chkActive.Checked = true;
					else
						chkActive.Checked = false;
					// GroupID 0 selects the blank item; otherwise the list entry is located by its
					// description text rather than by ID.
					if(Convert.ToInt16(dbData["GroupID"]) == 0)
						lstDepartment.SelectedIndex = 0;
					else
						lstDepartment.Items.FindByText(dbData["GroupDesc"].ToString().Trim()).Selected = true;
				}
				dbData.Close();

				// Failures while reading the PM row are caught so the page still renders with the
				// core fields filled.
				try
				{
					strSQL = "select * from pm_users where UserID = '" + SqlEscape(Request["UserID"]) + "'";
					dbData = dbConnection.FillDataReader(strSQL);
					if (dbData.Read())
					{
						chkIsPMUser.Checked = true;
						// Clears any default selection before marking the stored level, because a
						// DropDownList rejects more than one selected item.
						lstPMLevel.SelectedIndex = -1;
						lstPMLevel.Items.FindByText(dbData["userlevel"].ToString()).Selected = true;
					}
					dbData.Close();
				}
				catch(Exception ex)
				{
					dbData.Close();
				}
			}
		}

		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e)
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
			this.cmdNewGroup.Click += new System.EventHandler(this.cmdNewGroup_Click);
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("users_groups.aspx");	
		}

		private void cmdSave_Click(object sender, System.EventArgs e)
		{
			clsDatabaseStuff dbConnection = new clsDatabaseStuff();
			string strSQL = "";
			// The ID from the request is the key for every WHERE clause below, since the text box
			// may hold a new ID.
			string _oldUserID = SqlEscape(Request["UserID"]);
 
			//Build the Update SQL
			string _strDQ = "" + '"';
			string _strActive = "";
			if(chkActive.Checked)
				_strActive = "Y";
			else
				_strActive = "N";
			//Change the Selected Department Text to ID Num
			int _deptID = 0;
			// Blank text means no department and is stored as 0; any other item's value is its
			// GroupID.
			if(lstDepartment.SelectedItem.Text == "")
				_deptID = 0;
			else
				_deptID = Convert.ToInt16(lstDepartment.SelectedItem.Value);
				
			//sanitize the input	
			string _newUserID = Regex.Replace(txtUserID.Text, "[`]|[~]|[!]|[@]|[#]|[$]|[%]|[&]|[*]|[(]|[)]|[+]|[=]|[{]|[}]|[[]|[]]|[|]|[\\]|[:]|[;]|[<]|[>]|[!]|[?]|[/]","").Replace("'","''").Replace(_strDQ, "").Replace("^","").Replace(",","").Replace(@"\","999").Replace("'","");	
			// The new ID was stripped of punctuation and quotes on the line above, with
			// backslashes turned into 999 as in the import; the other fields go through SqlEscape.
			strSQL = "UPDATE user_info SET UserID = '" + (_newUserID) + "'"+
			",FName = '" + (SqlEscape(txtFName.Text)) +"'" +
			",LName = '" + (SqlEscape(txtLName.Text)) +"'" +
            ",Title = '" + (SqlEscape(txtTitle.Text)) + "'" +
			",Email = '" + (SqlEscape(txtEmail.Text)) +"'"+
			",Phone = '" + (SqlEscape(txtPhone.Text)) +"'"+
			", Active='" + _strActive + "'"+
			", GroupID=" + _deptID + " WHERE UserID = '" + _oldUserID + "'";
			dbConnection.ExecuteSQL(strSQL);
			try
			{
				// The pm_users row is deleted under the old ID and re-inserted under the new ID
				// only when the box is checked, so a rename carries the PM level along; any error
				// in this block is ignored.
				strSQL = "delete from pm_users where userid = '" + _oldUserID + "'";
				dbConnection.ExecuteSQL(strSQL);

				if(chkIsPMUser.Checked)
				{
					strSQL = "insert into pm_users(userid,userlevel) values('" + _newUserID + "','" + SqlEscape(lstPMLevel.SelectedItem.Value) + "')";
					dbConnection.ExecuteSQL(strSQL);
				}
			}
			catch(Exception ex)
			{}

			// Compares the raw request ID with the box text, apostrophes doubled, so a rename is
			// detected from the typed text rather than from _newUserID.
			if(Request["UserID"] != txtUserID.Text.Replace("'","''")) //user ID was changed
			{
				// Each per-user table is re-pointed from the old ID to the new one; user_info
				// itself was already renamed by the UPDATE above.
				strSQL = "update user_charts_access set userid = '" + _newUserID + "' where  userid = '" + _oldUserID + "'";
				dbConnection.ExecuteSQL(strSQL);
				strSQL = "update user_charts_exclude set userid = '" + _newUserID + "' where  userid = '" + _oldUserID + "'";
				dbConnection.ExecuteSQL(strSQL);
				strSQL = "update user_contacts set userid = '" + _newUserID + "' where  userid = '" + _oldUserID + "'";
				dbConnection.ExecuteSQL(strSQL);
				strSQL = "update user_event_weekly set userid = '" + _newUserID + "' where  userid = '" + _oldUserID + "'";
				dbConnection.ExecuteSQL(strSQL);
				strSQL = "update user_events set userid = '" + _newUserID + "' where  userid = '" + _oldUserID + "'";
				dbConnection.ExecuteSQL(strSQL);
				strSQL = "update user_events_daily set userid = '" + _newUserID + "' where  userid = '" + _oldUserID + "'";
				dbConnection.ExecuteSQL(strSQL);
				strSQL = "update user_favorites set userid = '" + _newUserID + "' where  userid = '" + _oldUserID + "'";
				dbConnection.ExecuteSQL(strSQL);
				strSQL = "update user_links set userid = '" + _newUserID + "' where  userid = '" + _oldUserID + "'";
				dbConnection.ExecuteSQL(strSQL);
				strSQL = "update user_metrics_access set userid = '" + _newUserID + "' where  userid = '" + _oldUserID + "'";
				dbConnection.ExecuteSQL(strSQL);
				strSQL = "update user_metrics_exclude set userid = '" + _newUserID + "' where  userid = '" + _oldUserID + "'";
				dbConnection.ExecuteSQL(strSQL);
				strSQL = "update user_kpi_access set userid = '" + _newUserID + "' where  userid = '" + _oldUserID + "'";
				dbConnection.ExecuteSQL(strSQL);
				strSQL = "update user_kpi_exclude set userid = '" + _newUserID + "' where  userid = '" + _oldUserID + "'";
				dbConnection.ExecuteSQL(strSQL);
				strSQL = "update user_reports_access set userid = '" + _newUserID + "' where  userid = '" + _oldUserID + "'";
				dbConnection.ExecuteSQL(strSQL);
				strSQL = "update user_reports_exclude set userid = '" + _newUserID + "' where  userid = '" + _oldUserID + "'";
				dbConnection.ExecuteSQL(strSQL);
				strSQL = "update user_notes set userid = '" + _newUserID + "' where  userid = '" + _oldUserID + "'";
				dbConnection.ExecuteSQL(strSQL);
				strSQL = "update user_portals set userid = '" + _newUserID + "' where  userid = '" + _oldUserID + "'";
				dbConnection.ExecuteSQL(strSQL);
				strSQL = "update user_tasks set userid = '" + _newUserID + "' where  userid = '" + _oldUserID + "'";
				dbConnection.ExecuteSQL(strSQL);
				strSQL = "update user_views set userid = '" + _newUserID + "' where  userid = '" + _oldUserID + "'";
				dbConnection.ExecuteSQL(strSQL);
			}
			// Returns to the list after saving, whether or not the ID changed.
			Response.Redirect("users_groups.aspx");	
		}

		private void cmdNewGroup_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("users_groups.aspx?show=groups");	
		}

		/// <summary>
		/// Doubles backslashes and apostrophes for quoted SQL literals, and null becomes an empty
		/// string, as on the import page.
		/// </summary>
		private static string SqlEscape(string value)
		{
			if(value == null)
				return "";
			return value.Replace("\\","\\\\").Replace("'","''");
		}
		/// <summary>
		/// Controls declared after the methods; ASP.NET binds them by ID the same way as the fields
		/// at the top.
		/// </summary>
		protected System.Web.UI.WebControls.Button cmdSave;
		protected System.Web.UI.WebControls.Button cmdNewGroup;
		protected System.Web.UI.WebControls.Button cmdAdd;
		protected System.Web.UI.WebControls.CheckBox chkIsPMUser;
		protected System.Web.UI.WebControls.DropDownList lstPMLevel;
}
}
