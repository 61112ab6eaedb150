/*
 * Lets a user choose which active metrics they see. On first load it lists every active metric the
 * user may access, grouped by MetricGroup, as rows of checkboxes. A box starts ticked unless an
 * exclusion row exists for that metric, and the row count is stored in a label that survives the
 * postback. On save it clears the user's exclusions and inserts one for each row whose box came
 * back unticked, then reloads the opener's metrics frame and closes the popup.
 */
namespace Intranet
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	public class dlgMetrics : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Literal litReports;
		protected System.Web.UI.WebControls.Literal litReportCount;
		protected System.Web.UI.WebControls.Label lblRepCount;
		protected System.Web.UI.HtmlControls.HtmlGenericControl headertext;
		protected System.Web.UI.WebControls.Button cmdSave;

		private static string SqlText(string value)
		{
			if(value == null)
				return "";
			return value.Replace("\\","\\\\").Replace("'","''");
		}

		/// <summary>
		/// Parses the value as a long and returns its digits, or the SQL keyword NULL when the
		/// value is null, empty or not a whole number, e.g. "42" gives 42 and "4x" gives NULL.
		/// </summary>
		private static string SqlNumber(string value)
		{
			long lngValue;
			if(long.TryParse(value, out lngValue))
				return lngValue.ToString();
			return "NULL";
		}

		private static string UrlArg(string value)
		{
			if(value == null)
				return "";
			return HttpUtility.UrlEncode(value).Replace("'","%27");
		}

		private void Page_Load(object sender, System.EventArgs e)
		{
			if(! IsPostBack)
			{
				MySql.Data.MySqlClient.MySqlDataReader dr;
				string strUserID = Request["UserID"];
				clsDatabaseStuff objDB = new clsDatabaseStuff ();
				string strSql;
				strSql = "SELECT data_metrics.MetricID, data_metrics.MetricGroup,";
				strSql = strSql + " data_metrics.MetricDesc,  MetricType, User_Metrics_exclude.UserID, ";
				strSql = strSql + " IFNULL(User_Metrics_exclude.MetricID,0) AS IsSelected";
				// The right join keeps every metric, and the exclude columns are filled only where
				// this user has an exclusion. IsSelected is therefore 0 for metrics that are not
				// excluded, and the MetricID otherwise.
				strSql = strSql + " FROM User_Metrics_exclude RIGHT OUTER JOIN data_metrics ON ";
				strSql = strSql + " User_Metrics_exclude.MetricID = data_metrics.MetricID AND User_Metrics_exclude.UserID = '";
				strSql = strSql + SqlText(strUserID) + "'";
				strSql = strSql + " WHERE data_metrics.Active = 'Y' AND ";
				// Unrestricted metrics are shown to everyone; restricted ones only when
				// User_Metrics_access holds a row for this user.
				strSql = strSql + " (restricted='N' OR (Restricted='Y' AND data_metrics.MetricID IN";
				strSql = strSql + " (SELECT MetricID FROM User_Metrics_access WHERE UserID LIKE '";
				strSql = strSql + SqlText(strUserID) + "'))) ";
				strSql = strSql + " ORDER BY MetricGroup,MetricDesc ";
				dr = objDB.FillDataReader(strSql);
				string strCategory = "";
				// Starts as a value the first group is expected to differ from, so a group header
				// row is written before the first metric.
				string strPrevCat = "nothing";
				string strTemp = "";
				string doubleQuote = "";
				doubleQuote = doubleQuote + Convert.ToChar(34);
				
				int intachecked = 0;
				string strrowbg = "#E7E7E7";

				while(dr.Read())
				{
					strCategory = dr["MetricGroup"].ToString();
					if(strCategory != strPrevCat)
					{
						strTemp = "<tr height=20 class='TableContent' bgColor='#e0e7fb'><td style='BORDER-TOP: white 1px solid; BORDER-LEFT: medium none; BORDER-BOTTOM: 1px outset'align='left' width='15%' colSpan='5'><b> " + dr["MetricGroup"].ToString() + "</b></td></tr>";
						strPrevCat = strCategory;
						strCategory = dr["MetricGroup"].ToString();
						litReports.Text = litReports.Text + strTemp;
					}
					// Rows are numbered from 1, and that number ties together the Reports,
					// AddReport and ReportID fields that cmdSave_Click reads back by index.
					intachecked = intachecked + 1;
					strrowbg = "#f6f6f6";
					// The onclick handler is wrapped in doubleQuote so the single-quoted values
					// inside the script do not end the attribute.
					strTemp = "<tr class='TableContent' bgColor='#e7e7e7'><td width=60% bgColor= " + strrowbg + "  style='BORDER-TOP: white 1px solid; BORDER-BOTTOM: 1px outset' vAlign='middle'>" + dr["MetricDesc"].ToString() + "</td><td align=center width=10% bgColor= " + strrowbg + "  style='BORDER-TOP: white 1px solid; BORDER-BOTTOM: 1px outset' vAlign='middle'>" + dr["MetricType"].ToString() + "</td><td bgColor= " + strrowbg + "  style='BORDER-TOP: white 1px solid; BORDER-BOTTOM: 1px outset' align='center' valign=middle><input onclick=" + doubleQuote + "if(this.checked) {document.frm.AddReport" + intachecked + ".value='A'} else {document.frm.AddReport" + intachecked + ".value = ''}" + doubleQuote + " type='checkbox' ";  

					// IsSelected 0 means no exclusion row, so the metric starts ticked.
					if(Convert.ToInt16(dr["IsSelected"]) == 0)
						strTemp = strTemp + " CHECKED ";
					else
						strTemp = strTemp + "  ";						
						
					strTemp = strTemp + "name='Reports" + intachecked + "'> <input type='hidden' value='A' name='AddReport" + intachecked + "'><input type='hidden' value='" + dr["MetricID"].ToString() + "' name='ReportID" + intachecked + "'></td></tr>";
					litReports.Text = litReports.Text + strTemp;
				}
				dr.Close();
				litReportCount.Text = "<input name=RepCount type=hidden value=" + intachecked.ToString() + ">";
				// The label keeps the count in view state, which is how cmdSave_Click knows how
				// many rows to check after the postback.
				lblRepCount.Text = intachecked.ToString();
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
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void cmdSave_Click(object sender, System.EventArgs e)
		{
			clsDatabaseStuff objDB = new clsDatabaseStuff ();
			string strSql = "";
			// All exclusions go first so the inserts below rebuild the full set. Unticked boxes
			// are not posted, so a null Reports{i} means the user cleared row i. For example, with
			// three rows and only the second unticked, one row is inserted using ReportID2.
			strSql = "DELETE FROM User_Metrics_exclude WHERE UserID = '" + SqlText(Request["UserID"]) + "'";
			objDB.ExecuteSQL(strSql);
			string intCount = lblRepCount.Text;
			for(int i=1; i<=Convert.ToInt16(intCount);i++)
			{
				if(Request["Reports" + i]== null)
				{
					strSql = "INSERT INTO User_Metrics_exclude(UserID,MetricID) " + 
						" VALUES('" + SqlText(Request["UserID"]) + "'," + SqlNumber(Request["ReportID" + i]) + ")";
					objDB.ExecuteSQL(strSql);
				}
			}
			Response.Write ("<script>opener.document.frames['fr_modMetrics'].location.href='modMetrics.aspx?userid=" + UrlArg(Request["UserID"]) + "';window.close()</script>");
		}
	}
}
