using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Intranet;
using MySql.Data.MySqlClient;


namespace Intranet
{
	/// <summary>
	/// Summary description for set_color.
	/// </summary>
	public class set_color : System.Web.UI.Page
	{

		private static string EscapeSql(string value)
		{
			if (value == null)
				return "";
			return value.Replace("\\", "\\\\").Replace("'", "''");
		}

		private void Page_Load(object sender, System.EventArgs e)
		{
			string strSQL = "";
			clsDatabaseStuff db = new clsDatabaseStuff();
			if (db.KeyUser(Request["Key"]) != Request["UserID"]) return;	// the Key of intranet_top, whose setColor calls this page
			
			if (Request["UserID"] == "admin")
			{
				strSQL = "update intranet set defaultcolor = '" + EscapeSql(Request["rColor"]) + "'";
				db.ExecuteSQL(strSQL);	
				
				strSQL = "update user_info set usercolor = '" + EscapeSql(Request["rColor"]) + "' where userid = 'admin'";
				db.ExecuteSQL(strSQL);
			}
			else
			{				
				strSQL = "update user_info set usercolor = '" + EscapeSql(Request["rColor"]) + "' where userid = '" + EscapeSql(Request["UserID"]) + "'";
				db.ExecuteSQL(strSQL);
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
