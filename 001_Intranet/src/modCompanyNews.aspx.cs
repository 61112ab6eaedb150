using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using MySql.Data.MySqlClient;
namespace Intranet {
	/// <summary>
	/// Summary description for modCompanyNews.
	/// </summary>
	public class modCompanyNews : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Literal litNews;
    
		private void Page_Load(object sender, System.EventArgs e)
		{
			//// have to select each piece of data, just using * brings back messed up entries
			string strSQL;
			MySqlDataReader dr; 
			// These are the double quote, carriage return (13) and line feed (10), all stripped
			// from the news text below.
			string qu="\"";
      char cr=(char)13;
      char nlf=(char)10;

			clsDatabaseStuff dbs = new clsDatabaseStuff();
			////get all the news items
			strSQL = "SELECT NewsDate,NewsText  FROM content_companynews ORDER BY NewsDate DESC";
			// The newest items come first.
			dr = dbs.FillDataReader(strSQL);

			while (dr.Read())
			{
			
			// The date uses the short date format of the current culture. Single and double quotes
			// and line breaks are removed from the text before it is appended.
			litNews.Text= litNews.Text+"<p><font face=verdana size=1><font color=green>"+String.Format("{0:d}",dr["Newsdate"] ) + "</font> - " + dr["NewsText"].ToString().Replace("'","").Replace(qu,"").Replace(cr.ToString(),"").Replace(nlf.ToString(),"")+ "</font></p>";
			}
			dr.Close();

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
