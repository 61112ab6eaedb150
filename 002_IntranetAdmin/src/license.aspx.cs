using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace IntranetAdmin
{
	/// <summary>
	/// Summary description for license.
	/// </summary>
	public class license : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox txtKey;
		protected System.Web.UI.WebControls.Literal litJS;
		protected System.Web.UI.WebControls.Label lblError;

        /// <summary>
        /// These values are passed unchanged to DataStuff.Decrypt. A key only decrypts with the
        /// same values used to produce it.
        /// </summary>
        private string passPhrase = "PASSPHRASE_PLACEHOLDER";          // can be any string
        private string saltValue = "SALT_PLACEHOLDER";           // can be any string
        private string hashAlgorithm = "SHA1";             // can be "SHA1"
        private int passwordIterations = 2;                // can be any number
        private string initVector = "IV_PLACEHOLDER16";    // must be 16 bytes
        private int keySize = 256;     


		private void Page_Load(object sender, System.EventArgs e)
		{

        // The client script blocks an empty key. Otherwise it posts to license.aspx?fn=newkey,
        // which runs NewKey_Click below. The form must be named Form1 and hold a field txtKey.
        litJS.Text="<script>function validateForm()" + "{" + "if(document.Form1.txtKey.value=='')" + "" + "{ alert('Please enter a valid Key!');"; 
        litJS.Text=litJS.Text + "return false}" ; 
        litJS.Text=litJS.Text + "\telse {document.Form1.action='license.aspx?fn=newkey'; document.Form1.submit()}}</script>";
        // This check runs on every request carrying fn=newkey, postbacks included.
        if (Request["fn"]=="newkey") NewKey_Click();

		}

        private void NewKey_Click()
        {
            string SQL;

            clsDatabaseStuff DataStuff = new clsDatabaseStuff();            

            try
            {
                // Any failure in decrypting or saving lands in the catch and shows the error
                // label. The UPDATE has no WHERE, so every intranet row gets the key.
                string strKey = DataStuff.Decrypt(txtKey.Text,this.passPhrase,this.saltValue,this.hashAlgorithm,this.passwordIterations,this.initVector,this.keySize);
                SQL = "UPDATE intranet SET LKey = '" + SqlText(strKey) + "'";
                DataStuff.ExecuteSQL(SQL);   
             
                Response.Redirect("users_add.aspx");
            }
            catch (Exception err)
            {
                   lblError.Visible = true;
                  lblError.Text = "Please enter a valid Key!";
            }
        }

		// escapes a value for use inside a quoted SQL literal
		private static string SqlText(string value)
		{
			if (value == null)
				return "";
			return MySql.Data.MySqlClient.MySqlHelper.EscapeString(value);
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
