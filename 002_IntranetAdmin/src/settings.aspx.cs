/*
 * Edits the settings row of the intranet table and the portal logo file. On first load Page_Load
 * copies the company name, the tag line and two Y/N flags into the form, and it shows logo.gif
 * when that file exists on disk. Uploading a picture writes it to logotmp.gif and previews it.
 * Saving then promotes logotmp.gif to logo.gif, caps its size and stores it with the other fields
 * in one UPDATE. The two files on disk are the only state carried from the upload postback to the
 * save postback, so a preview is kept only if Save runs afterwards.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;

//uses MySql

namespace IntranetAdmin
{
	/// <summary>
	/// Summary description for settings.
	/// </summary>
	public class settings : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox TextBox1;
		protected System.Web.UI.WebControls.TextBox TextBox2;
		protected System.Web.UI.WebControls.TextBox TextBox3;
		protected System.Web.UI.WebControls.TextBox TextBox4;
		protected System.Web.UI.HtmlControls.HtmlInputFile FileName;
		protected System.Web.UI.WebControls.TextBox CompanyName;
		protected System.Web.UI.WebControls.TextBox TagLine;
		protected System.Web.UI.WebControls.TextBox LogoWidth;
		protected System.Web.UI.WebControls.TextBox LogoHeight;
		protected System.Web.UI.WebControls.Label lblMessage;
		/// <summary>
		/// Receives raw HTML built by Page_Load or UploadLogo: an image tag whose width and height
		/// come from the stored or capped logo size.
		/// </summary>
		protected System.Web.UI.WebControls.Literal Logo;
		/// <summary>
		/// Receives an inline script that points imgA at the same URL plus a timestamp query, so
		/// the browser fetches the replaced file instead of a cached copy.
		/// </summary>
		protected System.Web.UI.WebControls.Literal litJS;
		protected System.Web.UI.HtmlControls.HtmlTableRow UploadLogo1;
		protected System.Web.UI.HtmlControls.HtmlTableRow UploadLogo2;
		protected System.Web.UI.WebControls.CheckBox chkCustomLogo;
		protected System.Web.UI.WebControls.Button cmdChangeLogo;
		protected System.Web.UI.WebControls.Label UploadText;
		protected System.Web.UI.WebControls.CheckBox chkIM;
		protected System.Web.UI.WebControls.CheckBox chkNTAuthenticate;
		protected System.Web.UI.WebControls.Label Msg;
		protected System.Web.UI.WebControls.Label lblLogoImage;
		protected System.Web.UI.HtmlControls.HtmlTableRow Tr1;
		protected System.Web.UI.WebControls.Button cmdSave;
		/// <summary>
		/// Gets an onLoad handler that calls the page's blinkit script when an upload is refused.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlGenericControl body;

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
			this.chkCustomLogo.CheckedChanged += new System.EventHandler(this.chkCustomLogo_CheckedChanged);
			this.cmdChangeLogo.Click += new System.EventHandler(this.cmdChangeLogo_Click);
			this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		/// <summary>
		/// Doubles each backslash and then each single quote, so a'b\c becomes a''b\\c inside a
		/// quoted SQL literal; null becomes an empty string.
		/// </summary>
		private static string EscapeSql(string value)
		{
			if(value==null)
				return "";
			return value.Replace("\\","\\\\").Replace("'","''");
		}

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Runs on every request before the button handlers, so the message is visible only on
			// the response to a refused upload.
			lblMessage.Visible=false;
			string sReturn = "" + Convert.ToChar(34);

			if(!IsPostBack)
			{
				clsDatabaseStuff dbobj = new clsDatabaseStuff();

				// Only the first row returned is used to fill the form.
				MySql.Data.MySqlClient.MySqlDataReader dr1 = dbobj.FillDataReader("SELECT CompanyName,TagLine,IM,LogoHeight,LogoWidth,NTAuthenticate   FROM intranet ");
				dr1.Read();
				CompanyName.Text = dr1["CompanyName"].ToString();
				TagLine.Text=dr1["TagLine"].ToString();
				string sIM=dr1["IM"].ToString();
				string sNTAuthenticate=dr1["NTAuthenticate"].ToString();
				string sLogoWidth=dr1["LogoWidth"].ToString();
				string sLogoHeight=dr1["LogoHeight"].ToString();
				dr1.Close();

				
				// Whether logo.gif exists on disk, not any database column, decides if the
				// custom-logo controls start checked and visible.
				string path="/Intranet/Logo/logo.gif";

				if(!File.Exists(clsDatabaseStuff.MapPortalPath("/Intranet/Logo/logo.gif")))
				{
					Logo.Text="No Image Selected";
					chkCustomLogo.Checked=false;
					cmdChangeLogo.Visible=false;
					lblLogoImage.Visible=false;
					UploadText.Visible=false;
					Logo.Visible=false;
					FileName.Visible=false;
				}
				else
				{
					lblLogoImage.Visible=true;
					Logo.Visible=true;
					UploadText.Visible=true;
					FileName.Visible=true;
					chkCustomLogo.Checked=true;
					cmdChangeLogo.Visible=true;
					// The stored LogoWidth and LogoHeight set the displayed size, for example 190
					// and 80 after a large upload was capped on save.
					Logo.Text="<a href='page.htm' value='Reload'><img width=" + sLogoWidth + " height=" + sLogoHeight + " border=0 name=imgA src='" + path + "' ></a>";
					litJS.Text="<script>try{document.Form1.imgA.src='" + path + "?' + (new Date()).getTime()} catch(e){}</script>";
				}

				// Any value other than exactly Y, including an empty column, leaves the box
				// unchecked; the same holds for NTAuthenticate below.
				if(sIM=="Y")
					chkIM.Checked=true;
				else
					chkIM.Checked=false;

				if(sNTAuthenticate=="Y")
					chkNTAuthenticate.Checked=true;
				else
					chkNTAuthenticate.Checked=false;
			}
		}

		private void cmdSave_Click(object sender, System.EventArgs e)
		{
			string sReturn = "" + Convert.ToChar(34);
			string sSQL="";
			clsDatabaseStuff dbobj = new clsDatabaseStuff();
			int iSize=0;
			int iWidth=0;
			int iHeight=0;
			bool bGotLogo = false;
			// Directory that holds logo.gif and the temporary logotmp.gif left by UploadLogo.
			string sPath = clsDatabaseStuff.MapPortalPath("/Intranet/Logo/");
			
			//First, look for a new logo to save, rename from temp file to logo
			if (File.Exists(sPath + "/logotmp.gif")) 
			{
				bGotLogo = true;
				// Overwrites any existing logo.gif before the temporary file is removed.
				File.Copy(sPath + "/logotmp.gif" ,sPath + "/logo.gif", true);
				File.Delete(sPath + "/logotmp.gif");
				// The promoted file is reopened to read its real pixel size, and that size is
				// stored; the LogoWidth and LogoHeight text boxes are not read here.
				System.IO.FileStream FileStreamIn = new System.IO.FileStream(sPath + "\\logo.gif",System.IO.FileMode.Open,System.IO.FileAccess.Read,System.IO.FileShare.Read) ; 
				iSize=0;
				iWidth=0;
				iHeight=0;
				using (System.Drawing.Image Ix = System.Drawing.Image.FromStream(FileStreamIn)) 
				{ 
					iSize = Convert.ToInt32(FileStreamIn.Length);
					iWidth = Ix.Width;
					iHeight = Ix.Height;
				} 

				FileStreamIn.Close();

				// Each side is capped on its own, so the aspect ratio is not kept: a 400 by 100
				// image is stored as 190 wide and 80 high.
				if(iHeight > 80)
					iHeight = 80;
				
				if(iWidth >190)
					iWidth = 190;
			}

			//Without a custom logo the width/height are reset and the logo file is removed
			if(chkCustomLogo.Checked==false)
			{
			
				// These zeros reach the database only if a temporary logo was also found;
				// otherwise the shorter UPDATE below leaves LogoHeight and LogoWidth unchanged.
				// File.Delete does not throw when logo.gif is already absent.
				iHeight=0;
				iWidth=0;
				File.Delete(sPath + "/logo.gif");
			}



			string sIM="";
			string sNTAuthenticate="";

			if(chkIM.Checked)
				sIM="Y";
			else
				sIM="N";

			if(chkNTAuthenticate.Checked)
				sNTAuthenticate="Y";
			else
				sNTAuthenticate="N";


			// With a new logo the capped size is written as well; neither statement has a WHERE
			// clause, so every row of intranet is changed.
			if(bGotLogo)
			{
				sSQL="UPDATE intranet SET CompanyName = '" + EscapeSql(CompanyName.Text) + "'," +
					"TagLine = '" + EscapeSql(TagLine.Text) + "'," + 
					"LogoHeight = " + iHeight + "," +
					"LogoWidth = " + iWidth + "," +
					"IM='" + sIM + "'," +
					"NTAuthenticate='" + sNTAuthenticate + "' ";
			}
			else
			{
				sSQL="UPDATE intranet SET CompanyName = '" + EscapeSql(CompanyName.Text) + "'," +
					"TagLine = '" + EscapeSql(TagLine.Text) + "'," + 
					"IM='" + sIM + "'," +
					"NTAuthenticate='" + sNTAuthenticate + "' ";
			}

			dbobj.ExecuteSQL(sSQL);

			// After the update, reloads the top frame of the window that opened this popup,
			// passing Key, Colors and UserID URL-encoded. It then shows a confirmation in the main
			// frame and closes the popup; the try block lets window.close run even if the main
			// frame cannot be reached.
			Response.Write("<script>opener.parent.fr_top.document.location.href='/Intranet/intranet_top.aspx?Key=" + Server.UrlEncode(Request["Key"]) + "&Colors=" + Server.UrlEncode(Request["Colors"]) + "&settabs=off&userid=" + Server.UrlEncode(Request["UserID"]) +  "'</script>");
			Response.Write("<script>try{opener.parent.fr_main.document.location='/IntranetAdmin/message.aspx?status=y&msg=Settings have been saved!'} catch(e){};window.close()</script>");

		}

		

		private void UploadLogo()
		{
			//Upload logo in temp file, save new logo on save and remove the temp file
						
			string sFileType=FileName.PostedFile.ContentType;
			string sPath = clsDatabaseStuff.MapPortalPath("/Intranet/Logo/");

			if(sFileType=="image/bmp" || 
				sFileType=="image/gif" || 
				sFileType=="image/jpg" || 
				sFileType=="image/pjpeg" || 
				sFileType=="image/jpeg" ||
				sFileType=="image/png")
			{
				FileName.PostedFile.SaveAs(sPath + "\\logotmp.gif");

				int iSize=0;
				int iWidth=0;
				int iHeight=0;

				System.IO.FileStream FileStreamIn = new System.IO.FileStream(sPath + "\\logotmp.gif",System.IO.FileMode.Open,System.IO.FileAccess.Read,System.IO.FileShare.Read) ; 
				using (System.Drawing.Image Ix = System.Drawing.Image.FromStream (FileStreamIn))
				{ 
					iSize = Convert.ToInt32(FileStreamIn.Length);
					iWidth = Ix.Width;
					iHeight = Ix.Height;
				} 
				FileStreamIn.Close();

				string path="/Intranet/Logo/logotmp.gif";

				// Uses the same caps as cmdSave, so the preview shows the size that will be
				// stored.
				if(iHeight >80)
					iHeight = 80;
				
				if(iWidth >190)
					iWidth = 190;

				Logo.Text="<a href='page.htm' value='Reload'><img width=" + iWidth + " height=" + iHeight + " border=0 name=imgA src='" + path + "' ></a>";

				litJS.Text="<script>try{document.Form1.imgA.src='" + path + "?' + (new Date()).getTime()} catch(e){}</script>";

			}
			else
			{
				// Nothing is saved, and the temporary file from any earlier upload is left as it
				// was.
				lblMessage.Text="Please select a valid image file!";
				lblMessage.Visible=true;
				body.Attributes.Add("onLoad", "javascript:blinkit();");
                return;
			}
		}

		protected void UploadImage(HttpPostedFile file)
		{
			
		}
		private void DisplayImageInfo(HttpPostedFile image) 
		{
			
		}

		private void chkLogo_CheckedChanged(object sender, System.EventArgs e)
		{
			
		}

		/// <summary>
		/// Shows or hides the same five controls as the two branches in Page_Load. Hiding them
		/// deletes nothing until Save, where an unchecked box removes logo.gif.
		/// </summary>
		private void chkCustomLogo_CheckedChanged(object sender, System.EventArgs e)
		{
			if(chkCustomLogo.Checked==true)
			{
				cmdChangeLogo.Visible=true;
				lblLogoImage.Visible=true;
				Logo.Visible=true;
				UploadText.Visible=true;
				FileName.Visible=true;
			}
			else
			{
				cmdChangeLogo.Visible=false;
				lblLogoImage.Visible=false;
				Logo.Visible=false;
				UploadText.Visible=false;
				FileName.Visible=false;
			}
		}

		/// <summary>
		/// Only previews the new logo; nothing is stored until cmdSave runs.
		/// </summary>
		private void cmdChangeLogo_Click(object sender, System.EventArgs e)
		{
			UploadLogo();
		}
	}
}
