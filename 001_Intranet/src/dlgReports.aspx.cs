/*
 * Lets a user choose which reports they see, storing the unchecked ones in User_Reports_exclude.
 * On first load, one query joins the active reports with that user's exclusions, keeping
 * restricted reports only where User_Reports_access lists the user, ordered by group and name.
 * Rows are rendered into litReports as a group header whenever ReportGroup changes, then one row
 * per report with a checkbox ReportsN, a hidden AddReportN and a hidden ReportIDN. The count goes
 * into lblRepCount and a hidden RepCount field. Saving deletes all of the user's exclusions and
 * inserts one for each numbered checkbox that was not posted.
 */
namespace Intranet
{
    using System;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using System.Web.Security;
    using ChartDirector;
    using MySql.Data.MySqlClient;

    public partial class dlgReports : System.Web.UI.Page

    {
        protected System.Web.UI.WebControls.Literal litReports;
        protected System.Web.UI.WebControls.Literal litReportCount;
        protected System.Web.UI.WebControls.Label lblRepCount;
        protected System.Web.UI.HtmlControls.HtmlGenericControl headertext;
        protected System.Web.UI.WebControls.Button cmdSave;

        void Page_Load(object sender, System.EventArgs e)
        {

            // Only the first request queries and builds the table.
            if (!IsPostBack)
            {

                MySqlDataReader dr;
                string UserID = Request["UserID"];
                clsDatabaseStuff oDS = new clsDatabaseStuff();

                // The RIGHT OUTER JOIN keeps every qualifying report; IsSelected is the exclusion
                // row's ReportID, or 0 when the user has no exclusion for that report, so 0 means
                // shown.
                string sqlString = "SELECT data_reports.ReportID, data_reports.ReportGroup, data_reports.ReportName, "
                            +"data_reports.ReportDesc, data_reports.ReportURL,  "
                            +"User_Reports_exclude.UserID, IFNULL(User_Reports_exclude.ReportID,0) AS IsSelected "
                            +"FROM User_Reports_exclude RIGHT OUTER JOIN data_reports "
                            +"ON User_Reports_exclude.ReportID = data_reports.ReportID "
                            + "AND UserID = '" + SqlText(UserID) + "' " +
                            "WHERE data_reports.Active = 'Y' AND  (restricted='N' OR (Restricted='Y' AND data_reports.ReportID IN(SELECT ReportID FROM User_Reports_access WHERE UserID LIKE '" + SqlText(UserID) + "'))) " +
                            "ORDER BY ReportGroup,ReportName ";

        

            dr = oDS.FillDataReader(sqlString);

            string groupName = "";
            // Starting from "nothing" makes the first row print a header, unless its group is
            // literally named nothing.
            string LastGroupName = "nothing";
            string line = "";

            string quote = '"'.ToString();
            int reportCount = 0;
            string bgcl = "#E7E7E7";

            while (dr.Read())
            {
                groupName = dr["ReportGroup"].ToString() ;
                // Rows arrive sorted by group, so comparing with the previous row's group prints
                // each header once; groups A, A, B produce headers before the first and third
                // rows.
                if (groupName != LastGroupName)
                {
                    line = "<tr class='TableContent' bgColor='#e0e7fb'>" +
                        "<td style='BORDER-TOP: white 1px solid; BORDER-LEFT: medium none; BORDER-BOTTOM: 1px outset'" +
                        "align='left' width='15%' colSpan='4'>" +
                        "&nbsp;<b> " + dr["ReportGroup"].ToString() + "</b></td></tr>";

                    LastGroupName = groupName;
                    groupName = dr["ReportGroup"].ToString();
                    
                    litReports.Text = litReports.Text + line;
                } 
                    
                {
                    // reportCount is 1-based and numbers the fields Reports1, AddReport1,
                    // ReportID1, so cmdSave_Click can find them by index.
                    reportCount = reportCount + 1;
                    bgcl = "#E7E7E7";

                    line ="<tr class='TableContent' bgColor='#e7e7e7'>" +
                        "<td bgColor="+bgcl+" " +
                        "style='BORDER-TOP: white 1px solid; BORDER-LEFT: medium none; BORDER-BOTTOM: 1px outset'" +
                        "\talign='middle' valign=top>" +
                        "<IMG  alt='' src='graphics/doc01.gif'  border='0'></td>" +
                        "<td bgColor= "+bgcl+"  " +
                        "style='BORDER-TOP: white 1px solid; BORDER-BOTTOM: 1px outset' vAlign='middle'>" + dr["ReportName"].ToString() + "</td>" +
                        "<td bgColor= "+bgcl+"  " +
                        "style='BORDER-TOP: white 1px solid; BORDER-BOTTOM: 1px outset' vAlign='middle'>" + dr["ReportDesc"].ToString() + "</td>" +
                      

                        
                        "<td bgColor= "+bgcl+"  " +
                        "style='BORDER-TOP: white 1px solid; BORDER-BOTTOM: 1px outset' align='center' valign=middle>" +
                        "<input " +
                            "onclick=" + quote + "if(this.checked) {document.frm.AddReport"+reportCount+".value='A'} else {document.frm.AddReport"+reportCount+".value = ''}" + quote + " " +
                            "type='checkbox' ";
                    
                    
                        // Checked means included: a report with no exclusion row (IsSelected 0) is
                        // ticked and an excluded one is left clear.
                        if (Convert.ToInt16(dr["IsSelected"]) == 0)
                            line += " CHECKED ";
                        else
                            line += "  ";

                    // An unchecked checkbox is not posted at all, which is how the save handler
                    // detects an exclusion; the hidden ReportIDN carries that row's report id.
                    line += "name='Reports" + reportCount + "'>" +
                        " <input type='hidden' value='A' name='AddReport" + reportCount + "'>"+
                        "<input type='hidden' value='"+dr["ReportID"].ToString()+"' name='ReportID" + reportCount + "'>" +
                        "</td>" +

                        "</tr>";


                    litReports.Text = litReports.Text + line;
                }
            }
            dr.Close();
            

                // The same count is also written as the hidden RepCount field.
                litReportCount.Text = "<input name=RepCount type=hidden value=" + reportCount.ToString() + ">";
                // cmdSave_Click reads its loop bound from this label's text after the postback.
                lblRepCount.Text = reportCount.ToString();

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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion

        private void cmdSave_Click(object sender, System.EventArgs e)
        {

            clsDatabaseStuff oDS = new clsDatabaseStuff();
            string sqlStmt = "";

            // Clear all the rows for this user 

            sqlStmt = "DELETE FROM User_Reports_exclude WHERE UserID = '" + SqlText(Request["UserID"]) + "'";
            // Exclusions are rebuilt from scratch on each save: all are deleted, then the
            // currently unchecked ones are inserted.
            oDS.ExecuteSQL(sqlStmt);
            
            // Record which rows are excluded
            string numtowrite = lblRepCount.Text;
            string reps = Request["RepCount"];

            // With 5 reports where boxes 2 and 4 are unticked, Reports2 and Reports4 are absent
            // from the form, so two rows are inserted using the ids from ReportID2 and ReportID4.
            for (int i = 1; i <= Convert.ToInt16(numtowrite); i++)
            {
                if (Request["Reports" + i] == null)
                {
                    // SqlNumber writes NULL when the hidden id is missing or not numeric.
                    sqlStmt = "INSERT INTO User_Reports_exclude(UserID,ReportID)  VALUES('" + SqlText(Request["UserID"]) + "'," + SqlNumber(Request["ReportID" + i]) + ")";
                    oDS.ExecuteSQL(sqlStmt);
                }
            }

            // Reloads the opener's fr_modReports frame for the same user, then closes the dialog.
            Response.Write("<script>opener.document.frames['fr_modReports'].location.href='modReports.aspx?userid=" + ScriptQueryValue(Request["UserID"]) + "';window.close()</script>");
            
            
        }

        /// <summary>
        /// Escapes text for a MySQL single-quoted literal by doubling backslashes, then single
        /// quotes. Null stays null.
        /// </summary>
        private static string SqlText(string value)
        {
            if (value == null)
                return null;
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Returns the parsed long as text, or the literal NULL for anything that does not parse.
        /// </summary>
        private static string SqlNumber(string value)
        {
            long number;
            if (long.TryParse(value, out number))
                return number.ToString();
            return "NULL";
        }

        private static string ScriptQueryValue(string value)
        {
            // URL-encodes first, then escapes for a single-quoted script string.
            return HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(value));
        }
    }
}
