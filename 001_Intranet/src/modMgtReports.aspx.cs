/*
 * Lists the reports the UserID request value may see in the dg grid, grouped under heading rows.
 * Page_Load first streams a loading banner. It then uses an admin_security match to choose between
 * an unfiltered query and one filtered by per-user access and exclusion tables. Finally it inserts
 * a "SubHead" row before each new ReportGroup. SetItem turns those rows into headings and adds
 * mouseover tips to the rest.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Resources;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MySql.Data.MySqlClient;

namespace Intranet
{
	/// <summary>
	/// Summary description for modMgtReports.
	/// </summary>
	public class modMgtReports : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.DataGrid dg;
		protected System.Web.UI.WebControls.Literal litReportLocation;
		
		private void Page_Load(object sender, System.EventArgs e)
		{
			//put user code to initialize the page here
			Response.Write("<table style='position:absolute' id=loading border=0 align=center height=100% width=100%><tr><td align=center><font face=verdana size=3 color=green>Report Loading...<br><img src='graphics/pleasewait2.gif' width='82' height='10' border='0' alt=''></font></td></tr></table>");
			// Flushes the banner; the script written at the end of Page_Load hides it by its
			// id=loading, so the two must match.
			Response.Flush();
			// Writes and flushes 101 pairs of empty positioned divs before any database work
			// starts.
			for(int i=0;i<=100;i++){
				Response.Write("<div style='position:absolute;top:5px'>&nbsp;</div>");
				Response.Write("<div style='position:absolute;top:5px'>&nbsp;</div>");
				Response.Flush();
			}
			string strSQL;
			string sUserID = MySqlHelper.EscapeString(Request["UserID"] ?? "");
			strSQL = "SELECT UserID FROM admin_security WHERE UserID='" + sUserID + "' AND PortalID = 4";
			
			MySqlDataReader objRead;
			string Slash = "";
			Slash += '"';
			
			clsDatabaseStuff objDS = new clsDatabaseStuff();
			objRead = objDS.FillDataReader(strSQL);
			string bManager;
			// Any row for this user with PortalID 4 makes them a manager; only the first row is
			// checked.
			if(objRead.Read())
				bManager = "Y";
			else
				bManager = "N";
			objRead.Close();

			
			
			// Managers get every report whose ReportType does not start with "c~". Other users
			// also need the report to be unrestricted or granted in user_reports_access, and
			// absent from user_reports_exclude.
			if(bManager=="Y")
				strSQL = "SELECT data_reports.ReportID, ReportType,ReportName, LastUpdated, ReportGroup, ReportDesc, ReportURL " 
					+ "FROM data_reports WHERE ReportType NOT LIKE 'c~%' ORDER By ReportGroup,ReportName";
			else
				strSQL = "select data_reports.ReportID, ReportType,ReportName, LastUpdated, ReportGroup, ReportDesc, ReportURL from   data_reports "
					+ "LEFT JOIN user_reports_exclude ON user_reports_exclude.ReportID=data_reports.ReportID and UserID='" + sUserID 
					+ "' "
					+ "WHERE ReportType NOT LIKE 'c~%' AND  (restricted='N' OR (Restricted='Y' AND data_reports.ReportID IN(SELECT ReportID FROM     user_reports_access WHERE UserID LIKE '" 
					+ sUserID + "'))) and data_reports.ReportID NOT IN(SELECT ReportID FROM user_reports_exclude WHERE UserID LIKE '" + sUserID 
					+ "') ORDER By ReportGroup,ReportName";
			
			
			DataSet oDS = new DataSet();
			MySqlConnection oConn = new MySqlConnection("Database=intranet; Data Source=localhost;User Id=user1;Password=YOUR_PASSWORD");
			MySqlCommand cmd = new MySqlCommand(strSQL, oConn);
			MySqlDataAdapter oAdapter = new MySqlDataAdapter(cmd);
			oAdapter.Fill(oDS, "tmp");    
			oConn.Close();

			string m_sGroup ="";
			string sGroupOrig = "";
			int i1 = 0, i2 = 1;
			// The count is re-read each pass because rows are inserted mid-loop. For example,
			// groups A, A, B become SubHead A, A, A, SubHead B, B, and the loop stops at index 5.
			for (i1 = 0;i1 <= oDS.Tables[0].Rows.Count-1 ;i1++) 
			{
				m_sGroup =  oDS.Tables[0].Rows[i1]["ReportGroup"].ToString();

				// sGroupOrig starts empty, so leading rows with an empty or null ReportGroup get
				// no heading.
				if (m_sGroup != sGroupOrig) 
				{
					sGroupOrig = m_sGroup;
					DataRow oRow = oDS.Tables[0].NewRow();
					oRow["ReportName"] =  oDS.Tables[0].Rows[i1]["ReportGroup"].ToString() + "&nbsp;<font>";
					oRow["ReportGroup"] = "SubHead";
					oDS.Tables[0].Rows.InsertAt(oRow,i1);
					// Moves i1 onto the row pushed down by the insert, so the loop's own increment
					// steps past it; that row shares the new heading's group, so nothing is
					// missed.
					i1++;
					i2++;
				}
			}

			
			dg.DataSource = oDS;
			dg.DataBind();
			objRead.Close();
			Response.Write("<script>loading.style.display='none'</script>");
		}

		public int i=0;
		public int j=0;
		/// <summary>
		/// Hides the header row and styles rows whose cell 4 reads "SubHead" as group headings;
		/// every other row gets a tooltip from cell 6.
		/// </summary>
		public void SetItem(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e) 
		{
			if (e.Item.ItemType == ListItemType.Header) 
			{  // if header section
				e.Item.Visible = false;
			}
			
			if (e.Item.Cells[4].Text.Equals("SubHead")) 
			{	// Header Group Row
				e.Item.BackColor = System.Drawing.Color.FromName("#e0e7fb");
				e.Item.Cells[0].Text = "";
				e.Item.Cells[0].Height = 1;
				e.Item.Cells[0].Style.Add("border-bottom","1px outset");
				e.Item.Cells[0].Style.Add("border-top","1px solid white");
				// Cell 1 takes cell 5's text and spans three columns so the heading runs across
				// the row.
				e.Item.Cells[1].Text = "<font face=verdana size=1><b>" + e.Item.Cells[5].Text ;
				e.Item.Cells[1].Height = 1;
				e.Item.Cells[1].Style.Add("border-bottom","1px outset");
				e.Item.Cells[1].Style.Add("border-top","1px solid white");
				e.Item.Cells[1].ColumnSpan = 3;
			}
			else if (e.Item.Cells[6].Text.Trim()!="&nbsp;")
			{	// Normal Row
				e.Item.Cells[0].Attributes.Add("onMouseover", "ddrivetip('" + e.Item.Cells[6].Text + "')");
				e.Item.Cells[0].Attributes.Add("onMouseout", "hideddrivetip()");
			}
			else
			{
				// Reached when cell 6 holds only "&nbsp;", which is how the grid renders an empty
				// value.
				e.Item.Cells[0].Attributes.Add("onMouseover", "ddrivetip('No information available!')");
				e.Item.Cells[0].Attributes.Add("onMouseout", "hideddrivetip()");
			}
			
		}


		/// <summary>
		/// Only "Document" entries get a date: theFile is placed under /Intranet/Reports/, mapped
		/// to a disk path, and its last write time is returned as a string. Anything else gives
		/// "N/A".
		/// </summary>
		public string GetLastUpdatedDate(string sType, string theFile)
		{
			if (sType=="Document")
			{
				string sNewFile="/Intranet/Reports/" +  theFile;
				string sFileLoc = Server.MapPath(sNewFile);
				string sLastUpdatedDate = Convert.ToString(System.IO.File.GetLastWriteTime(sFileLoc));
				return sLastUpdatedDate;
			}

			return "N/A";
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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
