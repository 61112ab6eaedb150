/*
 * A login-styled page for setting a user's first password. Page_Load fills the company name, tag
 * line and logo from the first intranet row. The save handler works only for an existing user
 * whose stored password is empty, then writes the new password. It encrypts the UserID and Colors
 * query values with the fixed settings, marks the session as logged in and redirects to
 * fr_default.aspx with both encrypted values.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Intranet;
using MySql.Data.MySqlClient;
using System.Security.Cryptography;

namespace Intranet
{
	/// <summary>
	/// Summary description for Login.
	/// </summary>
	public class set_pwd : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Literal imgLogo;
		protected System.Web.UI.WebControls.Label CompanyName;
		protected System.Web.UI.WebControls.Label CompanyTag;
		protected System.Web.UI.WebControls.Label CompanyNameShdw;
		protected System.Web.UI.WebControls.Label lblUserName;
		protected System.Web.UI.HtmlControls.HtmlTable HeaderTable;
		protected System.Web.UI.WebControls.TextBox txtUserID;
		protected System.Web.UI.WebControls.TextBox txtPassword;
		protected System.Web.UI.WebControls.Label lblError;
		protected System.Web.UI.WebControls.Label Label4;
		protected System.Web.UI.WebControls.Button cmdSavePWD;
		protected System.Web.UI.WebControls.Literal LogoAlign;

		/// <summary>
		/// These are the same six values reactivate passes to Encrypt.
		/// </summary>
		private string passPhrase = "PASSPHRASE_PLACEHOLDER";
		private string saltValue = "SALT_PLACEHOLDER";
		private string hashAlgorithm = "SHA1";
		private int passwordIterations = 2;
		private string initVector = "IV_PLACEHOLDER16";
		private int keySize = 256;
	

		/// <summary>
		/// Null becomes an empty string; backslashes are doubled, then single quotes.
		/// </summary>
		private static string EscapeSql(string value)
		{
			if (value == null)
				return "";
			return value.Replace("\\", "\\\\").Replace("'", "''");
		}

		private void Page_Load(object sender, System.EventArgs e)
		{
			MySqlDataReader rs;	
			clsDatabaseStuff db=new clsDatabaseStuff();
			
			// Read is unchecked, so this needs at least one intranet row.
			rs = db.FillDataReader("SELECT TagLine,CompanyName,LogoWidth,LogoHeight FROM intranet");
			rs.Read();
			// An empty tag line is replaced by a small non-breaking space and the logo is aligned
			// to the top; a filled tag line centres the logo.
			if (rs["TagLine"].ToString().Length<1) 
			{				
				CompanyTag.Text="<font style='font-size:11px'>&nbsp;</font>";
				LogoAlign.Text = "top";
				
			}
			else
			{
				CompanyTag.Text=rs["TagLine"].ToString();
				LogoAlign.Text = "center";
			}

			CompanyName.Text=rs["CompanyName"].ToString();
			CompanyNameShdw.Text=rs["CompanyName"].ToString();
			
			// The stored logo file, if present, is drawn at LogoWidth by LogoHeight from the same
			// row. This is why rs is closed only after this step.
			if (File.Exists(Server.MapPath("/Intranet/Logo/logo.lgo")))
				imgLogo.Text="<table cellpadding=0 cellspacing=0><tr><td style='border-top:1px inset;border-bottom:1px outset;border-left:2px outset;border-right:1px inset;'>" + 
					"	<img border=0 src='/Intranet/Logo/logo.lgo' Width='" + rs["LogoWidth"].ToString() + "' Height='" + rs["LogoHeight"].ToString() + "'></tr></table>";
			else
				imgLogo.Text="<img src=graphics/logo-right2.gif border=0 >";

			rs.Close();
		}

		private void cmdSavePWD_Click(object sender, System.EventArgs e)
		{
			string strSQL = "";
			clsDatabaseStuff db=new clsDatabaseStuff();
			MySqlDataReader rsUser = db.FillDataReader("SELECT Password FROM user_info WHERE UserID = @UserID", new MySqlParameter("@UserID", Request["UserID"]));
			// The password can be set only when the user row exists and its stored password is
			// empty. This refuses both unknown users and users who already have a password.
			bool canSet = rsUser.Read() && rsUser["Password"].ToString().Length < 1;
			rsUser.Close();
			if (!canSet)
			{
				lblError.Text = "Password cannot be set for this user.";
				lblError.Visible = true;
				return;
			}
			// The password and UserID are escaped with EscapeSql and concatenated into the SQL.
			strSQL ="UPDATE user_info SET Password = '" + EscapeSql(txtPassword.Text) + "' WHERE UserID = '" + EscapeSql(Request["UserID"]) + "'";
			db.ExecuteSQL(strSQL);			
						
			// Both values come from the query string, not from the text boxes, and are encrypted
			// with the same fixed settings.
			string myCipherText = db.Encrypt(Request["UserID"],passPhrase,saltValue,
				hashAlgorithm,passwordIterations,initVector,keySize);

			string myColors = db.Encrypt(Request["Colors"],passPhrase,saltValue,
				hashAlgorithm,passwordIterations,initVector,keySize);

			// The session flag is set before the redirect, because Response.Redirect ends the
			// response.
			Session["LoggedIn"]="Y";
			Response.Redirect("fr_default.aspx?u=" + myCipherText + "&c=" + myColors);
				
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
			this.cmdSavePWD.Click += new System.EventHandler(this.cmdSavePWD_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}
}
