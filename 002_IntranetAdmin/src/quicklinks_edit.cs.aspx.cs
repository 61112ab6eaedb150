/*
 * Edits the description and URL of one existing quick link chosen by the id query value. The first
 * request fills the two text boxes from the database, and Save writes them back with an UPDATE
 * before returning to the list.
 */
namespace IntranetAdmin
{
    using System;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    public class content_quicklinks_edit : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Button cmdCancel;
		protected System.Web.UI.WebControls.TextBox txtDesc;
		protected System.Web.UI.WebControls.TextBox txtURL;
		protected System.Web.UI.WebControls.Button cmdSave;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Loading only on the first request matters: on the Save postback Page_Load runs
			// before cmdSave_Click, and refilling the boxes here would replace the edited text
			// with the stored values.
			if (!IsPostBack)
			{
				clsDatabaseStuff db=new clsDatabaseStuff();
				MySql.Data.MySqlClient.MySqlDataReader dr;

				string SQL="";
				
				SQL ="SELECT  QuickLinkID,QuickLinkDesc,QuickLinkURL " +
					"FROM content_quicklinks " +
					"WHERE QuickLinkID = " + QuickLinkID();
				
				dr = db.FillDataReader(SQL);

				// Read's result is not checked, so the id must match a row or the column reads
				// fail.
				dr.Read();
				txtDesc.Text=dr["QuickLinkDesc"].ToString();
				txtURL.Text=dr["QuickLinkURL"].ToString();
				dr.Close();
			}	
		}

		/// <summary>
		/// Reads the lowercase id query value; a missing or non-numeric value gives "0".
		/// </summary>
		private string QuickLinkID()
		{
			int id;
			int.TryParse(Request["id"], out id);
			return id.ToString();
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
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}

		private void cmdSave_Click(object sender, System.EventArgs e)
		{
			clsDatabaseStuff db=new clsDatabaseStuff();
			
			string SQL="";
			
			// Uses the same id parsed from the query string as the load did, so Save updates the
			// row that was shown; both texts are escaped as on the add page.
			SQL = "UPDATE content_quicklinks SET " +
			"QuickLinkDesc='" + txtDesc.Text.Replace("\\","\\\\").Replace("'","''") + "', " +
			"         QuickLinkURL='" + txtURL.Text.Replace("\\","\\\\").Replace("'","''") + "' " + 
			" WHERE QuickLinkID = " + QuickLinkID();
			
			db.ExecuteSQL(SQL);
			
			Response.Redirect("quicklinks.aspx?fn=updated");
	
		}

		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("quicklinks.aspx");
		}
	}
}
