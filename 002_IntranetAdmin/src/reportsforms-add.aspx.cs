/*
 * ASP.NET code-behind for a page that adds an entry to the forms and documents list. Four radio
 * buttons pick a source mode, and each one shows its own input section and hides the others. On
 * save, the upload and link modes each insert one row into content_formsdocs with the group, name,
 * description and location. They then redirect to reportsforms.aspx, passing the incoming userid
 * on. An uploaded file is written under /Intranet/Reports/ before the insert, and it is deleted
 * again if the insert throws.
 */
namespace IntranetAdmin {
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using ChartDirector;

	using System.IO;
	using MySql.Data.MySqlClient;

	public class reportsforms_add : System.Web.UI.Page {
		protected System.Web.UI.WebControls.Button cmdSave;
		protected System.Web.UI.WebControls.Button Button1;
		protected System.Web.UI.WebControls.RadioButton rdOLAP;
		protected System.Web.UI.WebControls.RadioButton rdBuild;
		protected System.Web.UI.HtmlControls.HtmlTable rwOLAP;
		protected System.Web.UI.HtmlControls.HtmlTableRow rwBuild;
		protected System.Web.UI.HtmlControls.HtmlTable tblOLAP;
		protected System.Web.UI.HtmlControls.HtmlInputFile FileName;
		protected System.Web.UI.WebControls.Literal litJS;
		protected System.Web.UI.WebControls.RadioButton rdUpload;
		protected System.Web.UI.WebControls.RadioButton rdLink;
		protected System.Web.UI.HtmlControls.HtmlTable rwLink;
		protected System.Web.UI.HtmlControls.HtmlInputText txtReportLink;
		protected System.Web.UI.HtmlControls.HtmlTable rwUpload;
		protected System.Web.UI.HtmlControls.HtmlInputButton cmdCancel;
		protected System.Web.UI.WebControls.TextBox txtReportName;
		protected System.Web.UI.WebControls.TextBox txtReportDesc;
		protected System.Web.UI.WebControls.Button cmdChangeReport;
		protected System.Web.UI.HtmlControls.HtmlInputText txtOLAPServer;
		protected System.Web.UI.HtmlControls.HtmlInputText txtOLAPDB;
		protected System.Web.UI.HtmlControls.HtmlInputText txtOLAPCube;
		protected System.Web.UI.WebControls.TextBox txtReportGroup;

		/// <summary>
		/// On first load only the upload section is visible. On postbacks nothing is reset here, so
		/// the visibility set by the CheckedChanged handlers is kept through view state.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e) {
			if (!IsPostBack) {
				this.rwUpload.Visible=true;
				this.rwLink.Visible=false;
				this.rwOLAP.Visible=false;
				this.rwBuild.Visible=false;
			}
		}
	
			


				#region Web Form Designer generated code
				override protected void OnInit(EventArgs e) {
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
				private void InitializeComponent() {    
					this.rdUpload.CheckedChanged += new System.EventHandler(this.rdUpload_CheckedChanged);
					this.rdLink.CheckedChanged += new System.EventHandler(this.rdLink_CheckedChanged);
					this.rdOLAP.CheckedChanged += new System.EventHandler(this.rdOLAP_CheckedChanged);
					this.rdBuild.CheckedChanged += new System.EventHandler(this.rdBuild_CheckedChanged);
					this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
					this.cmdCancel.ServerClick += new System.EventHandler(this.cmdCancel_ServerClick);
					this.Load += new System.EventHandler(this.Page_Load);			
				}
				#endregion

		/// <summary>
		/// Each of the four CheckedChanged handlers makes exactly one section visible and hides the
		/// other three.
		/// </summary>
		private void rdUpload_CheckedChanged(object sender, System.EventArgs e) {
				this.rwUpload.Visible=true;
				this.rwLink.Visible=false;
				this.rwOLAP.Visible=false;
				this.rwBuild.Visible=false;
		}

		private void rdLink_CheckedChanged(object sender, System.EventArgs e) {
			this.rwLink.Visible=true;
			this.rwUpload.Visible=false;
			this.rwOLAP.Visible=false;
			this.rwBuild.Visible=false;
		}

		private void rdOLAP_CheckedChanged(object sender, System.EventArgs e) {
			this.rwUpload.Visible=false;
			this.rwLink.Visible=false;
			this.rwOLAP.Visible=true;
			this.rwBuild.Visible=false;
		}

		private void rdBuild_CheckedChanged(object sender, System.EventArgs e) {
			this.rwUpload.Visible=false;
			this.rwLink.Visible=false;
			this.rwOLAP.Visible=false;
			this.rwBuild.Visible=true;
		}

		private void cmdSave_Click(object sender, System.EventArgs e) {
			string v=""+ '"';
			string sql="";
			clsDatabaseStuff db=new clsDatabaseStuff();
			string dt = System.DateTime.Now.ToString();
			DateTime dt2 = Convert.ToDateTime(dt);
			string year = dt2.Year.ToString();
			string month=dt2.Month.ToString();
			string day=dt2.Day.ToString();
			
			string now=year+"-"+month+"-"+day;
				
			//now need to determine which control is on
			if (this.rdUpload.Checked==true) {

				//check to make sure a valid file was passed
				string file_type = FileName.PostedFile.ContentType;

				// A file is refused if its content type is the generic binary type or if
				// clsUploads.IsServerExecutable flags its name. The alert is written and the
				// method returns before anything is saved.
				if (file_type=="application/octet-stream" || clsUploads.IsServerExecutable(FileName.PostedFile.FileName)) {
					Response.Write("<script>alert('Select a valid document file!')</script>");
					return;
				}

				// Path.GetFileName keeps only the last segment of the client-supplied name, so a
				// full client path such as C:\docs\a.pdf becomes a.pdf.
				string FileServerName=Path.GetFileName(FileName.PostedFile.FileName);
				// The name returned by clsUploads.FreeName is used both for the stored file and
				// for DocumentLoc, so the row points at the file actually written.
				FileServerName = clsUploads.FreeName("/Intranet/Reports/", FileServerName);
				string FilePath=clsDatabaseStuff.MapPortalPath("/Intranet/Reports/"+FileServerName);
				//Put the file in the directory
				FileName.PostedFile.SaveAs(FilePath);
				// Every value is passed through MySqlHelper.EscapeString before it is concatenated
				// into the SQL. For uploads, DocumentLoc holds only the file name, not a path.
				sql="INSERT INTO content_formsdocs(DocumentGroup,DocumentName,DocumentDesc,DocumentLoc) VALUES('"+MySqlHelper.EscapeString(this.txtReportGroup.Text)+"','"+MySqlHelper.EscapeString(this.txtReportName.Text)+"','"+MySqlHelper.EscapeString(this.txtReportDesc.Text)+"','"+MySqlHelper.EscapeString(FileServerName)+"')";
				try {
					db.ExecuteSQL(sql);						
				} catch (Exception) {
					// The file is already on disk at this point, so it is removed when the insert
					// fails to avoid a stored file that has no row.
					File.Delete(FilePath);
					Response.Write("<script>alert('Error: the document could not be added.')</script>");
					return;
				}

				// Response.Redirect(string) ends the response, so the link branch below is not
				// reached after an upload. The fn=added parameter is passed to the list page.
				Response.Redirect("reportsforms.aspx?userid="+Request["userid"]+"&fn=added");				
			}

			if (this.rdLink.Checked==true) {
				
				// In link mode, DocumentLoc stores the text typed into txtReportLink, and no file
				// is written.
				sql="INSERT INTO content_formsdocs(DocumentGroup,DocumentName,DocumentDesc,DocumentLoc) VALUES('"+MySqlHelper.EscapeString(this.txtReportGroup.Text)+"','"+MySqlHelper.EscapeString(this.txtReportName.Text)+"','"+MySqlHelper.EscapeString(this.txtReportDesc.Text)+"','"+MySqlHelper.EscapeString(this.txtReportLink.Value)+"')";
				try {
					db.ExecuteSQL(sql);						
				} catch (Exception) {
					Response.Write("<script>alert('Error: the document could not be added.')</script>");
					return;
				}

				Response.Redirect("reportsforms.aspx?userid="+Request["userid"]+"&fn=added");				
			}
			
		}

		/// <summary>
		/// Cancel returns to the list page without saving anything, keeping the userid query value.
		/// </summary>
		private void cmdCancel_ServerClick(object sender, System.EventArgs e) {
			Response.Redirect("reportsforms.aspx?userid="+Request["userid"]);

		}

	}
}
