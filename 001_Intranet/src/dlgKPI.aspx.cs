/*
 * A popup page where a user chooses which active KPIs to show. On the first request, Page_Load
 * reads every active data_kpi row the user may see: unrestricted rows, plus restricted ones listed
 * for the user in User_kpi_access. It writes them into litReports as table rows grouped under
 * KPIGroup headers, with one numbered checkbox per KPI. The row count is carried in lblRepCount
 * and in a hidden RepCount field. cmdSave_Click rebuilds the user's User_kpi_exclude rows from the
 * unchecked boxes, reloads the opener's fr_modKPI frame and closes the window.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MySql.Data.MySqlClient;

namespace Intranet
{
	/// <summary>
	/// Summary description for dlgKPI.
	/// </summary>
	public class dlgKPI : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Literal litReports;
		protected System.Web.UI.WebControls.Literal litReportCount;
		protected System.Web.UI.WebControls.Label lblRepCount;
		protected System.Web.UI.HtmlControls.HtmlGenericControl headertext;
		protected System.Web.UI.WebControls.Button cmdSave;
		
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
			this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);

		}
		#endregion

		private void Page_Load(object sender, System.EventArgs e)
		{
				// Put user code to initialize the page here
			if (!IsPostBack)
				{
					MySql.Data.MySqlClient.MySqlDataReader dr;
					string UserID = Request["UserID"];
					clsDatabaseStuff ds = new clsDatabaseStuff ();
			// The outer join keeps every KPI even when the user has no exclusion row, and IFNULL
			// turns that missing match into 0. So IsSelected is 0 for a KPI the user shows and the
			// KPIID for one they excluded.
			string strSQL ="SELECT data_kpi.KPIID, data_kpi.KPIGroup, data_kpi.KPIName,   " + 
				"User_kpi_exclude.UserID, IFNULL(User_kpi_exclude.KPIID,0) AS IsSelected " +
				"FROM User_kpi_exclude RIGHT OUTER JOIN data_kpi ON User_kpi_exclude.KPIID = data_kpi.KPIID " + 
				"AND User_kpi_exclude.UserID = '" + MySqlHelper.EscapeString(UserID ?? "") + "' " +
				"WHERE data_kpi.Active = 'Y' AND  " +
				"(restricted='N' OR (Restricted='Y' AND data_kpi.KPIID IN(SELECT KPIID FROM User_kpi_access WHERE UserID LIKE '" + MySqlHelper.EscapeString(UserID ?? "") + "'))) " + 
				"ORDER BY KPIGroup,KPIName ";

					dr =ds.FillDataReader(strSQL);
			
					string strRepGroup="";
					// The start value "nothing" differs from the first row's group, so the first
					// row gets a header. Because the query orders by KPIGroup, each group then
					// gets exactly one header.
					string strRepGroupC="nothing";
					string htmlRepGroup="";
					// strDQ is a double quote character, used to wrap the onclick value because
					// the script inside it uses single quotes.
					string strDQ = "" + (char)34 ;
					int i = 0;
					string strBackColor= "#E7E7E7";


					while (dr.Read() )
					{
						strRepGroup = dr["KPIGroup"].ToString();
						if (strRepGroup != strRepGroupC )
						{
							//Add Report Group header
							htmlRepGroup ="<tr class='TableContent' bgColor='#e0e7fb'>"
								+ "<td style='BORDER-TOP: white 1px solid; BORDER-LEFT: medium none; BORDER-BOTTOM: 1px outset'"
								+ "align='left' width='15%' colSpan='4'>&nbsp;<b> " + dr["KPIGroup"].ToString() + "</b></td></tr>";

							strRepGroupC = strRepGroup ;
							strRepGroup = dr["KPIGroup"].ToString();
							litReports.Text = litReports.Text + htmlRepGroup;
						}
						// i is raised before the row is built, so field names start at 1
						// (Reports1, AddReport1, ReportID1). This matches the 1-based loop in
						// cmdSave_Click.
						i++;
						strBackColor= "#E7E7E7";
						htmlRepGroup ="<tr class='TableContent' bgColor='#e7e7e7'>"
							+ "<td width=1 bgColor=" + strBackColor + 
							" style='BORDER-TOP: white 1px solid; BORDER-LEFT: medium none; BORDER-BOTTOM: 1px outset'"
							+ "\talign='middle' valign=top><IMG  alt='' src='graphics/doc01.gif'  border='0'></td>"
							+ "<td width=80% bgColor= " + strBackColor + "  style='BORDER-TOP: white 1px solid; BORDER-BOTTOM: 1px outset' vAlign='middle'>" + dr["KPIName"].ToString() + "</td>"
							+ "<td bgColor= " + strBackColor + "  style='BORDER-TOP: white 1px solid; BORDER-BOTTOM: 1px outset' align='center' valign=middle><input onclick=" 
							+ strDQ + "if(this.checked) {document.frm.AddReport" + i + ".value='A'} else {document.frm.AddReport" + i + ".value = ''}" + strDQ + 
							" type='checkbox' ";

						// A box starts checked only when no exclusion row exists for this KPI and
						// user.
						if (Convert.ToInt16(dr["IsSelected"]) == 0)
							htmlRepGroup += " CHECKED "; 
						else 
							htmlRepGroup += "  ";

						// Each checkbox is paired with a hidden ReportID field that holds its
						// KPIID under the same number, which is how the save handler maps a box
						// back to a KPI.
						htmlRepGroup += "name='Reports" + i + "'> <input type='hidden' value='A' name='AddReport" + i + 
							"'><input type='hidden' value='" + dr["KPIID"].ToString()  + "' name='ReportID" + i + "'></td></tr>";
						litReports.Text = litReports.Text + htmlRepGroup;
					}
					dr.Close();
					// The count is written both to a hidden field and to lblRepCount; the save
					// loop uses the label's text, which returns with the postback.
					litReportCount.Text = "<input name=RepCount type=hidden value=" + i.ToString() + ">";
					lblRepCount.Text = i.ToString();
				}
			}

		private void cmdSave_Click(object sender, System.EventArgs e)
		{
			clsDatabaseStuff ds = new clsDatabaseStuff ();
			string strSQL="";
			
			//clear existing records
			strSQL ="DELETE FROM User_kpi_exclude WHERE UserID = '" + MySqlHelper.EscapeString(Request["UserID"] ?? "") + "'";
			// All of the user's exclusions are removed first, so the inserts below become the
			// complete new set.
			ds.ExecuteSQL(strSQL);
			
			string strCount = lblRepCount.Text;
			string strRepCount = Request["RepCount"];
			//insert checked records
			for (int i=1; i <= Convert.ToInt16(strCount); i++)
			{
				// A browser posts only checked checkboxes, so a missing Reports value means
				// unchecked. With three KPIs and only Reports2 checked, rows are inserted for
				// ReportID1 and ReportID3.
				if(Request["Reports" + i] == null)
				{	
					strSQL="INSERT INTO User_kpi_exclude(UserID,KPIID)" +
						" VALUES('" + MySqlHelper.EscapeString(Request["UserID"] ?? "") + "','" + MySqlHelper.EscapeString(Request["ReportID" + i] ?? "") +
						"')";
					ds.ExecuteSQL(strSQL);
				}
			}
			// The user ID is URL-encoded and then JavaScript-string-encoded before it goes into
			// the script.
			Response.Write("<script>opener.document.frames['fr_modKPI'].location.href='modKPI.aspx?userid=" + HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(Request["UserID"] ?? "")) + "';window.close()</script>");
		}
	}
}
