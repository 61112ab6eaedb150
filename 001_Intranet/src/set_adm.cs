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
	/// Summary description for set_adm.
	/// </summary>
	public class set_adm : System.Web.UI.Page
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

			string values = Request["UserID"];
			if (values == null)
				return;
			string[] parts;
			string color;
			parts = values.Split('~');
			if (parts.Length < 2)
				return;
			if (db.KeyUser(Request["Key"]) != parts[0]) return;	// the Key of intranet_top, whose adminHelp calls this page
			MySqlDataReader rsAdm = db.FillDataReader("SELECT Admin FROM user_info WHERE UserID = @UserID", new MySqlParameter("@UserID", parts[0]));
			bool isAdmin = rsAdm.Read() && rsAdm["Admin"].ToString() == "Y";
			rsAdm.Close();
			if (!isAdmin)
			{
				Response.StatusCode = 403;
				return;
			}
			color = parts[1];			
			strSQL = "update intranet set adminhelpbox = '" + EscapeSql(color) + "'";					
			db.ExecuteSQL(strSQL);	
			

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
