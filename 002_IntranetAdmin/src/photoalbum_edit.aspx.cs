/*
 * Edits one content_photoalbum row, picked by the PhotoID request value. On the first request the
 * page fills its fields from that row. Save can replace the photo file and always rewrites all
 * four columns. Cancel and save both return to photoalbum.aspx.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MySql.Data.MySqlClient;
using System.IO;

namespace IntranetAdmin
{
	public class content_photos_edit : System.Web.UI.Page
	{
		
		protected System.Web.UI.WebControls.Label lblSelectedFile;
		protected System.Web.UI.WebControls.Button cmdCancel;
		protected System.Web.UI.WebControls.Button cmdSave;
		protected System.Web.UI.HtmlControls.HtmlInputFile FileName;
		protected System.Web.UI.WebControls.TextBox txtDocumentGroup;
		protected System.Web.UI.HtmlControls.HtmlTableRow rwUpload;
		protected System.Web.UI.WebControls.TextBox txtDocumentDesc;
		protected System.Web.UI.WebControls.TextBox txtDocumentName;
		

		/// <summary>
		/// The row is read only when the page first loads, so edits typed in the fields are not
		/// overwritten on postback. The database object is still created on every request.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			string strSQL = "";
			clsDatabaseStuff db = new clsDatabaseStuff(); 

			
			if (!IsPostBack)
			{
				strSQL="SELECT PhotoGroup,PhotoDesc,PhotoLoc,PhotoName FROM  content_photoalbum" + 
					" WHERE PhotoID  = '" + Request["PhotoID"].Replace("\\", "\\\\").Replace("'", "''") + "'";
				MySqlDataReader dr = db.FillDataReader(strSQL);
				// If no row matches, the fields stay empty and a later save writes empty values.
				if (dr.Read()) 
				{
					// The label keeps the current file name through postbacks in view state, and
					// cmdSave_Click reads it back.
					this.lblSelectedFile.Text = dr["PhotoLoc"].ToString();
					this.txtDocumentGroup.Text = dr["PhotoGroup"].ToString();
					this.txtDocumentDesc.Text = dr["PhotoDesc"].ToString();
					this.txtDocumentName.Text = dr["PhotoName"].ToString();
				}
				// The reader is closed before the request ends.
				dr.Close();

			}

			
			
		}

		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("photoalbum.aspx" );
		}

		private void cmdSave_Click(object sender, System.EventArgs e)
		{
			// Starts from the stored file name, so saving without choosing a new file keeps
			// PhotoLoc as it was.
			string strFileName = this.lblSelectedFile.Text;
			string strSQL="";
			clsDatabaseStuff db = new clsDatabaseStuff(); 
			string strContainsQuote = "" + '"';
			string strContentType="";

			// An empty posted file name means no file was chosen, and the upload block is skipped.
			if(FileName.PostedFile.FileName.Length>0)
			{
				strContentType = FileName.PostedFile.ContentType.ToString();
				// Same content-type and executable-name check as the add page; a rejected file
				// stops the save entirely.
				if (strContentType=="application/octet-stream" || clsUploads.IsServerExecutable(FileName.PostedFile.FileName))
				{
					Response.Write("<script>alert('Cannot upload application files, images only!')</script>");
					return;
				}
				//upload photo
				strFileName = Path.GetFileName(FileName.PostedFile.FileName);
				strFileName = clsUploads.FreeName("/Intranet/PhotoAlbum/", strFileName);
				string photoAlbumPath = clsDatabaseStuff.MapPortalPath("/Intranet/PhotoAlbum/" + strFileName);
				FileName.PostedFile.SaveAs(photoAlbumPath);
				

			}
			// PhotoLoc doubles single quotes and keeps them. The three text fields remove single
			// and double quotes instead. So a file named a'b.jpg is stored as a'b.jpg, while a
			// description of a'b becomes ab.
			strSQL =  "UPDATE content_photoalbum SET " +
			
				"PhotoGroup='" + txtDocumentGroup.Text.Replace("\\","\\\\").Replace("'","").Replace(strContainsQuote,"")    + "'," +
				"    PhotoDesc='" + txtDocumentDesc.Text.Replace("\\","\\\\").Replace("'","").Replace(strContainsQuote,"")    + "'," +
				"    PhotoLoc='" + strFileName.Replace("\\","\\\\").Replace("'","''")    + "'," +
				"PhotoName = '" + txtDocumentName.Text.Replace("\\","\\\\").Replace("'","").Replace(strContainsQuote , "")    + "'  WHERE PhotoID = '" + Request["PhotoID"].Replace("\\", "\\\\").Replace("'", "''") + "'";
			db.ExecuteSQL(strSQL);	

			Response.Redirect("photoalbum.aspx?fn=updated" );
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
