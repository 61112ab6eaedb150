/*
 * Loads one row of content_formsdocs for editing and saves the edited row back. On the first
 * request, Page_Load reads the row whose DocumentID comes from the ID query value, fills the text
 * boxes and picks link or upload mode from the stored location. The four radio handlers show one
 * input table and hide the other three. cmdSave_Click rebuilds an UPDATE from the boxes,
 * optionally saving a newly posted file under /Intranet/Reports/ first, and on success returns to
 * reportsforms.aspx with fn=updated.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace IntranetAdmin
{
    public class reportsforms_edit : System.Web.UI.Page
    {
        protected Button cmdSave;
        protected Button cmdCancel;
        protected Button Button1;
        protected RadioButton rdOLAP;
        protected RadioButton rdBuild;
        /// <summary>
        /// One of four mutually displayed input areas; the radio handlers keep exactly one of
        /// rwOLAP, rwBuild, rwLink and rwUpload visible.
        /// </summary>
        protected HtmlTable rwOLAP;
        protected HtmlTableRow rwBuild;
        protected HtmlTable tblOLAP;
        protected HtmlInputFile FileName;
        protected Literal litJS;
        protected RadioButton rdUpload;
        protected RadioButton rdLink;
        protected HtmlTable rwLink;
        protected HtmlInputText txtReportLink;
        protected HtmlTable rwUpload;
        protected TextBox txtReportName;
        protected TextBox txtReportDesc;
        protected Button cmdChangeReport;
        protected TextBox txtReportGroup;
        /// <summary>
        /// Holds the stored document location shown in upload mode; cmdSave_Click reuses it when no
        /// new file is posted.
        /// </summary>
        protected Label lblSelectedFile;
        protected HtmlInputText txtOLAPServer;
        protected HtmlInputText txtOLAPDB;
        protected HtmlInputText txtOLAPCube;
        protected CheckBox chkActive;

        private void Page_Load(object sender, EventArgs e)
        {
            // Filling the boxes only on the first request keeps the user's edits from being
            // overwritten on postbacks.
            if (!IsPostBack)
            {
                clsDatabaseStuff intranet = new clsDatabaseStuff();

                MySql.Data.MySqlClient.MySqlDataReader dr;
                string sql = "";

                int reportId;
                // A missing or non-numeric ID leaves reportId at 0, for example "abc" gives 0.
                int.TryParse(Request["ID"], out reportId);

                // Columns the edit form does not use are aliased as empty strings, so the reader
                // exposes a fixed set of column names.
                sql = "SELECT DocumentID As ReportID, DocumentName As ReportName, '' As LastUpdated, DocumentGroup As ReportGroup, DocumentDesc As ReportDesc,'' As ReportType,DocumentLoc as  ReportURL, '' As Active,'' As OLAPServer,'' As OLAPDB,'' As OLAPCube FROM content_formsdocs WHERE DocumentID = " + reportId;
                dr = intranet.FillDataReader(sql);
                dr.Read();
                txtReportName.Text = dr["ReportName"].ToString();
                txtReportDesc.Text = dr["ReportDesc"].ToString();
                txtReportGroup.Text = dr["ReportGroup"].ToString();


                if (dr["ReportURL"].ToString().StartsWith("http://" ))
                {
                        rdUpload.Checked = false;
                        rdLink.Checked = true;
                        rdOLAP.Checked = false;
                        rdBuild.Checked = false;
                        rwLink.Visible = true;
                        rwUpload.Visible = false;
                        rwOLAP.Visible = false;
                        rwBuild.Visible = false;
                        txtReportLink.Value = dr["ReportURL"].ToString();
                }
                else
                {
                        rdUpload.Checked = true;
                        rdLink.Checked = false;
                        rdOLAP.Checked = false;
                        rdBuild.Checked = false;
                        rwUpload.Visible = true;
                        rwLink.Visible = false;
                        rwOLAP.Visible = false;
                        rwBuild.Visible = false;
                        lblSelectedFile.Text = dr["ReportURL"].ToString();
                }

              
                // The reader is closed once every needed value has been copied into the controls.
                dr.Close();


            }
        }

        #region Web Form Designer generated code
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // InitializeComponent runs before base.OnInit so the Load and control event handlers
            // are attached before those events can fire.
            base.OnInit(e);
        }
		
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {    
            this.rdUpload.CheckedChanged += new System.EventHandler(this.rdUpload_CheckedChanged);
            this.rdLink.CheckedChanged += new System.EventHandler(this.rdLink_CheckedChanged);
            this.rdOLAP.CheckedChanged += new System.EventHandler(this.rdOLAP_CheckedChanged);
            this.rdBuild.CheckedChanged += new System.EventHandler(this.rdBuild_CheckedChanged);
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
        private void cmdSave_Click(object sender, System.EventArgs e)
        {
            string sql="";
            clsDatabaseStuff intranet = new clsDatabaseStuff();

            int reportId;
            // Parsed the same way as in Page_Load, so the UPDATE targets the row that was loaded.
            int.TryParse(Request["ID"], out reportId);

            String strFileName;
            
            String strDocPath;

            if (rdUpload.Checked == true)
            {

                string FileType = FileName.PostedFile.ContentType;

                // An empty file input keeps the previously stored location from the label.
                if (FileName.Value == "")
                    strFileName = lblSelectedFile.Text;
                else
                {

                    // Uploads are rejected when the browser reports a generic binary type or
                    // clsUploads.IsServerExecutable flags the name, and nothing is saved or
                    // updated.
                    if (FileType == "application/octet-stream" || clsUploads.IsServerExecutable(FileName.PostedFile.FileName))
                    {
                        Response.Write("<script>alert('Cannot upload application files, documents only!')</script>");
                        return;
                    }

                    // GetFileName keeps only the last path segment, for example "C:\docs\a.pdf"
                    // becomes "a.pdf".
                    strFileName = System.IO.Path.GetFileName(FileName.PostedFile.FileName);
                    // clsUploads.FreeName is given the folder and name, and its result is both the
                    // saved file's name and the stored DocumentLoc.
                    strFileName = clsUploads.FreeName("/Intranet/Reports/", strFileName);
                    strDocPath = clsDatabaseStuff.MapPortalPath("/Intranet/Reports/" + strFileName);
                    FileName.PostedFile.SaveAs(strDocPath);

                }


                // Each text value has single quotes doubled before it is placed inside a quoted
                // literal, for example O'Brien becomes O''Brien.
                sql = "UPDATE content_formsdocs SET DocumentGroup='" + txtReportGroup.Text.Replace("'", "''") + "',DocumentName='" + txtReportName.Text.Replace("'", "''") + "',DocumentDesc='" + txtReportDesc.Text.Replace("'", "''") + "',DocumentLoc='" + strFileName.Replace("'", "''") + "'   WHERE DocumentID = " + reportId;

                try
                {
                    intranet.ExecuteSQL(sql);
                }
                catch (Exception ex)
                {
                    // On a failed update the user gets an alert and stays on the page, and any
                    // file saved above remains on disk.
                    Response.Write("<script>alert('Error: the document could not be updated.')</script>");
                    return;
                }
                // The single-argument Response.Redirect ends the response, so the link branch
                // below is not reached after a successful upload save.
                Response.Redirect("reportsforms.aspx?userid=" + Request["userid"] + "&fn=updated");
            }


            if (rdLink.Checked == true)
            {
                // In link mode the URL text is stored as DocumentLoc unchanged apart from quote
                // doubling.
                sql = "UPDATE content_formsdocs SET DocumentGroup='" + txtReportGroup.Text.Replace("'", "''") + "',DocumentName='" + txtReportName.Text.Replace("'", "''") + "',DocumentDesc='" + txtReportDesc.Text.Replace("'", "''") + "',DocumentLoc='" + txtReportLink.Value.Replace("'", "''") + "' WHERE DocumentID = " + reportId;

                try
                {
                    intranet.ExecuteSQL(sql);
                }
                catch (Exception ex)
                {
                    Response.Write("<script>alert('Error: the document could not be updated.')</script>");
                    return;
                }
                Response.Redirect("reportsforms.aspx?userid=" + Request["userid"] + "&fn=updated");
            }
        }
    
        /// <summary>
        /// Each radio handler runs on a postback when its button's checked state changes and leaves
        /// only its own input table visible.
        /// </summary>
        private void rdUpload_CheckedChanged(object sender, System.EventArgs e)
        {
            rwUpload.Visible=true;
            rwLink.Visible=false;
            rwOLAP.Visible=false;
            rwBuild.Visible=false;
        }

        private void rdLink_CheckedChanged(object sender, System.EventArgs e)
        {
            rwLink.Visible=true;
            rwUpload.Visible=false;
            rwOLAP.Visible=false;
            rwBuild.Visible=false;



        }

        private void rdOLAP_CheckedChanged(object sender, System.EventArgs e)
        {
            rwUpload.Visible=false;
            rwLink.Visible=false;
            rwOLAP.Visible=true;
            rwBuild.Visible=false;

        }

        private void rdBuild_CheckedChanged(object sender, System.EventArgs e)
        {
            rwUpload.Visible=false;
            rwLink.Visible=false;
            rwOLAP.Visible=false;
            rwBuild.Visible=true;

        }

        private void cmdCancel_Click(object sender, System.EventArgs e)
        {
            // Returns to the list without saving, passing the user id read from the request.
            Response.Redirect("reportsforms.aspx?userid=" + Request["UserID"]);

        }
    }
}
