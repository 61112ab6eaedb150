/*
 * Replaces the file behind an existing data_reports row, chosen by the id request value, with a
 * newly uploaded one. Page_Load fills the name label and group box from the n and g query values.
 * cmdSave_Click screens the upload and picks a file name in the Documents folder. It then saves
 * the file, points the row's ReportURL at it and returns to documents.aspx with fn=updated.
 */
namespace Intranet
{
    using System;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
	using System.IO ;

    public class documents_checkin : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.Label txtDocumentName;
        protected System.Web.UI.WebControls.TextBox txtDocumentGroup;
        protected System.Web.UI.WebControls.TextBox txtDocumentDesc;
        protected System.Web.UI.WebControls.Button cmdCancel;
        protected System.Web.UI.WebControls.Button cmdSave;
        protected System.Web.UI.HtmlControls.HtmlTableRow rwUpload;
        protected System.Web.UI.HtmlControls.HtmlInputFile FileName;
	
        private static string EscapeSql(string value)
        {
            if (value == null)
                return "";
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }

        private void Page_Load(object sender, System.EventArgs e)
        {
            // Runs on every request, postbacks too, so the group box is reset from g each time.
            // The name goes into a Label and is HTML-encoded here, while the TextBox encodes its
            // own value when it renders.
            txtDocumentName.Text = Server.HtmlEncode(Request["n"]);
            txtDocumentGroup.Text = Request["g"];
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
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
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
            Response.Redirect("documents.aspx?p=" + Request["p"] );
        }

        private void cmdSave_Click(object sender, System.EventArgs e)
        {
            
            string sqlStr="";
            clsDatabaseStuff ds = new clsDatabaseStuff();

            
            string strMimeType = FileName.PostedFile.ContentType;
            
            // Only the MIME type the browser reported is checked here; the test based on the name
            // follows once the name is known.
            if (strMimeType == "application/octet-stream")
                Response.Write("<script>alert('Cannot upload application files, documents only!')</script>") ;                
                
            else
            {
                // Trailing dots and spaces are trimmed before the name test, so report.pdf. is
                // handled as report.pdf.
                string strFileName = Path.GetFileName (FileName.PostedFile.FileName).TrimEnd('.', ' ');            
                string strExt = Path.GetExtension(strFileName).ToLowerInvariant();
                if (clsUploads.IsServerExecutable(strFileName))
                {
                    Response.Write("<script>alert('Cannot upload application files, documents only!')</script>") ;
                    return;
                }
                string strPath = Server.MapPath ("/Intranet//Documents/" + strFileName);
                string strCurrent = "";
                // The row's current file name is read with a bound parameter; if no row matches,
                // strCurrent stays empty.
                MySql.Data.MySqlClient.MySqlDataReader dr = ds.FillDataReader("select ReportURL from data_reports where reportid = @id", new MySql.Data.MySqlClient.MySqlParameter("@id", Request["id"]));
                if (dr.Read())
                    strCurrent = dr["ReportURL"].ToString();
                dr.Close();
                // An existing file keeps its name only when it is this row's own file, which is
                // then overwritten. A clash with any other file puts a GUID before the lower-cased
                // extension, so Plan.PDF becomes Plan_<32 hex digits>.pdf. The comparison is
                // case-sensitive.
                if (File.Exists(strPath) && strCurrent != strFileName)
                {
                    strFileName = Path.GetFileNameWithoutExtension(strFileName) + "_" + Guid.NewGuid().ToString("N") + strExt;
                    strPath = Server.MapPath ("/Intranet//Documents/" + strFileName);
                }
                FileName.PostedFile.SaveAs(strPath);
            
            

                // ReportURL gets the bare file name, the same form documents_add.aspx stores.
                sqlStr = @"UPDATE data_reports SET ReportURL = '" + EscapeSql(strFileName) + @"' where reportid = '" + EscapeSql(Request["id"]) + "'";
            
                ds.ExecuteSQL (sqlStr);
                // fn=updated makes documents.aspx show its Document updated alert.
                Response.Redirect ("documents.aspx?p=" + Request["p"] + "&fn=updated");  
            }
        }
	
        public documents_checkin()
        {
            
        }

	
    }
}
