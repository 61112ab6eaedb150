/*
 * Adds a photo to the album: it saves the uploaded file under /Intranet/PhotoAlbum/ and inserts
 * one row into content_photoalbum. The row holds the group, description, stored file name and
 * photo name. Cancel and a successful save both go back to photoalbum.aspx. A successful save adds
 * fn=added to that address.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;using MySql.Data.MySqlClient;
using System.IO;

namespace IntranetAdmin
{
	public class content_photos_add : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Button cmdCancel;
		protected System.Web.UI.WebControls.Button cmdSave;
		protected System.Web.UI.HtmlControls.HtmlInputFile FileName;
		protected System.Web.UI.WebControls.TextBox txtDocumentGroup;
		protected System.Web.UI.WebControls.Label lblLogoImage;
		protected System.Web.UI.HtmlControls.HtmlTableRow rwUpload;
		protected System.Web.UI.WebControls.TextBox txtDocumentDesc;
		protected System.Web.UI.WebControls.TextBox txtDocumentName;
	

		private void Page_Load(object sender, System.EventArgs e)
		{
						
		}

		/// <summary>
		/// Leaves without saving anything; no file is written and no row is inserted.
		/// </summary>
		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("photoalbum.aspx" );
		}

		/// <summary>
		/// Checks the upload, writes the file, then inserts the row, in that order. A rejected file
		/// ends the request before anything touches disk or the database.
		/// </summary>
		private void cmdSave_Click(object sender, System.EventArgs e)
		{
			string strContainsQuote = "" + '"';
			

			string strSQL="";
			clsDatabaseStuff db = new clsDatabaseStuff(); 
			string strContentType = FileName.PostedFile.ContentType.ToString();
			
			// Rejects a generic binary content type, or a file name that
			// clsUploads.IsServerExecutable flags. The alert is written and the method returns, so
			// the redirect below never runs and the form stays on screen.
			if (strContentType=="application/octet-stream" || clsUploads.IsServerExecutable(FileName.PostedFile.FileName))
			{
				Response.Write("<script>alert('Cannot upload application files, photos only!')</script>");
				return;
			}
			else
			{
				string strFileName = Path.GetFileName(FileName.PostedFile.FileName);
				// The bare client file name goes through clsUploads.FreeName for the album folder.
				// Whatever it returns is the name used both for the file on disk and for PhotoLoc,
				// so the two stay in step.
				strFileName = clsUploads.FreeName("/Intranet/PhotoAlbum/", strFileName);
				string photoAlbumPath = clsDatabaseStuff.MapPortalPath("/Intranet/PhotoAlbum/" + strFileName);
				FileName.PostedFile.SaveAs(photoAlbumPath);

				string strTimestamp = System.DateTime.Now.ToString();
				// Each value has backslashes doubled and all single and double quotes removed
				// before it goes between the SQL quotes. For example, O'Neil "Jr" becomes ONeil
				// Jr.
				strSQL = "INSERT INTO content_photoalbum(" +
						"PhotoGroup,"+
						"PhotoDesc," +
						"PhotoLoc," +
					    "PhotoName" +
					    ") VALUES('" +  
						txtDocumentGroup.Text.Replace("\\","\\\\").Replace("'","").Replace(strContainsQuote , "")   + "'" +
						",'" + txtDocumentDesc.Text.Replace("\\","\\\\").Replace("'","").Replace(strContainsQuote , "")   + "'" +
						",'" + strFileName.Replace("\\","\\\\").Replace("'","").Replace(strContainsQuote , "")   + "'" +
						",'" + txtDocumentName.Text.Replace("\\","\\\\").Replace("'","").Replace(strContainsQuote , "")   + "'" +
						")";
			
			
				db.ExecuteSQL( strSQL );
			
			
				// Runs only after ExecuteSQL returns. The fn=added flag tells the list page that a
				// photo was added.
				Response.Redirect("photoalbum.aspx?fn=added" );
				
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
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}
}
