/*
 * Admin dialog page that edits an existing request type, chosen by the id request value. On the
 * first load it reads the type's name and fills the label boxes from its workflow_dates rows.
 * Saving updates the name, deletes every date row for the type and reinserts one row per non-blank
 * box. It then redirects to dlgSHWorkflowAdmin.aspx with fn=edited, while Cancel redirects there
 * unchanged.
 */
namespace IntranetApps.RequestWorkflow

{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	/// <summary>
	/// Summary description for dlgSHWorkflowAdminEditType.
	/// </summary>
	public class dlgSHWorkflowAdminEditType : System.Web.UI.Page
	{

		protected System.Web.UI.WebControls.TextBox txtRequestType;
		protected System.Web.UI.WebControls.TextBox txtDateLabel1;
		protected System.Web.UI.WebControls.TextBox txtDateLabel2;
		protected System.Web.UI.WebControls.TextBox txtDateLabel3;
		protected System.Web.UI.WebControls.TextBox txtDateLabel4;
		protected System.Web.UI.WebControls.TextBox txtDateLabel5;
		protected System.Web.UI.WebControls.Button cmdCancel;
		protected System.Web.UI.WebControls.Button cmdSave;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Loading only when the page is not a postback keeps the stored values from
			// overwriting what the user typed before pressing Save.
			if(!IsPostBack)
			{
			
				string strUserID = Request["UserID"];
				clsDatabaseStuff myapp = new clsDatabaseStuff();


				MySql.Data.MySqlClient.MySqlDataReader myReader;
		
				string strSQL="";

				// Load the request type.
				strSQL="SELECT ID,RequestType FROM workflow_requesttype"
					+ " WHERE ID = '" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(Request["id"] + "") + "'";
				// Appending an empty string turns a missing id into an empty string before
				// escaping. The id read from the first row is the one used to key the date lookup
				// below.
				myReader=myapp.FillDataReader(strSQL);
				myReader.Read();
				string strWorkID = myReader["id"].ToString();
				txtRequestType.Text = myReader["requestType"].ToString();
				myReader.Close();

				// Get related date type text boxes.
				strSQL = "select datedesc from workflow_dates where requesttypeid = " + strWorkID;
				myReader = myapp.FillDataReader(strSQL);
				// Boxes are matched by name from a counter that starts at 1, so the first row read
				// fills txtDateLabel1 and the third row fills txtDateLabel3.
				int i =0;
				while(myReader.Read())
				{
					i++;
					TextBox textBox1 = (System.Web.UI.WebControls.TextBox)Page.FindControl("txtDateLabel" + i);
					// Assign text.
					textBox1.Text = myReader["datedesc"].ToString();
				}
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
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("dlgSHWorkflowAdmin.aspx?userid=" + Request["userid"]);
		}

		private void cmdSave_Click(object sender, System.EventArgs e)
		{
			clsDatabaseStuff myapp = new clsDatabaseStuff();
			string strSQL="";
			// Appending an empty string maps a missing ID to an empty string, and the escaped id
			// is quoted inside every statement below.
			string strID = MySql.Data.MySqlClient.MySqlHelper.EscapeString(Request["ID"] + "");

			// Update Request Type value.
			strSQL="UPDATE workflow_requesttype "
					+" SET RequestType= '" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(txtRequestType.Text) + "' "
					+" WHERE ID = '" + strID + "'";
			// An exception from the rename is discarded, so the date rows are still replaced even
			// when the name update fails.
			try 
			{
				myapp.ExecuteSQL(strSQL);
			}
			catch (Exception) 
			{
			}

			// Delete date values and insert anew.
			strSQL="delete from workflow_dates where RequestTypeID = '" + strID + "'";
			// Removing all old rows first means the stored labels end up as exactly the non-blank
			// boxes. For example, if only boxes 1 and 3 hold text, two rows are written, and if
			// they are read back in that order the next load puts them in boxes 1 and 2.
			myapp.ExecuteSQL(strSQL);
			
			strSQL = "insert into workflow_dates(RequestTypeID,DateDesc)  values('" + strID + "','" 
				+ MySql.Data.MySqlClient.MySqlHelper.EscapeString(txtDateLabel1.Text.Replace("'","")) + "')";
			// Apostrophes are removed before escaping, and a box that is blank or holds only
			// whitespace produces no row.
			if(txtDateLabel1.Text.Trim() != "")
				myapp.ExecuteSQL(strSQL);

			strSQL = "insert into workflow_dates(RequestTypeID,DateDesc)  values('" + strID + "','" 
				+ MySql.Data.MySqlClient.MySqlHelper.EscapeString(txtDateLabel2.Text.Replace("'","")) + "')";
			if(txtDateLabel2.Text.Trim() != "")
				myapp.ExecuteSQL(strSQL);
		
			strSQL = "insert into workflow_dates(RequestTypeID,DateDesc)  values('" + strID + "','" 
				+ MySql.Data.MySqlClient.MySqlHelper.EscapeString(txtDateLabel3.Text.Replace("'","")) + "')";
			if(txtDateLabel3.Text.Trim() != "")
				myapp.ExecuteSQL(strSQL);
		
			strSQL = "insert into workflow_dates(RequestTypeID,DateDesc)  values('" + strID + "','" 
				+ MySql.Data.MySqlClient.MySqlHelper.EscapeString(txtDateLabel4.Text.Replace("'","")) + "')";
			if(txtDateLabel4.Text.Trim() != "")
				myapp.ExecuteSQL(strSQL);
		
			strSQL = "insert into workflow_dates(RequestTypeID,DateDesc)  values('" + strID + "','" 
				+ MySql.Data.MySqlClient.MySqlHelper.EscapeString(txtDateLabel5.Text.Replace("'","")) + "')";
			if(txtDateLabel5.Text.Trim() != "")
				myapp.ExecuteSQL(strSQL);

			// fn=edited reports the change back to the admin list, and the userid value is carried
			// along unchanged.
			Response.Redirect("dlgSHWorkflowAdmin.aspx?userid=" + Request["userid"] + "&fn=edited");
		}
	}
}
