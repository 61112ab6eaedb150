/*
 * Lists the workflow request types in a grid and handles actions sent back to it in the "fn" query
 * value: a confirmation alert after an add or edit, or a row delete. Page_Load runs the delete
 * before the grid is filled, so the list shown on that request already leaves out the removed row.
 * The Add button sends the user to the add page and passes the UserID along.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MySql.Data.MySqlClient;

namespace IntranetApps.RequestWorkflow
{
	public class dlgWorkflowAdmin : System.Web.UI.Page 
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
			string strSQL="";
			clsDatabaseStuff clsDatabase = new clsDatabaseStuff();	
			if (Request["fn"]!=null)
			{
				if (Request["fn"]=="added")
					Response.Write("<script>alert('Request Type added!')</script>");
			}

			if (Request["fn"]!=null)
			{
				if (Request["fn"]=="edited")
					Response.Write("<script>alert('Request Type updated!')</script>");
			}
			
			if (Request["fn"]!=null)
			{
				// The delete runs only when fn is "delete" and IsPowerUser accepts the UserID from
				// the request.
				if (Request["fn"]=="delete" && clsDatabase.IsPowerUser(Request["UserID"]))
				{
					int id;
					// A non-numeric or missing ID makes TryParse fail, so nothing is deleted. For
					// example, ID=7 builds the statement "... WHERE ID = '7'".
					if (int.TryParse(Request["ID"], out id))
					{
						strSQL= "DELETE FROM workflow_requesttype WHERE  ID = '" + id + "'";
						clsDatabase.ExecuteSQL(strSQL);
					}
				}
			}


			// The grid is queried and bound only on the first request, so a postback such as the
			// Add click does not rerun the query.
			if(!IsPostBack)
			{
				MySqlDataReader dr;   
		        
				string UserID = Request["UserID"];
				
				strSQL="select id,RequestType from workflow_requesttype order by requesttype";
				dr = clsDatabase.FillDataReader(strSQL);
				dg.DataSource=dr;
				dg.DataBind();

				// The reader is closed once DataBind has read all its rows.
				dr.Close();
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
			this.cmdAdd.Click += new System.EventHandler(this.cmdAdd_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void cmdAdd_Click(object sender, System.EventArgs e)
		{
			// The current UserID is added to the add page's URL so it reaches that page.
			Response.Redirect("dlgWorkflowAdminAddType.aspx?userid=" + Request["UserID"]);
		}
	}
}
