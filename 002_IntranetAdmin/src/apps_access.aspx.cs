/*
 * Lets an administrator set per-user access levels for one application. On the first request
 * Page_Load reads the application row chosen by the ID request value, keeps its AppType in
 * ViewState under AppUserTable, and binds a grid of users joined to the table named AppType plus
 * "_users". The three sort radio buttons rebuild the same grid with a different ORDER BY and rely
 * on that ViewState entry, so they work only after the first load has stored it. cmdSave_Click
 * rewrites the changed users' rows in that table and returns to security.aspx.
 */
namespace IntranetAdmin
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	/// <summary>
	///		Summary description for reports_access.
	/// </summary>
	public class apps_access : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label lblReportName;
		protected System.Web.UI.WebControls.Label lblMessage;
		protected System.Web.UI.WebControls.RadioButton rdDepartment;
		protected System.Web.UI.WebControls.RadioButton rdFname;
		protected System.Web.UI.WebControls.RadioButton rdLname;
		protected System.Web.UI.WebControls.RadioButton rdPublic;
		protected System.Web.UI.WebControls.RadioButton rdRestricted;
		protected System.Web.UI.WebControls.DataGrid dg;
		protected System.Web.UI.WebControls.Button cmdCancel;
		protected System.Web.UI.WebControls.Button cmdSave;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!IsPostBack)
			{
				string sSQL = "";
				clsDatabaseStuff objClass = new clsDatabaseStuff();		
				MySql.Data.MySqlClient.MySqlDataReader rst;
				string sUserID = Request["UserID"];
				//get application name
				sSQL = "select AppID,AppName,Restricted,AppGroup,AppType,Active FROM applications where AppType <> 'External' AND AppID = '" + ("" + Request["ID"]).Replace("\\","\\\\").Replace("'","''") + "'";
				// Any exception from either query or from reading the first row writes an alert
				// script that sends the browser back to security.aspx, and Response.End stops the
				// page there. Because of the AppType <> 'External' filter, an external
				// application's ID also takes this path.
				try
				{
					rst = objClass.FillDataReader(sSQL);
					rst.Read();
					lblReportName.Text = rst["AppName"].ToString();
					// AppType names the access table, so a value of X makes every query below read
					// and write X_users. It is kept in ViewState because the sort and save
					// handlers run on postbacks, where this block is skipped.
					ViewState["AppUserTable"] = rst["AppType"].ToString();
					rst.Close();
					//get user access list table names are based on  app seletec obj*
					sSQL = "select user_info.userid  as UserID,concat(user_info.fname,' ',user_info.lname) as name,groupdesc,ifnull(userlevel,'Read Only') As ReportIDHasAccess from user_info LEFT OUTER JOIN " +  ViewState["AppUserTable"] + "_users ON " + ViewState["AppUserTable"]  + "_users.userid not like '%admin%' and " + ViewState["AppUserTable"] + "_users.userid not like '%guest%' and user_info.userid = " + ViewState["AppUserTable"] + "_users.userid LEFT OUTER JOIN user_group ON user_group.groupid = user_info.groupid  where fname <> 'Administrator' and fname <> 'Guest' ";
					// The admin and guest LIKE tests sit in the ON clause, so users whose id
					// contains those words are still listed but never match an access row. ifnull
					// then shows them as Read Only, like every other user with no row.
					rst = objClass.FillDataReader(sSQL);
					dg.DataSource = rst;
					dg.DataBind();
					rst.Close();
				}
				catch (Exception ex)
				{	
					//give error no access to set
					Response.Write("<script>alert('No access to set for this application!');location.href='security.aspx?fn=setTabAppAccess'</script>");
					Response.End();
				}
			}

		}
		//cancel
		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			// Returns to the application-access tab of the security page and passes on the UserID
			// request value without saving.
			Response.Redirect("security.aspx?fn=setTabAppAccess&userid=" + Request["UserID"]);
		}
		//save button
		private void cmdSave_Click(object sender, System.EventArgs e)
		{
			string sSQL = "";
			string s = "";
			clsDatabaseStuff objClass = new clsDatabaseStuff(); 		
			MySql.Data.MySqlClient.MySqlDataReader rst;
			string sUserID = Request["UserID"];
			//get num. of controls
			sSQL = "select count(*) As Count FROM user_info ";
			// The loop bound is the total number of user_info rows, including the Administrator
			// and Guest accounts that the grid leaves out. An index with no posted
			// hdnSetAccessChanged field reads as null and is skipped.
			rst = objClass.FillDataReader(sSQL);
			rst.Read();
			// Convert.ToInt16 limits the count to 32767, and a larger count throws before anything
			// is saved.
			int iCount = System.Convert.ToInt16(rst["Count"]);
			rst.Close();
			//get list to save
			for (int ii=0 ; ii <= iCount - 1; ii++)
			{
				//has it been changed?
				if (Request["hdnSetAccessChanged" + ii] == "Y")
				{
					//remove first
					sSQL = "DELETE FROM " + ViewState["AppUserTable"] + "_users WHERE UserID = '" + Request["hdnSetAccess" + ii].ToString().Replace("\\","\\\\").Replace("'","''") + "'";
					// Each changed user's existing rows are deleted first, so this save leaves at
					// most one row for that user. If the r field matches neither IsAdmin nor
					// IsUser, nothing is inserted and the user reads back as Read Only.
					objClass.ExecuteSQL(sSQL);
					//add access
					if(Request["r" + ii] == "IsAdmin")
					{
						//power user
						sSQL = "insert into "  + ViewState["AppUserTable"] + "_users(UserID,userlevel) VALUES('" + Request["hdnSetAccess" + ii].ToString().Replace("\\","\\\\").Replace("'","''") + "','Power User')";
						// Insert failures are swallowed, so the loop goes on to the next user and
						// the redirect still happens. The delete above has already run for this
						// user.
						try
						{
							objClass.ExecuteSQL(sSQL);
						}
						catch (Exception ex)
						{
						}
					}
					else if (Request["r" + ii] == "IsUser")
					{
						//add acess user
						sSQL = "insert into " + ViewState["AppUserTable"] + "_users(UserID,userlevel) VALUES('" + Request["hdnSetAccess" + ii].ToString().Replace("\\","\\\\").Replace("'","''") + "','User')";
						try
						{
							objClass.ExecuteSQL(sSQL);
						}
						catch (Exception ex)
						{
						}
					}
				
				}//if changed
			}
			Response.Redirect("security.aspx?fn=setTabAppAccess&userid=" + Request["userid"]);

		}

		/// <summary>
		/// Returns "checked" when obj equals s and s is one of the three access levels, and ""
		/// otherwise. For example, ("User", "User") gives "checked" and ("User", "Power User")
		/// gives "". obj is compared with Equals, so it must be a non-null string to match.
		/// </summary>
		public string ShowIsChecked(string s,object obj)
		{
			if (obj.Equals("Power User") && s== "Power User")
				return "checked";
			else if (obj.Equals("User") && s== "User")
				return "checked";
			else if (obj.Equals("Read Only") && s== "Read Only")
				return "checked";
			else
				return "";
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs before base.OnInit so the Load and click handlers are
			// attached before the page raises those events.
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
			this.rdDepartment.CheckedChanged += new System.EventHandler(this.rdDepartment_CheckedChanged);
			this.rdFname.CheckedChanged += new System.EventHandler(this.rdFname_CheckedChanged);
			this.rdLname.CheckedChanged += new System.EventHandler(this.rdLname_CheckedChanged);
	
		}
		#endregion

		/// <summary>
		/// Re-reads the access list ordered by group, then first name. ViewState AppUserTable must
		/// already hold the table prefix from the first load.
		/// </summary>
		private void rdDepartment_CheckedChanged(object sender, System.EventArgs e)
		{
			clsDatabaseStuff objClass = new clsDatabaseStuff();		
			MySql.Data.MySqlClient.MySqlDataReader rst;
			string sSQL = "";
			string sUserID = Request["UserID"];

			//get user access list table names are based on  app seletec obj*
			sSQL = "select user_info.userid  as UserID,concat(user_info.fname,' ',user_info.lname) as name,groupdesc,ifnull(userlevel,'Read Only') As ReportIDHasAccess from user_info LEFT OUTER JOIN " +  ViewState["AppUserTable"] + "_users ON " +  ViewState["AppUserTable"] + "_users.userid not like '%admin%' and " + ViewState["AppUserTable"] + "_users.userid not like '%guest%' and user_info.userid = " + ViewState["AppUserTable"] + "_users.userid LEFT OUTER JOIN user_group ON user_group.groupid = user_info.groupid  where fname <> 'Administrator' and fname <> 'Guest' ORDER BY GroupDesc,FName";
			rst = objClass.FillDataReader(sSQL);
			dg.DataSource = rst;
			dg.DataBind();
			rst.Close();

		}

		/// <summary>
		/// Same access-list query, ordered by first name, then last name.
		/// </summary>
		private void rdFname_CheckedChanged(object sender, System.EventArgs e)
		{
			clsDatabaseStuff objClass = new clsDatabaseStuff();		
			MySql.Data.MySqlClient.MySqlDataReader rst;
			string sSQL = "";

			//get user access list table names are based on  app seletec obj*
			sSQL = "select user_info.userid  as UserID,concat(user_info.fname,' ',user_info.lname) as name,groupdesc,ifnull(userlevel,'Read Only') As ReportIDHasAccess from user_info LEFT OUTER JOIN " +  ViewState["AppUserTable"] + "_users ON " +  ViewState["AppUserTable"] + "_users.userid not like '%admin%' and " + ViewState["AppUserTable"] + "_users.userid not like '%guest%' and user_info.userid = " + ViewState["AppUserTable"] + "_users.userid LEFT OUTER JOIN user_group ON user_group.groupid = user_info.groupid  where fname <> 'Administrator' and fname <> 'Guest' ORDER BY Fname,LName";
			rst = objClass.FillDataReader(sSQL);
			dg.DataSource = rst;
			dg.DataBind();
			rst.Close();
		}

		/// <summary>
		/// Same access-list query, ordered by last name, then first name.
		/// </summary>
		private void rdLname_CheckedChanged(object sender, System.EventArgs e)
		{
			clsDatabaseStuff objClass = new clsDatabaseStuff();		
			MySql.Data.MySqlClient.MySqlDataReader rst;
			string sSQL = "";

			//get user access list table names are based on  app seletec obj*
			sSQL = "select user_info.userid  as UserID,concat(user_info.fname,' ',user_info.lname) as name,groupdesc,ifnull(userlevel,'Read Only') As ReportIDHasAccess from user_info LEFT OUTER JOIN " +  ViewState["AppUserTable"] + "_users ON " +  ViewState["AppUserTable"] + "_users.userid not like '%admin%' and " + ViewState["AppUserTable"] + "_users.userid not like '%guest%' and user_info.userid = " + ViewState["AppUserTable"] + "_users.userid LEFT OUTER JOIN user_group ON user_group.groupid = user_info.groupid  where fname <> 'Administrator' and fname <> 'Guest' ORDER BY LName,FName";
			rst = objClass.FillDataReader(sSQL);
			dg.DataSource = rst;
			dg.DataBind();
			rst.Close();

		}
	}
}
