/*
 * Adds a new quick link from a description and URL typed into the form, then returns to the quick
 * link list.
 */
namespace IntranetAdmin
{
    using System;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;

	public class content_quicklinks_add : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Button cmdCancel;
		protected System.Web.UI.WebControls.TextBox txtDesc;
		protected System.Web.UI.WebControls.TextBox txtURL;
		protected System.Web.UI.WebControls.Button Button1;
		protected System.Web.UI.WebControls.Button Button2;
		protected System.Web.UI.WebControls.Button cmdSave;

		/// <summary>
		/// Nothing to load: the form starts with empty boxes.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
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

		/// <summary>
		/// Leaves without writing anything.
		/// </summary>
		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("quicklinks.aspx");
		}

		/// <summary>
		/// Both boxes are escaped by doubling backslashes and single quotes before going into the
		/// quoted values, and the redirect adds fn=added to the list address.
		/// </summary>
		private void cmdSave_Click(object sender, System.EventArgs e)
		{
			clsDatabaseStuff db=new clsDatabaseStuff();
			
			string SQL="";
			
			SQL = "INSERT INTO content_quicklinks(" + 
				"QuickLinkDesc,QuickLinkURL" +
				") VALUES('" +
				txtDesc.Text.Replace("\\","\\\\").Replace("'","''") + "','" + 
				txtURL.Text.Replace("\\","\\\\").Replace("'","''") + "')";
			
			db.ExecuteSQL(SQL);
			
			Response.Redirect("quicklinks.aspx?fn=added");
	
		}
	}
}
