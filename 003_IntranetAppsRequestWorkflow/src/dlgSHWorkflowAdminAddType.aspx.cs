/*
 * Admin dialog page that adds a new request type together with up to five date labels for it. On
 * Save it inserts the type name into workflow_requesttype, reads the new row's id back by matching
 * that name, and then inserts one workflow_dates row for each non-blank label. It then redirects
 * to dlgSHWorkflowAdmin.aspx with fn=added, or with fn=duplicate if the first insert fails. Cancel
 * redirects back without writing anything, and every redirect carries the userid request value.
 */
namespace IntranetApps.RequestWorkflow
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	/// <summary>
	/// Summary description for dlgSHWorkflowAdminAddType.
	/// </summary>
	public class dlgSHWorkflowAdminAddType : System.Web.UI.Page
	{

		/// <summary>
		/// Holds the name of the new type, which is also the value used to find the inserted row
		/// again.
		/// </summary>
		protected System.Web.UI.WebControls.TextBox txtRequestType;
		/// <summary>
		/// The five label boxes are optional, and each non-blank one becomes its own workflow_dates
		/// row, written in box order 1 to 5.
		/// </summary>
		protected System.Web.UI.WebControls.TextBox txtDateLabel1;
		protected System.Web.UI.WebControls.TextBox txtDateLabel2;
		protected System.Web.UI.WebControls.TextBox txtDateLabel3;
		protected System.Web.UI.WebControls.TextBox txtDateLabel4;
		protected System.Web.UI.WebControls.TextBox txtDateLabel5;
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
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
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
			clsDatabaseStuff myapp = new clsDatabaseStuff();
			string strSQL="";
			string strUserID = Request["UserID"];
			// First, add the new type.
			strSQL = "INSERT INTO " 
						+ " workflow_requesttype(RequestType) "
						+ " VALUES('" 
					+ MySql.Data.MySqlClient.MySqlHelper.EscapeString(txtRequestType.Text) + "')";
			
			// Any exception from this insert is reported as a duplicate name. Response.Redirect
			// ends the request here, so the id lookup and the label inserts are never reached.
			try {myapp.ExecuteSQL(strSQL);}
			catch(Exception){
				// Display a message that this string already exists.
				Response.Redirect("dlgSHWorkflowAdmin.aspx?userid=" + Request["userid"] + "&fn=duplicate");
			}

			// Retrieve the workflowtypeID.
			MySql.Data.MySqlClient.MySqlDataReader myReader;

			
			// The id is found by the escaped name that was just inserted, so the lookup depends on
			// that name matching one row. Read is called once, and only the first row is used.
			strSQL = "select id from workflow_requesttype where requesttype = '" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(txtRequestType.Text) + "'";
			myReader = myapp.FillDataReader(strSQL);
			myReader.Read();
			string strID = myReader["id"].ToString();
			myReader.Close();

			// Now, insert the five date labels.
			strSQL = "insert into workflow_dates(RequestTypeID,DateDesc)  values(" + strID + ",'" 
				+ MySql.Data.MySqlClient.MySqlHelper.EscapeString(txtDateLabel1.Text.Replace("'","")) + "')";
			// Each statement is built before its check but runs only when the trimmed label has
			// text. Apostrophes are stripped before escaping, so a label typed as Client's date is
			// stored as Clients date.
			if(txtDateLabel1.Text.Trim() != "")
				myapp.ExecuteSQL(strSQL);

			strSQL = "insert into workflow_dates(RequestTypeID,DateDesc)  values(" + strID + ",'" 
				+ MySql.Data.MySqlClient.MySqlHelper.EscapeString(txtDateLabel2.Text.Replace("'","")) + "')";
			if(txtDateLabel2.Text.Trim() != "")
				myapp.ExecuteSQL(strSQL);

			strSQL = "insert into workflow_dates(RequestTypeID,DateDesc)  values(" + strID + ",'" 
				+ MySql.Data.MySqlClient.MySqlHelper.EscapeString(txtDateLabel3.Text.Replace("'","")) + "')";
			if(txtDateLabel3.Text.Trim() != "")
				myapp.ExecuteSQL(strSQL);

			strSQL = "insert into workflow_dates(RequestTypeID,DateDesc)  values(" + strID + ",'" 
				+ MySql.Data.MySqlClient.MySqlHelper.EscapeString(txtDateLabel4.Text.Replace("'","")) + "')";
			if(txtDateLabel4.Text.Trim() != "")
				myapp.ExecuteSQL(strSQL);

			strSQL = "insert into workflow_dates(RequestTypeID,DateDesc)  values(" + strID + ",'" 
				+ MySql.Data.MySqlClient.MySqlHelper.EscapeString(txtDateLabel5.Text.Replace("'","")) + "')";
			if(txtDateLabel5.Text.Trim() != "")
				myapp.ExecuteSQL(strSQL);

			// Update page.
			Response.Redirect("dlgSHWorkflowAdmin.aspx?userid=" + Request["userid"] + "&fn=added");
		}

		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			// Returns to the admin list and leaves the database untouched.
			Response.Redirect("dlgSHWorkflowAdmin.aspx?userid=" + Request["userid"]);
		}
	}
}
