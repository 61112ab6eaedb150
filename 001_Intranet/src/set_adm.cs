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
		// the Key of intranet_top, whose adminHelp calls this page, as content_myviews checks it
		private string passPhrase = "PASSPHRASE_PLACEHOLDER";
		private string saltValue = "SALT_PLACEHOLDER";
		private string hashAlgorithm = "SHA1";
		private int passwordIterations = 2;
		private string initVector = "IV_PLACEHOLDER16";
		private int keySize = 256;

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
			string keyUser = "";
			try
			{
				keyUser = db.Decrypt(Request["Key"].Replace(" ","+"),passPhrase,saltValue,hashAlgorithm,passwordIterations,initVector,keySize);
			}
			catch(Exception) {}
			if (keyUser != parts[0]) return;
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
