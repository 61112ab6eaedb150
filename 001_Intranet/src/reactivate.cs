/*
 * Activates the intranet. When the button is clicked, it sends a request carrying this server's
 * machine name to a remote activation service. If the reply body is exactly "ok", it sets
 * AccessMode to 'Y' on the intranet table and ends the response with a confirmation. Any other
 * reply shows "Invalid Activation Code!". Exceptions, including a timeout, are caught and produce
 * no output. EncryptSvr passes a string to clsDatabaseStuff.Encrypt together with the six settings
 * held in fields.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Intranet;
using MySql.Data.MySqlClient;
using System.Web.Mail;
using System.Net;
using System.IO;
using System.Security.Principal;
using System.Security.Cryptography;

namespace Intranet
{
	/// <summary>
	/// Summary description for Login.
	/// </summary>
	public class reactivate : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label CompanyName;
		protected System.Web.UI.WebControls.Label CompanyTag;
		protected System.Web.UI.WebControls.Label CompanyNameShdw;
		protected System.Web.UI.WebControls.TextBox txtCode;
		protected System.Web.UI.WebControls.Button cmdActivate;
		protected System.Web.UI.WebControls.Label lblError;

		/// <summary>
		/// These six settings are passed together to Encrypt. set_pwd declares the same six values.
		/// </summary>
		string passPhrase = "PASSPHRASE_PLACEHOLDER";
		string saltValue = "SALT_PLACEHOLDER";
		string hashAlgorithm = "SHA1";
		int passwordIterations = 2;
		string initVector = "IV_PLACEHOLDER16";
		int keySize = 256;

		private void Page_Load(object sender, System.EventArgs e)
		{
			
		}

		/// <summary>
		/// The result is whatever clsDatabaseStuff.Encrypt returns for s under the field settings.
		/// </summary>
		public string EncryptSvr(string s)
		{
			clsDatabaseStuff db = new clsDatabaseStuff();

			string myPlaintext = s;
			string myCipherText = db.Encrypt(myPlaintext,passPhrase,saltValue,
				hashAlgorithm,passwordIterations,initVector,keySize);
			return myCipherText;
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
			this.cmdActivate.Click += new System.EventHandler(this.cmdActivate_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void cmdActivate_Click(object sender, System.EventArgs e)
		{
			string strSQL = "";
			clsDatabaseStuff db = new clsDatabaseStuff();
	
			try
			{
				// The machine name is appended without URL encoding.
				HttpWebRequest httpRequest = WebRequest.Create("http://activation.example/checkActivation.aspx?svr=" + Server.MachineName) as HttpWebRequest;
				// The timeout is 15000 ms. When it runs out, GetResponse throws, and the empty
				// catch below ends the click silently.
				httpRequest.Timeout = 15000; // 15 Seconds

				HttpWebResponse httpResponse = httpRequest.GetResponse() as HttpWebResponse;                				
			
				// Only a received, non-null response is read; otherwise nothing is shown.
				if (httpRequest.HaveResponse && httpResponse != null)
				{					
					StreamReader sr = new StreamReader(httpResponse.GetResponseStream());    	
					string ret = sr.ReadToEnd();
				
					// The comparison is exact and case-sensitive, so "OK" or "ok" followed by a
					// newline counts as invalid.
					if (ret == "ok")
					{
						strSQL = "update intranet set AccessMode = 'Y'";
						db.ExecuteSQL(strSQL);
						Response.Write("<style> BODY { BACKGROUND-POSITION: right 50%; BACKGROUND-IMAGE: url(graphics/menu_bg.gif); BACKGROUND-REPEAT: repeat-y } </style><table><tr><td><img align=absmiddle border=0 src=graphics/exclamation.jpg></td><td><font style='font-size:22px;color:orange'>Your account is now active!</font></td><tr><td></td><td><a href='' style='font-family:arial;color:blue;text-decoration:underline' onclick='window.close();return false'>click here to close this window</a></td></tr></table>");
						// Response.End stops the page so the form isn't rendered after the
						// message. In ASP.NET it raises ThreadAbortException, which the catch
						// below takes but the runtime raises again, so the page still stops.
						Response.End();						
					}
					else
					{						
						lblError.Visible = true;
						lblError.Text = "Invalid Activation Code!";
					}
				}				  				
			}
			catch (System.Exception)
			{
			}
		}
	}
}
