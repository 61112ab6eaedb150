/*
 * Edits the description of one user group. The first load fills the text box from the User_Group
 * row named by the GroupID request value. Save writes the text back with an UPDATE and returns to
 * the groups list. Both steps go through clsDatabaseStuff and read GroupID from the request each
 * time.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MySql.Data; 

namespace IntranetAdmin
{
	public class group_edit : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox txtDepartment;
		protected System.Web.UI.WebControls.Button cmdCancel;
		protected System.Web.UI.WebControls.Button cmdSave;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			MySql.Data.MySqlClient.MySqlDataReader dr;
			clsDatabaseStuff db = new clsDatabaseStuff();
			if (!IsPostBack)
			{
				// Convert.ToInt32 turns a missing GroupID into 0 and throws FormatException on
				// non-numeric text, so only a number reaches the query; when no row matches, the
				// box stays empty.
				dr = db.FillDataReader("SELECT GroupID,GroupDesc FROM User_Group WHERE User_Group.GroupID = " + Convert.ToInt32(Request["GroupID"]));
				if (dr.Read())
					txtDepartment.Text = dr["GroupDesc"].ToString();
				dr.Close();
			}
		}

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
			this.cmdCancel.Click +=new System.EventHandler(this.cmdCancel_Click);
			this.cmdSave.Click +=new System.EventHandler(this.cmdSave_Click);
			this.Load += new System.EventHandler(this.Page_Load);     
		}

		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("users_groups.aspx?show=groups");		
		}

		private void cmdSave_Click(object sender, System.EventArgs e)
		{
			clsDatabaseStuff cmdSave = new clsDatabaseStuff();
			string strSQL = "";

			// Backslashes are doubled first, then single quotes, so for example R&D's becomes
			// R&D''s inside the string literal; GroupID is forced to an integer as in Page_Load.
			strSQL = "UPDATE user_group SET GroupDesc = '" + txtDepartment.Text.Replace("\\","\\\\").Replace("'","''") + "' WHERE GroupID = " + Convert.ToInt32(Request["GroupID"]);
			cmdSave.ExecuteSQL(strSQL);
			Response.Redirect("users_groups.aspx?show=groups");		
		}


	}
}
