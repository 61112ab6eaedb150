namespace IntranetAdmin
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	/// <summary>
	///		Summary description for _default.
	/// </summary>
	public class content_announcements : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DataGrid dg;
		protected System.Web.UI.WebControls.Button cmdAdd;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
			string sSQL = "";
		
			clsDatabaseStuff objClass = new clsDatabaseStuff();
			//delete?
			if (Request["fn"] != null && Request["fn"] == "delete")
			{
				//delete process
				sSQL = "DELETE FROM content_announcements WHERE AnnouncementID = '" + ("" + Request["ID"]).Replace("\\","\\\\").Replace("'","''") + "'";
				objClass.ExecuteSQL(sSQL);
			}
			//added?
			if (Request["fn"] != null && Request["fn"] == "added")
				Response.Write("<script>alert('Announcement added!')</script>");
			//updated?
			if (Request["fn"] != null && Request["fn"] == "updated")
				Response.Write("<script>alert('Announcement updated!')</script>");			
			//get announcements from database
			if (!IsPostBack)
			{
				//sql statement
				sSQL = "SELECT AnnouncementID,AnnouncementDate,AnnouncementHeader,AnnouncementText FROM content_announcements ORDER BY AnnouncementDate DESC";
				// The grid is filled only on first load, newest date first. On postback it keeps
				// its view state.
				MySql.Data.MySqlClient.MySqlDataReader rst = objClass.FillDataReader(sSQL);
				dg.DataSource = rst;
				dg.DataBind();
				rst.Close();
			}//is postback
		}
		//add click
		private void cmdAdd_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("announcements_add.aspx");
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
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{ 
			this.Load += new System.EventHandler(this.Page_Load);
			this.cmdAdd.Click += new System.EventHandler(this.cmdAdd_Click);
	
		}
		#endregion
	}
}
