/*
 * Adds a request type: Save inserts the text box value as a new row in workflow_requesttype and
 * returns to dlgWorkflowAdmin.aspx with the caller's userid and fn=added, while Cancel returns
 * without writing.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MySql.Data.MySqlClient;

namespace IntranetApps.RequestWorkflow
{
	public class dlgWorkflowAdminAddType : System.Web.UI.Page 
	{
        protected System.Web.UI.WebControls.TextBox txtRequestType;
        protected System.Web.UI.WebControls.Button cmdCancel;
        protected System.Web.UI.WebControls.Button cmdSave;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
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
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void cmdSave_Click(object sender, System.EventArgs e)
		{
			clsDatabaseStuff clsDatabase = new clsDatabaseStuff();	
			string strSQL="";	

			string UserID = Request["UserID"];
				// Backslashes and single quotes are doubled so the text stays inside the quoted
				// MySQL literal, e.g. O'Brien\x becomes O''Brien\\x.
				strSQL="INSERT INTO workflow_requesttype(RequestType) VALUES('" + txtRequestType.Text.Replace("\\","\\\\").Replace("'","''") + "')";
			try{
			clsDatabase.ExecuteSQL(strSQL);
			}
			catch(Exception)
			{
			}
			// Any exception from the insert is caught above, so this redirect with fn=added runs
			// whether or not the row was written.
			Response.Redirect("dlgWorkflowAdmin.aspx?userid=" + Request["userid"] + "&fn=added");
		}

		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("dlgWorkflowAdmin.aspx?userid=" + Request["userid"]);
		}
	}
}
