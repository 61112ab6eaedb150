/*
 * Edits an existing request type, chosen by the numeric id in the request. The first load reads
 * its current name into the text box. Save writes the box back with an UPDATE on that ID, and both
 * buttons return to dlgWorkflowAdmin.aspx, carrying the caller's userid along.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MySql.Data.MySqlClient;

namespace IntranetApps.RequestWorkflow
{
	public class dlgWorkflowAdminEditType : System.Web.UI.Page 
	{
        protected System.Web.UI.WebControls.TextBox txtRequestType;
        protected System.Web.UI.WebControls.Button cmdCancel;
        protected System.Web.UI.WebControls.Button cmdSave;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			// The row is read only on the first request, so the text the user typed is not
			// overwritten by the stored value when Save posts back.
			if(!IsPostBack)
			{
                string UserID = Request["UserID"];
				clsDatabaseStuff clsDatabase = new clsDatabaseStuff();	
				MySqlDataReader dr;
				string strSQL="";	

				int id;
				// A missing or non-numeric id skips the query and leaves the box empty; a parsed
				// int is also the only value placed into this SQL text.
				if (int.TryParse(Request["id"], out id))
				{
					strSQL="SELECT RequestType FROM workflow_requesttype WHERE ID = " + id;
					dr = clsDatabase.FillDataReader(strSQL);

					dr.Read();
					txtRequestType.Text = dr["requestType"].ToString();
					dr.Close();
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
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("dlgWorkflowAdmin.aspx?userid=" + Request["userid"]);
		}

		private void cmdSave_Click(object sender, System.EventArgs e)
		{
			clsDatabaseStuff clsDatabase = new clsDatabaseStuff();	
			string strSQL="";	
			
			int id;
			// If ID does not parse, no UPDATE is sent but the redirect below still runs.
			if (int.TryParse(Request["ID"], out id))
			{
				// Quotes and backslashes are escaped the same way as on the add page, e.g. it's
				// becomes it''s.
				strSQL="UPDATE workflow_requesttype " + 
					" SET RequestType= '" + txtRequestType.Text.Replace("\\","\\\\").Replace("'","''") + "' " +
					" WHERE ID = " + id ;
				try{
				clsDatabase.ExecuteSQL(strSQL);
				}
				catch(Exception)
				{
				}
			}
			// The fn=edited flag is sent even when the update was skipped or its exception was
			// caught above.
			Response.Redirect("dlgWorkflowAdmin.aspx?userid=" + Request["userid"] + "&fn=edited");
		}

	}
}
