/*
 * Edits an existing forms document identified by the DocumentID query value. The first load fills
 * the text boxes and shows the stored file name in a label. Save keeps that file name unless a new
 * file is posted; a new file goes through a type check and the same unique naming as on the add
 * page. All four columns are then written back before returning to the list.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;
using MySql.Data.MySqlClient;

namespace IntranetAdmin
{
	/// <summary>
	/// Summary description for content_forms_edit.
	/// </summary>
	public class content_forms_edit : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label lblSelectedFile;
		protected System.Web.UI.WebControls.Button cmdCancel;
		protected System.Web.UI.WebControls.Button cmdSave;
		protected System.Web.UI.HtmlControls.HtmlInputFile FileName;
		protected System.Web.UI.WebControls.TextBox txtDocumentName;
		protected System.Web.UI.WebControls.TextBox txtDocumentGroup;
		protected System.Web.UI.HtmlControls.HtmlTableRow rwUpload;
		protected System.Web.UI.WebControls.TextBox txtDocumentDesc;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
            string sSQL = "";
            clsDatabaseStuff myDB = new clsDatabaseStuff();

            if (!IsPostBack)
            {
                sSQL = "SELECT DocumentGroup,DocumentName,DocumentDesc,DocumentLoc"
                    + " FROM  content_formsdocs "
                    + " WHERE DocumentID  = @DocumentID";

                MySql.Data.MySqlClient.MySqlDataReader rdr = myDB.FillDataReader(sSQL, new MySqlParameter("@DocumentID", Request["DocumentID"]));
                // If no row matches, the fields stay empty.
                if (rdr.Read())
                {
                    // The label carries the stored file name across the postback, and Save writes
                    // it back when no new file is chosen.
                    lblSelectedFile.Text = rdr["DocumentLoc"].ToString();
                    txtDocumentName.Text = rdr["DocumentName"].ToString();
                    txtDocumentGroup.Text = rdr["DocumentGroup"].ToString();
                    txtDocumentDesc.Text = rdr["DocumentDesc"].ToString();
                }
                rdr.Close();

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

		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("companyforms.aspx");
		}

		private void cmdSave_Click(object sender, System.EventArgs e)
		{

            string filename = lblSelectedFile.Text;
			string sSQL = "";
            clsDatabaseStuff myDB = new clsDatabaseStuff();

            // An empty posted file name means no file was chosen, so the old DocumentLoc is kept.
            if (FileName.PostedFile.FileName.Length > 0)
            {
                string filetype = (String)FileName.PostedFile.ContentType;


                // The full posted name goes straight to clsUploads.IsServerExecutable; a refused
                // file ends the save, so no column changes.
                if (filetype == "application/octet-stream" || clsUploads.IsServerExecutable(FileName.PostedFile.FileName))
                {
                    Response.Write("<script>alert('Cannot upload application files, documents only!')</script>");
                    return;
                }

                filename = Guid.NewGuid().ToString("N") + "_" + (String)Path.GetFileName(FileName.PostedFile.FileName);
                string savepath = clsDatabaseStuff.MapPortalPath("/Intranet//Documents/" + filename);
                
                FileName.PostedFile.SaveAs(savepath);
            }



            sSQL = "UPDATE content_formsdocs"
                + " SET DocumentGroup=@DocumentGroup,"
                + "    DocumentName=@DocumentName,"
                + "    DocumentDesc=@DocumentDesc,"
                + "    DocumentLoc=@DocumentLoc"
                + "  WHERE DocumentID = @DocumentID";

            myDB.ExecuteSQL(sSQL,
                new MySqlParameter("@DocumentGroup", txtDocumentGroup.Text),
                new MySqlParameter("@DocumentName", txtDocumentName.Text),
                new MySqlParameter("@DocumentDesc", txtDocumentDesc.Text),
                new MySqlParameter("@DocumentLoc", filename),
                new MySqlParameter("@DocumentID", Request["DocumentID"]));

            // Redirects without fn, so the list shows no confirmation.
            Response.Redirect("companyforms.aspx");

		}
	}
}
