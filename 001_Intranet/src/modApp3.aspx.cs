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
	///	External Apps module
	/// </summary>
	public class modApp3 : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Literal litAppSource;

		/// <summary>
		/// Shows the URL of external application 3 on first load only. A matching applications row
		/// is expected to exist.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			string strSQL = "";
			clsDatabaseStuff clsDB = new clsDatabaseStuff();

			if(IsPostBack == false)
			{
				strSQL = "select appurl  from applications where apptype = 'External' and appid = 3";
				MySql.Data.MySqlClient.MySqlDataReader dtsRecord;
				
				dtsRecord = clsDB.FillDataReader(strSQL);
				dtsRecord.Read();
				
				// Only URLs ending in .asp or .aspx (case-sensitive) get the caller's userid
				// appended, URL-encoded, e.g. "a b" gives "?userid=a+b". A missing userid gives
				// "?userid=", and any other URL is used unchanged.
				if(dtsRecord["appurl"].ToString().EndsWith(".asp") || dtsRecord["appurl"].ToString().EndsWith(".aspx"))
					litAppSource.Text =  dtsRecord["appurl"].ToString() + "?userid=" + HttpUtility.UrlEncode(Request["userid"] + "");
				else
					litAppSource.Text =  dtsRecord["appurl"].ToString();
		
				dtsRecord.Close();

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
