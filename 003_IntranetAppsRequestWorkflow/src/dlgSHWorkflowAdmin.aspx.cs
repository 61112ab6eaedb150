/*
 * Lists workflow request types in a grid and lets the caller delete or add them. Page_Load reads
 * the fn request value: "added", "edited" and "duplicate" only write an alert script, while
 * "delete" removes the row given by ID when IsPowerUser accepts the UserID. The delete runs before
 * the first-load binding, so the grid shows the remaining types. cmdAdd_Click sends the browser to
 * the add-type page and passes the user ID along.
 */
namespace IntranetApps.RequestWorkflow
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	/// <summary>
	/// Summary description for dlgSHWorkflowAdmin.
	/// </summary>
	public class dlgSHWorkflowAdmin : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label lblProjectName;
		protected System.Web.UI.WebControls.TextBox txtTaskDesc;
		protected System.Web.UI.WebControls.CheckBox chkChangeOrder;
		protected System.Web.UI.WebControls.DropDownList Dropdownlist1;
		protected System.Web.UI.WebControls.DropDownList lstOwner;
		protected System.Web.UI.WebControls.DropDownList Dropdownlist2;
		protected System.Web.UI.WebControls.TextBox txtScopeAdherence;
		protected System.Web.UI.WebControls.TextBox txtScheduleAdherence;
		protected System.Web.UI.WebControls.TextBox txtBudgetAdherence;
		protected System.Web.UI.WebControls.TextBox txtComments;
		protected System.Web.UI.WebControls.Button Button1;
		protected System.Web.UI.WebControls.Button cmdAdd;
		protected System.Web.UI.WebControls.DataGrid dg;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			string strSQL = "";
			clsDatabaseStuff myapp = new clsDatabaseStuff();

			// Provide some feedback to the user in case a type has been added, edited or deleted.
			if(Request["fn"] != null && Request["fn"] == "added")
				Response.Write("<script>alert('Request Type added!')</script>");

			if(Request["fn"] != null && Request["fn"] == "edited")
				Response.Write("<script>alert('Request Type updated!')</script>");
			
			if(Request["fn"] != null && Request["fn"] == "duplicate")
				Response.Write("<script>alert('Request Type already exists!')</script>");

			// Appending "" turns a missing ID into an empty string before escaping. The delete
			// runs on every request with fn=delete, postbacks included.
			if(Request["fn"] != null && Request["fn"] == "delete" && myapp.IsPowerUser(Request["UserID"]))
			{
				strSQL="DELETE FROM workflow_requesttype WHERE  ID = '" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(Request["ID"] + "") + "'";
				myapp.ExecuteSQL(strSQL);
			}


			// The grid is bound only on the first request; on postbacks it is rebuilt from view
			// state.
			if(!IsPostBack)
			{
				MySql.Data.MySqlClient.MySqlDataReader myReader;
		
				string strUserID = Request["UserID"];

				strSQL="select id,RequestType from workflow_requesttype order by requesttype";
				myReader=myapp.FillDataReader(strSQL);
				dg.DataSource=myReader;
				dg.DataBind();
				myReader.Close();
				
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
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.cmdAdd.Click += new System.EventHandler(this.cmdAdd_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion


		private void cmdAdd_Click(object sender, System.EventArgs e)
		{
			// UserID is passed on as the userid query value without URL encoding.
			Response.Redirect("dlgSHWorkflowAdminAddType.aspx?userid=" + Request["UserID"]);
		}
	}
}
