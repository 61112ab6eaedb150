using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using MySql.Data.MySqlClient;
namespace Intranet
{
	/// <summary>
	/// Summary description for modApp9.
	/// </summary>
	public class modApp9 : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Literal litAppSource;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			string strsql="";
			clsDatabaseStuff dbs = new clsDatabaseStuff();
			
			if (! this.IsPostBack)
			{

				// Only the External row with appid 9 is looked up; the row's appurl becomes the
				// literal's text.
				strsql="select appurl  from applications where apptype = 'External' and appid = 9";
				MySqlDataReader dr = dbs.FillDataReader(strsql);
				dr.Read();
         // Only .asp and .aspx targets get the caller's userid appended, URL-encoded; any other
         // URL is written unchanged.
         if(dr["appurl"].ToString().EndsWith(".asp") || dr["appurl"].ToString().EndsWith(".aspx"))
				   litAppSource.Text = dr["appurl"].ToString() + "?userid=" + HttpUtility.UrlEncode(Request["userid"]);
         else
					litAppSource.Text = dr["appurl"].ToString();

				// The reader is closed only after every appurl read above has finished.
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
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}
}
