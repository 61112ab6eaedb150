/*
 * Edits one row of the data_reports table through a Web Form. On the first request, Page_Load
 * reads the row named by the ID query value and fills the text boxes, the Active check box and one
 * of four report-type radio buttons (Document, Link, OLAP, Build). It shows only the matching
 * input panel. The radio handlers swap panel visibility on postback. cmdSave_Click writes the
 * fields of whichever type is checked back to the same ReportID, saving an uploaded file first for
 * Document reports. It then redirects to reports.aspx with the caller's userid.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using MySql.Data;
using MySql.Data.MySqlClient;

using System.IO;

namespace IntranetAdmin
{
	public class data_reports_edit : System.Web.UI.Page
	{
		/// <summary>
		/// Save writes the form to the database. Cancel returns to the list without saving.
		/// </summary>
		protected System.Web.UI.WebControls.Button cmdSave;
		protected System.Web.UI.WebControls.Button cmdCancel;
		protected System.Web.UI.WebControls.Button Button1;

		/// <summary>
		/// Each report type has a radio button paired with a panel, and only the panel of the
		/// checked type is visible.
		/// </summary>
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

		/// <summary>
		/// Fields common to every report type, filled from the row on first load and written back
		/// on save.
		/// </summary>
		protected System.Web.UI.WebControls.TextBox txtReportName;
		protected System.Web.UI.WebControls.TextBox txtReportDesc;
		protected System.Web.UI.WebControls.Button cmdChangeReport;
		protected System.Web.UI.WebControls.TextBox txtReportGroup;
		protected System.Web.UI.WebControls.Label lblSelectedFile;
		protected System.Web.UI.HtmlControls.HtmlInputText txtOLAPServer;
		protected System.Web.UI.HtmlControls.HtmlInputText txtOLAPDB;
		protected System.Web.UI.HtmlControls.HtmlInputText txtOLAPCube;
		protected System.Web.UI.WebControls.CheckBox chkActive;


		private void Page_Load(object sender, System.EventArgs e)
		{
			// This runs only on the first GET, so on postbacks the controls keep their view-state
			// values instead of being reloaded from the database.
			if (!IsPostBack) 
			{
				clsDatabaseStuff objDatabaseStuff = new clsDatabaseStuff();
				string strDataSQL = "";
				MySqlDataReader drData;
				int intReportID;
				// If ID is missing or not an integer, TryParse leaves 0 and the query looks up
				// ReportID 0. The parsed int is concatenated, so only digits reach the SQL.
				int.TryParse(Request["ID"], out intReportID);
				strDataSQL = "SELECT ReportID, ReportName, LastUpdated, ReportGroup, ReportDesc, ReportType, ReportURL, Active";
				strDataSQL = strDataSQL + ",OLAPServer,OLAPDB,OLAPCube";
				strDataSQL = strDataSQL + " FROM data_reports WHERE ReportID = " + intReportID;

				drData = objDatabaseStuff.FillDataReader(strDataSQL);
				drData.Read();

				txtReportName.Text = drData["ReportName"].ToString();
				txtReportDesc.Text = drData["ReportDesc"].ToString();
				txtReportGroup.Text = drData["ReportGroup"].ToString();

				// Active is stored as the strings "Y" or "N". Any other value leaves the box
				// unchecked.
				if(drData["Active"].ToString() == "Y")
					chkActive.Checked = true;
				else
					chkActive.Checked = false;


				// The four ReportType tests are independent. A value matching none of them leaves
				// the radios and panels as declared in the markup.
				if(drData["ReportType"].ToString() == "Document")
				{
					rdUpload.Checked = true;
					rdLink.Checked = false;
					rdOLAP.Checked = false;
					rdBuild.Checked = false;
					rwUpload.Visible = true;
					rwLink.Visible = false;
					rwOLAP.Visible = false;
					rwBuild.Visible = false;

					// For Document reports, ReportURL holds just the stored file name. The label
					// keeps it so a save without a new upload can reuse it.
					this.lblSelectedFile.Text = drData["ReportURL"].ToString();
				}

				if(drData["ReportType"].ToString() == "Link")
				{
					rdUpload.Checked = false;
					rdLink.Checked = true;
					rdOLAP.Checked = false;
					rdBuild.Checked = false;
					rwLink.Visible = true;
					rwUpload.Visible = false;
					rwOLAP.Visible = false;
					rwBuild.Visible = false;

					txtReportLink.Value = drData["ReportURL"].ToString();
				}
				if(drData["ReportType"].ToString() == "OLAP")
				{
					rdUpload.Checked = false;
					rdLink.Checked = false;
					rdOLAP.Checked = true;
					rdBuild.Checked = false;
					rwUpload.Visible = false;
					rwLink.Visible = false;
					rwOLAP.Visible = true;
					rwBuild.Visible = false;

					// The OLAP connection fields are read only for OLAP reports, although the
					// query always selects them.
					txtOLAPServer.Value = drData["OLAPServer"].ToString();
					txtOLAPDB.Value = drData["OLAPDB"].ToString();
					txtOLAPCube.Value = drData["OLAPCube"].ToString();

				}
				if(drData["ReportType"].ToString() == "Build")
				{
					rdUpload.Checked = false;
					rdLink.Checked = false;
					rdOLAP.Checked = false;
					rdBuild.Checked = true;
					rwUpload.Visible = false;
					rwLink.Visible = false;
					rwOLAP.Visible = false;
					rwBuild.Visible = true;
				}


				drData.Close();

			}
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs before base.OnInit, so the Load handler is attached before
			// the Load event fires.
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

			string strQuotes = "" + Convert.ToChar(34);
			string strSQL = "";
			clsDatabaseStuff objDatabaseStuff = new clsDatabaseStuff();

			// Builds a year-month-day string for LastUpdated. Month and day get no zero padding,
			// so month 3 day 7 gives year-3-7.
			string strDate = System.DateTime.Now.ToString();
			DateTime dtDate = Convert.ToDateTime(strDate);
			string strYear = dtDate.Year.ToString();
			string strMonth = dtDate.Month.ToString();
			string strDay = dtDate.Day.ToString();
			string strDateFixed = strYear + "-" + strMonth + "-" + strDay;

				string strReportName;
				string strFileName1;
				string strFileType;
				string strFilePath;
				string strActive = "";

				// Mirrors the "Y"/"N" encoding read in Page_Load.
				if(chkActive.Checked == true)
					strActive = "Y";
				else
					strActive = "N";

			int intReportID;
			int.TryParse(Request["ID"], out intReportID);

			if(rdUpload.Checked == true)
			{

				strFileName1 = this.FileName.PostedFile.ContentType;
				strReportName = "";
				strFilePath = "";

				// With no new file chosen, the file name shown from the first load is kept as
				// ReportURL.
				if(this.FileName.Value == "")
					strReportName = this.lblSelectedFile.Text;
				else
				{
					// The upload is refused if the browser's content type is
					// application/octet-stream, or if clsUploads.IsServerExecutable flags the
					// name. It is also refused if MimeMapping resolves the extension to
					// application/octet-stream, which covers unknown extensions.
					if(strFileName1 == "application/octet-stream" || clsUploads.IsServerExecutable(FileName.PostedFile.FileName) || MimeMapping.GetMimeMapping(Path.GetFileName(FileName.PostedFile.FileName)) == "application/octet-stream")
					{
						Response.Write("<script>alert('Cannot upload application files, documents only!')</script>");
						return;
					}
					else
					{				
						strReportName = Path.GetFileName(FileName.PostedFile.FileName);
						// The name goes through clsUploads.FreeName for the reports folder before
						// being mapped to a physical path and saved. Only the resulting bare name
						// is stored in ReportURL.
						strReportName = clsUploads.FreeName("/Intranet/Reports/", strReportName);
						strFilePath = clsDatabaseStuff.MapPortalPath("/Intranet/Reports/" + strReportName);
						FileName.PostedFile.SaveAs(strFilePath);
					}
				}
				
				// User text goes through MySqlHelper.EscapeString because it is concatenated
				// inside single-quoted SQL literals. The file is saved before this UPDATE, so a
				// failed update leaves the file on disk.
				strSQL = "UPDATE data_reports SET ReportType='Document',ReportGroup='" + MySqlHelper.EscapeString(txtReportGroup.Text) + "',ReportName='" + MySqlHelper.EscapeString(txtReportName.Text) + "',ReportDesc='" + MySqlHelper.EscapeString(txtReportDesc.Text) + "',ReportURL='" + MySqlHelper.EscapeString("" + strReportName) + "',LastUpdated='" + strDateFixed +"',Active='" + strActive + "' WHERE ReportID = " + intReportID;
				
				try
				{
					objDatabaseStuff.ExecuteSQL(strSQL);
				}
				catch(Exception ex)
				{
					
					// On failure the alert script is written into the response and the method
					// returns, so the page re-renders with the user's input intact.
					Response.Write("<script>alert('Report could not be saved.')</script>");
					return;
				}

				// Response.Redirect ends the request here, so the later type checks are not
				// reached after a successful save.
				Response.Redirect("reports.aspx?userid="+Request["userid"]+"&fn=updated");
			}

			if(rdLink.Checked == true)
			{
				//LINK REPORT
				strSQL = "UPDATE data_reports SET ReportType='Link',ReportGroup='" + MySqlHelper.EscapeString(txtReportGroup.Text) + "',ReportName='" + MySqlHelper.EscapeString(txtReportName.Text) + "',ReportDesc='" + MySqlHelper.EscapeString(txtReportDesc.Text) + "',ReportURL='" + MySqlHelper.EscapeString(txtReportLink.Value) + "',LastUpdated='" + strDateFixed +"',Active='" + strActive + "' WHERE ReportID = " + intReportID;

				try
				{
					objDatabaseStuff.ExecuteSQL(strSQL);
				}
				catch(Exception ex)
				{
					
					Response.Write("<script>alert('Report could not be saved.')</script>");
					return;
				}

				Response.Redirect("reports.aspx?userid="+Request["userid"]+"&fn=updated");	
			}

			if(rdOLAP.Checked == true)
			{
				//OLAP					
				strSQL = "UPDATE data_reports SET ReportType='OLAP',";
				strSQL = strSQL + "ReportGroup='" + MySqlHelper.EscapeString(txtReportGroup.Text) + "',";
				strSQL = strSQL + "ReportName='" + MySqlHelper.EscapeString(txtReportName.Text) + "',";
				strSQL = strSQL + "ReportDesc='" + MySqlHelper.EscapeString(txtReportDesc.Text) + "',";
				strSQL = strSQL + "OLAPServer='" + MySqlHelper.EscapeString(txtOLAPServer.Value) + "',";
				strSQL = strSQL + "OLAPDB='" + MySqlHelper.EscapeString(txtOLAPDB.Value) + "',";
				strSQL = strSQL + "OLAPCube='" + MySqlHelper.EscapeString(txtOLAPCube.Value) + "',";
				// OLAP reports get a fixed ReportURL pointing at the OLAP viewer page. The cube
				// location is kept in its own three columns.
				strSQL = strSQL + "ReportURL='" + "view_report_olap.aspx" + "',";
				strSQL = strSQL + "LastUpdated='" + strDateFixed +"',Active='" + strActive + "' WHERE ReportID = " + intReportID;

				try
				{
					objDatabaseStuff.ExecuteSQL(strSQL);
				}
				catch(Exception ex)
				{
					
					Response.Write("<script>alert('Report could not be saved.')</script>");
					return;
				}

				Response.Redirect("reports.aspx?userid="+Request["userid"]+"&fn=updated");	
			}

			if(rdBuild.Checked == true)
			{
				//BUILD: the source chosen in the report wizard stays
				strSQL = "UPDATE data_reports SET ReportGroup=@group,ReportName=@name,ReportDesc=@desc,LastUpdated=@date,Active=@active WHERE ReportID=@id";
				// ReportType and ReportURL are absent from the SET list, so both keep their stored
				// values. This UPDATE has no try/catch, unlike the other three.
				objDatabaseStuff.ExecuteSQL(strSQL, new MySqlParameter("@group", txtReportGroup.Text), new MySqlParameter("@name", txtReportName.Text), new MySqlParameter("@desc", txtReportDesc.Text), new MySqlParameter("@date", strDateFixed), new MySqlParameter("@active", strActive), new MySqlParameter("@id", intReportID));
				Response.Redirect("reports.aspx?userid="+Request["userid"]+"&fn=updated");
			}
		}

		/// <summary>
		/// Each CheckedChanged handler leaves exactly one of the four panels visible, using the
		/// same pairing as Page_Load.
		/// </summary>
		private void rdUpload_CheckedChanged(object sender, System.EventArgs e)
		{
			rwUpload.Visible = true;
			rwLink.Visible = false;
			rwOLAP.Visible = false;
			rwBuild.Visible = false;
		}

		private void rdLink_CheckedChanged(object sender, System.EventArgs e)
		{
			rwLink.Visible = true;
			rwUpload.Visible = false;
			rwOLAP.Visible = false;
			rwBuild.Visible = false;
		}

		private void rdOLAP_CheckedChanged(object sender, System.EventArgs e)
		{
			rwUpload.Visible = false;
			rwLink.Visible = false;
			rwOLAP.Visible = true;
			rwBuild.Visible = false;
		}

		private void rdBuild_CheckedChanged(object sender, System.EventArgs e)
		{
			rwUpload.Visible = false;
			rwLink.Visible = false;
			rwOLAP.Visible = false;
			rwBuild.Visible = true;
		}

		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			// The Request indexer matches keys without regard to case, so "UserID" finds the same
			// value that the save paths read as "userid".
			Response.Redirect("reports.aspx?userid="+Request["UserID"]);
		}
	}
}
