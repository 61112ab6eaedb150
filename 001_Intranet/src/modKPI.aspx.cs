/*
 * Builds the HTML for a list of key performance indicators for the user named in the request, and
 * writes it into a literal. Page_Load first checks whether that user has a row in admin_security
 * for portal 24. Admins get every active KPI, ordered by name. Other users get active KPIs that
 * are unrestricted or granted through user_kpi_access, minus those listed in user_kpi_exclude.
 * Each KPI becomes a small table with its name, its target goal and a chart image.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using MySql.Data.MySqlClient;

using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;


namespace Intranet
{
	/// <summary>
	/// Summary description for modKPI.
	/// </summary>
	public class modKPI : System.Web.UI.Page
	{

		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Literal litKPI;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
			string cmd="";
			MySqlDataReader dr;
			 string DQ = "" + '"';
			clsDatabaseStuff objDatabase = new clsDatabaseStuff();
			// A missing UserID becomes an empty string before escaping, since the value is spliced
			// into each query below.
			string userID = MySqlHelper.EscapeString(Request["UserID"] ?? "");
		
			 cmd="SELECT UserID FROM admin_security WHERE UserID='" + userID + "' AND PortalID = 24";
			dr = objDatabase.FillDataReader(cmd);
				

			string isAdmin="";
			if(dr.Read())
			{
				isAdmin="Y";
			}
			else
			{
				isAdmin="N";
			}
			// The reader is closed here because the same variable is refilled with the KPI query
			// next.
			dr.Close();
				
			if(isAdmin=="Y")
			{
				cmd = "SELECT data_kpi.kpiID,targetgoal,targetgoaloperator,kpiname FROM data_kpi WHERE Active='Y' ORDER By kpiname";
			}
			else
			{
				cmd = "select data_kpi.KPIID,targetgoal,targetgoaloperator,kpiname " 
					+ " from   data_kpi LEFT JOIN user_kpi_exclude ON user_kpi_exclude.KPIID=data_kpi.KPIID and user_kpi_exclude.UserID='" + userID + "'" 
					+ " WHERE  Active = 'Y'"
					+ " AND (restricted='N' OR (Restricted='Y' AND data_kpi.KPIID IN(SELECT KPIID FROM     user_kpi_access WHERE user_kpi_access.UserID LIKE '" + userID + "')))"
					+ " and data_kpi.KPIID NOT IN(SELECT KPIID FROM user_kpi_exclude WHERE user_kpi_exclude.UserID LIKE '" + userID + "')";
		
			}

			// Cleared first because the loop below builds the output by appending to Text.
			litKPI.Text="";
			dr = objDatabase.FillDataReader(cmd);

			while(dr.Read())
			{
				// The image URL carries the row's KPIID, so buildKPI.aspx is asked to draw that
				// KPI's chart.
				litKPI.Text=litKPI.Text + "<br><table align=center cellpadding=0 cellspacing=0><tr><td align=center><font style='font-family:Arial;font-size:13;color:#2e2985'><b>" + dr["KPIName"]
					+ "</td></tr><tr><td align=center><font style='font-family:Arial;font-size:11;color:#2e2985'>Target Goal: " + dr["TargetGoalOperator"] + " " + dr["TargetGoal"]
					+ "</td></tr><tr><td align=center><img src='buildKPI.aspx?&KPIID=" + dr["KPIID"] + "'></td></tr>"
					+ "<tr><td>&nbsp;</td></tr>"
					+ "</table>";
			}
			dr.Close();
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
