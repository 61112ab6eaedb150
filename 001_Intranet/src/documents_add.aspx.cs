/*
 * Uploads a new document into the Documents folder and records it in data_reports under the tab
 * given by p. cmdSave_Click refuses uploads reported as octet-stream, names that
 * clsUploads.IsServerExecutable flags and names that contain a colon. It saves under a prefixed
 * name when the name is already taken, inserts the row with today's date and redirects to
 * documents.aspx with fn=added. cmdCancel_Click returns to the list without saving.
 */
namespace Intranet
{
    using System;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
	using System.IO ;




    public class documents_add : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.TextBox txtDocumentName;
        protected System.Web.UI.WebControls.TextBox txtDocumentGroup;
        protected System.Web.UI.WebControls.TextBox txtDocumentDesc;
        protected System.Web.UI.WebControls.Button cmdCancel;
        protected System.Web.UI.WebControls.Button cmdSave;
        protected System.Web.UI.HtmlControls.HtmlTableRow rwUpload;
        protected System.Web.UI.HtmlControls.HtmlInputFile FileName;
	
        /// <summary>
        /// Doubles backslashes and then single quotes for single-quoted MySQL literals; null gives
        /// an empty string.
        /// </summary>
        private static string EscapeSql(string value)
        {
            if (value == null)
                return "";
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }

        private void Page_Load(object sender, System.EventArgs e)
        {
         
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

    
            
         //get tabname
            sqlStr = "select tabname from intranet_tabs where tabid='" + EscapeSql(Request["p"]) + "'" ;
            MySql.Data.MySqlClient.MySqlDataReader dr = ds.FillDataReader (sqlStr);
            dr.Read();
            string strTabName = dr["tabname"].ToString ();
            dr.Close() ;



            
            string strMimeType = FileName.PostedFile.ContentType;
            // GetFileName keeps only the last path segment, so a browser that sends a full client
            // path such as C:\docs\a.pdf yields a.pdf.
            string strFileName = Path.GetFileName (FileName.PostedFile.FileName);            
            
            // Any of these three tests stops the upload with an alert and leaves the page in
            // place; no file is saved and no row is added.
            if (strMimeType == "application/octet-stream" || clsUploads.IsServerExecutable(strFileName) || strFileName.IndexOf(':') >= 0)
                Response.Write("<script>alert('Cannot upload application files, documents only!')</script>") ;                
                
            else
            {
                // A name already present gets a 32-digit hex GUID and an underscore in front, so
                // a.pdf becomes <guid>_a.pdf. This keeps the existing file from being overwritten,
                // and ReportURL stores the name actually saved.
                string strPath = Server.MapPath ("/Intranet//Documents/" + strFileName);
                if (File.Exists(strPath))
                {
                    strFileName = Guid.NewGuid().ToString("N") + "_" + strFileName;
                    strPath = Server.MapPath ("/Intranet//Documents/" + strFileName);
                }
                FileName.PostedFile.SaveAs(strPath);
            
                //create dates
                string sDate=DateTime.Now.ToString ();
                // The time goes to text and back in the current culture, and only year, month and
                // day are kept, without zero padding, so month 3 day 7 ends in -3-7.
                DateTime dTime = Convert.ToDateTime (sDate);
                string strYear =dTime.Year.ToString () ;
                string strMonth =dTime.Month.ToString () ;
                string strDay=dTime.Day .ToString () ;
                string strFullDate= strYear + "-" + strMonth + "-" + strDay  ;
            
            

                // ReportType is c~ plus the tab id, the value documents.aspx filters on; ReportURL
                // holds only the saved file name.
                sqlStr = "INSERT INTO data_reports(ReportGroup,ReportType,ReportName,ReportDesc,ReportURL,LastUpdated) " +
                    "VALUES('" + EscapeSql(txtDocumentGroup.Text) + "','c~"+EscapeSql(Request["p"]) +"','"+ EscapeSql(txtDocumentName.Text) +"','"+ 
                    EscapeSql(txtDocumentDesc.Text) + "','"+ EscapeSql(strFileName) +"','" + strFullDate + "')";        
            
                ds.ExecuteSQL (sqlStr);
                // fn=added makes documents.aspx show its Document added alert.
                Response.Redirect ("documents.aspx?p=" + Request["p"] + "&fn=added");  
            }
        }
    }
}
