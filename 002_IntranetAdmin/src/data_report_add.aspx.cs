/*
 * Adds a report record in one of four modes: uploaded document, external link, OLAP cube, or a
 * report built from a chosen database. Four radio buttons each show one matching input section and
 * hide the other three, and Page_Load sets the starting section. cmdSave_Click inserts a
 * data_reports row through clsDatabaseStuff.ExecuteSQL and then redirects to reports.aspx with
 * fn=added. cmdNext_Click tests an OLE DB connection for the build mode and, on success, passes
 * the connection and report details in the query string to reports_addRT2.aspx.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using MySql.Data.MySqlClient;

namespace IntranetAdmin
{
	public class data_report_add : System.Web.UI.Page
	{
		#region Controls

		protected System.Web.UI.WebControls.Button cmdSave;
		protected System.Web.UI.WebControls.Button Button1;
		protected System.Web.UI.WebControls.RadioButton rdOLAP;
		protected System.Web.UI.WebControls.RadioButton rdBuild;
		/// <summary>
		/// Declared as an HtmlTable, while rwBuild is an HtmlTableRow; the page code touches each
		/// of them only through Visible.
		/// </summary>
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
		protected System.Web.UI.WebControls.ImageButton cmdNext;
		protected System.Web.UI.WebControls.DropDownList DatabaseType;
		protected System.Web.UI.WebControls.Label lblDBServer;
		protected System.Web.UI.WebControls.TextBox txtServerName;
		protected System.Web.UI.WebControls.Label lblDBName;
		protected System.Web.UI.WebControls.TextBox txtDBName;
		protected System.Web.UI.WebControls.TextBox txtUserID;
		protected System.Web.UI.WebControls.TextBox txtPassword;
		protected System.Web.UI.WebControls.Label lblError;
		protected System.Web.UI.WebControls.TextBox txtReportGroup;

		#endregion

		#region Body

		/// <summary>
		/// On the first request the upload section is the only one shown; the rd=rt branch is not
		/// guarded by IsPostBack, so it runs on every request whose query string or form carries
		/// rd=rt.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!Page.IsPostBack)
			{
				this.rwUpload.Visible=true;
				this.rwLink.Visible=false;
				this.rwOLAP.Visible=false;
				this.rwBuild.Visible=false;
			}

			if (Request["rd"] == "rt")
			{
				this.rwUpload.Visible=false;
				this.rwLink.Visible=false;
				this.rwOLAP.Visible=false;
				this.rwBuild.Visible=true;
				rdBuild.Checked = true;
				// Only an empty value is skipped here; any other value from the query string
				// replaces the text box contents.
				if (Request["rname"] != "")
					txtReportName.Text = Request["rname"];
				if (Request["rgroup"] != "")
					txtReportGroup.Text = Request["rgroup"];
				if (Request["rdesc"] != "")
					txtReportDesc.Text = Request["rdesc"];
			}				
		}
		#endregion

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent attaches Page_Load and the control handlers during Init, so they are
		/// in place before the Load and postback events are raised.
		/// </summary>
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
			this.rdUpload.CheckedChanged += new System.EventHandler(this.rdUpload_CheckedChanged);
			this.rdLink.CheckedChanged += new System.EventHandler(this.rdLink_CheckedChanged);
			this.rdOLAP.CheckedChanged += new System.EventHandler(this.rdOLAP_CheckedChanged);
			this.rdBuild.CheckedChanged += new System.EventHandler(this.rdBuild_CheckedChanged);
			this.DatabaseType.SelectedIndexChanged += new System.EventHandler(this.DatabaseType_SelectedIndexChanged);
			this.cmdNext.Click += new System.Web.UI.ImageClickEventHandler(this.cmdNext_Click);
			this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
			this.cmdCancel.ServerClick += new System.EventHandler(this.cmdCancel_ServerClick);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		#region Other event handlers

		/// <summary>
		/// Branches on the item's display text, so renaming an item in the list changes which
		/// branch runs; Access and Oracle hide the server field because cmdNext_Click builds their
		/// connection strings without txtServerName.
		/// </summary>
		private void DatabaseType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (DatabaseType.SelectedItem.Text == "Access")
			{
				lblDBServer.Visible = false;
				txtServerName.Visible = false;
				lblDBName.Text = "Access File <font class=subhead3>(ex. C:\\DB.mdb)</font>";						
			}		
			else if (DatabaseType.SelectedItem.Text == "Oracle")
			{
				lblDBServer.Visible = false;
				txtServerName.Visible = false;
				lblDBName.Text = "Datasource";						
			}		
			else
			{
				lblDBServer.Visible = true;
				txtServerName.Visible = true;		
				lblDBName.Text = "Database Name";						
			}
		}

		#endregion

		#region Radio change events

		/// <summary>
		/// Each radio handler shows exactly one of the four sections and hides the other three,
		/// matching what Page_Load does for the default and rd=rt cases.
		/// </summary>
		private void rdUpload_CheckedChanged(object sender, System.EventArgs e)
		{
			this.rwUpload.Visible=true;
			this.rwLink.Visible=false;
			this.rwOLAP.Visible=false;
			this.rwBuild.Visible=false;
		}

		private void rdLink_CheckedChanged(object sender, System.EventArgs e)
		{
			this.rwLink.Visible=true;
			this.rwUpload.Visible=false;
			this.rwOLAP.Visible=false;
			this.rwBuild.Visible=false;
		}

		private void rdOLAP_CheckedChanged(object sender, System.EventArgs e)
		{
			this.rwUpload.Visible=false;
			this.rwLink.Visible=false;
			this.rwOLAP.Visible=true;
			this.rwBuild.Visible=false;
		}

		private void rdBuild_CheckedChanged(object sender, System.EventArgs e)
		{
			this.rwUpload.Visible=false;
			this.rwLink.Visible=false;
			this.rwOLAP.Visible=false;
			this.rwBuild.Visible=true;
		}

		#endregion

		#region Command button events

		/// <summary>
		/// The three modes are tested in turn (upload, link, OLAP). Each successful insert ends
		/// with Response.Redirect, which by default ends the response before a later branch could
		/// run. When rdBuild is checked, none of the branches match and the page simply re-renders.
		/// </summary>
		private void cmdSave_Click(object sender, System.EventArgs e)
		{			
			string strSQL ="";
			clsDatabaseStuff objGeneric = new clsDatabaseStuff();

			// system date
			string strCurrentDate = System.DateTime.Now.ToString();	
			// The round trip through a string and back uses the current culture and drops nothing
			// but sub-second precision; only the date parts are kept below.
			DateTime dt = System.Convert.ToDateTime(strCurrentDate);
			// The parts are not zero-padded, so month 3 and day 7 give "-3-7" after the year.
			string strDateAndTime = dt.Year.ToString() + "-" + dt.Month.ToString() + "-" + dt.Day.ToString();
			
			// upload report
			if (rdUpload.Checked)
			{
				string contentType = FileName.PostedFile.ContentType;
				// A posted file of this content type is refused before anything is written to
				// disk.
				if (contentType=="application/octet-stream") 
				{
					Response.Write("<script>alert('Select a valid document file!')</script>");
					return ;
				}
				
				// Extract the file name
				string fileNameOnly = System.IO.Path.GetFileName(FileName.PostedFile.FileName);// get only the filename without the path
				// A name that clsUploads.IsServerExecutable flags is refused with the same alert
				// as a bad content type.
				if (clsUploads.IsServerExecutable(fileNameOnly))
				{
					Response.Write("<script>alert('Select a valid document file!')</script>");
					return ;
				}

				// Save the file 
				fileNameOnly = clsUploads.FreeName("/Intranet/Reports/", fileNameOnly);
				string strPath = clsDatabaseStuff.MapPortalPath("/Intranet/Reports/" + fileNameOnly);
				FileName.PostedFile.SaveAs(strPath);
				
				// ReportURL stores only the file name, without the /Intranet/Reports/ folder.
				strSQL = "INSERT INTO data_reports(ReportType,ReportGroup,ReportName,ReportDesc,ReportURL,LastUpdated,Active) VALUES('Document','" + MySqlHelper.EscapeString(txtReportGroup.Text) + "','" + MySqlHelper.EscapeString(txtReportName.Text) + "','" + MySqlHelper.EscapeString(txtReportDesc.Text) + "','" + MySqlHelper.EscapeString(fileNameOnly) + "','" + strDateAndTime + "','Y')";			
				// If the insert fails, the saved file is deleted so that no file is left without a
				// row, and the user stays on this page with an alert.
				try { objGeneric.ExecuteSQL(strSQL); }
				catch (Exception) { System.IO.File.Delete(strPath); Response.Write("<script>alert('Error: the report could not be added.')</script>"); return; }
				Response.Redirect ("reports.aspx?userid=" + Request["userid"] + "&fn=added");
			}

			// link report
			if (rdLink.Checked)
			{
				strSQL = "INSERT INTO data_reports(ReportType,ReportGroup,ReportName,ReportDesc,ReportURL,LastUpdated,Active) VALUES('Link','" + MySqlHelper.EscapeString(txtReportGroup.Text) + "','" + MySqlHelper.EscapeString(txtReportName.Text) + "','" + MySqlHelper.EscapeString(txtReportDesc.Text) + "','" + MySqlHelper.EscapeString(txtReportLink.Value) + "','" + strDateAndTime + "','Y')";
				try { objGeneric.ExecuteSQL(strSQL); }
				catch (Exception) { Response.Write("<script>alert('Error: the report could not be added.')</script>"); return; }
				Response.Redirect ("reports.aspx?userid=" + Request["userid"] + "&fn=added");
			}

			// OLAP report
			if (rdOLAP.Checked)
			{
				// OLAP rows always get view_report_olap.aspx as their ReportURL; the server,
				// database and cube values go into their own columns.
				strSQL = "INSERT INTO data_reports(ReportType,ReportGroup,ReportName,ReportDesc,ReportURL,LastUpdated,Active,OLAPServer,OLAPDB,OLAPCube) VALUES('OLAP','" + MySqlHelper.EscapeString(txtReportGroup.Text) + "','" + MySqlHelper.EscapeString(txtReportName.Text) + "','" + MySqlHelper.EscapeString(txtReportDesc.Text) + "','view_report_olap.aspx','" + strDateAndTime + "','Y','" + MySqlHelper.EscapeString(txtOLAPServer.Value) + "','" + MySqlHelper.EscapeString(txtOLAPDB.Value) + "','" + MySqlHelper.EscapeString(txtOLAPCube.Value) +	"')";
				try { objGeneric.ExecuteSQL(strSQL); }
				catch (Exception) { Response.Write("<script>alert('Error: the report could not be added.')</script>"); return; }
				Response.Redirect ("reports.aspx?userid=" + Request["userid"] + "&fn=added");
			}
		}

		private void cmdCancel_ServerClick(object sender, System.EventArgs e)
		{
			// Returns to the report list with only the userid passed through, and nothing is
			// saved.
			Response.Redirect ("reports.aspx?userid=" + Request["userid"]);
		}

		#endregion		

		#region Next

		/// <summary>
		/// Opening and then closing the connection only proves the settings work. Any failure
		/// message is shown in lblError and also blocks the redirect below.
		/// </summary>
		private void cmdNext_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			string stat = "";
			OleDbConnection sqlDatabaseConnection = new OleDbConnection();
			// If none of the three type texts match, the connection string stays empty, Open
			// throws, and the resulting error is shown instead of the page advancing.
			if (DatabaseType.SelectedItem.Text == "SQL Server")
				sqlDatabaseConnection.ConnectionString = "Provider=SQLOLEDB;Data Source=" + txtServerName.Text + ";User ID=" + txtUserID.Text + ";Password=" + txtPassword.Text + ";Initial Catalog=" + txtDBName.Text + ";Connect Timeout=1";						
			if (DatabaseType.SelectedItem.Text == "Access")
				sqlDatabaseConnection.ConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + txtDBName.Text + ";Persist Security Info=False";						
			if (DatabaseType.SelectedItem.Text == "Oracle")
				sqlDatabaseConnection.ConnectionString = "Provider=OraOLEDB.Oracle.1;User ID=" + txtUserID.Text + ";Password=" + txtPassword.Text + ";;Connection Timeout=1;Data Source=" + txtDBName.Text + ";Persist Security Info=False";
			
			try
			{
				sqlDatabaseConnection.Open();
				sqlDatabaseConnection.Close();
			}
			catch (Exception ex)			
			{			
				stat = ex.Message;
				lblError.Text = "Error: " + ex.Message;
				lblError.Visible = true;
			}

			// On success, the next page receives the tested connection string together with the
			// raw form values. Single quotes are stripped from the report name, group and
			// description, and each ~ in the server and database names becomes a backslash. The
			// workid, editor1, userid, id and fn values are passed through from the current
			// request.
			if (stat == "")
				Response.Redirect ("reports_addRT2.aspx?workid=" + Server.UrlEncode(Request["workid"]) + "&editor1=" + Server.UrlEncode(Request["editor1"]) + "&connstring=" + Server.UrlEncode(sqlDatabaseConnection.ConnectionString) + "&rdesc=" + Server.UrlEncode(txtReportDesc.Text.Replace("'","")) + "&rgroup=" + Server.UrlEncode(txtReportGroup.Text.Replace("'","")) + "&rname=" + Server.UrlEncode(txtReportName.Text.Replace("'","")) + "&dbtype=" + Server.UrlEncode(DatabaseType.SelectedItem.Text) + "&svrname=" + Server.UrlEncode(txtServerName.Text.Replace("~","\\")) + "&dbname=" + Server.UrlEncode(txtDBName.Text.Replace("~","\\")) + "&uid=" + Server.UrlEncode(txtUserID.Text) + "&pwd=" + Server.UrlEncode(txtPassword.Text) + "&userid=" + Server.UrlEncode(Request["userid"]) + "&id=" + Server.UrlEncode(Request["id"]) + "&fn=" + Server.UrlEncode(Request["fn"]));
		}
		#endregion
	}
}
