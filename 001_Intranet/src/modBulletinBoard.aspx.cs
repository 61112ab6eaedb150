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
	/// Summary description for modBulletinBoard.
	/// </summary>
	public class modBulletinBoard : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DataGrid dg;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			//// have to select each piece of data, just using * brings back messed up entries
			string strSQL;
			MySqlDataReader dr; 
			clsDatabaseStuff dbs = new clsDatabaseStuff();

			// The inner join drops messages whose UserID has no User_Info row. Name is "FName
			// LName", and the newest message comes first.
			strSQL = "SELECT  MessageID, MessageDate, Subject, Detail, CONCAT(User_Info.FName,' ',User_Info.LName) As 'Name' FROM  " +
						" content_bulletinboard INNER JOIN User_Info ON content_bulletinboard.UserID = User_Info.UserID" +
						 " ORDER By MessageDate DESC" ;
			dr = dbs.FillDataReader(strSQL);

			//And bind it to the datagrid component.
			dg.DataSource=dr;
			// Binding reads the whole forward-only reader, so it has to finish before the Close
			// below.
			dg.DataBind();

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
