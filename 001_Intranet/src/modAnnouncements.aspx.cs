using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Intranet
{
	/// <summary>
	///	Announcements module
	/// </summary>
	public class modAnnouncements : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Repeater dr1;
		

		/// <summary>
		/// Lists every announcement, newest first. There is no IsPostBack check, so the repeater is
		/// rebound on each request.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			string strSQL;
			MySql.Data.MySqlClient.MySqlDataReader dtsRecord;
			clsDatabaseStuff clsDB = new clsDatabaseStuff();

			strSQL = "SELECT AnnouncementID,AnnouncementDate,AnnouncementText,AnnouncementHeader  FROM content_announcements ORDER BY AnnouncementDate DESC";

			dtsRecord = clsDB.FillDataReader(strSQL);
			dr1.DataSource = dtsRecord;
			dr1.DataBind();
			// Closed only after DataBind, because the repeater reads the rows during binding.
			dtsRecord.Close();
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
		///	Required method for Designer support - do not modify
		///	the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
