/*
 * Builds a time scorecard for completed workflow tasks by comparing each task's logged time with
 * its estimate and coloring rows by how far it ran over. On the first request Page_Load streams a
 * loading banner and fills the client drop-down with an "All" entry on top. It then writes grouped
 * HTML rows into litKPI: a heading per client, a summary row per project from a second aggregate
 * query, and one colored row per task. When the client choice changes,
 * lstClient_SelectedIndexChanged reruns the task query for that client and rebuilds litKPI without
 * project summaries, putting the project name in front of each task. Both paths rely on rows
 * arriving sorted by client and project, because headings are written only when a name differs
 * from the previous row.
 */
namespace Intranet
{
	using System;
	using System.Web;
	using System.Web.Mail;
	using System.Web.Security;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
	using System.Web.UI.WebControls;
	using MySql.Data.MySqlClient;
    public class modPMTimeScorecard : System.Web.UI.Page
    {
        /// <summary>
        /// Receives the whole table body as raw HTML text; both handlers clear it, add the column
        /// header row, then append one row per heading or task.
        /// </summary>
        protected System.Web.UI.WebControls.Literal litKPI;
		/// <summary>
		/// Shows client names with the client id as each item's value, but the filtering queries
		/// match on the displayed name text, not on the id.
		/// </summary>
		protected System.Web.UI.WebControls.DropDownList lstClient;
		protected System.Web.UI.WebControls.DropDownList lstProject;
		protected System.Web.UI.WebControls.DropDownList lstTask;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label lblTotalTasks;
        protected System.Web.UI.WebControls.Label lblOnTime;
        protected System.Web.UI.WebControls.Label lblPastDue;
        protected System.Web.UI.WebControls.Label lblCompleted;
        protected System.Web.UI.WebControls.Label lblNearingDue;
        protected System.Web.UI.WebControls.Label lblLate;
        protected System.Web.UI.WebControls.Label lblClientName;
		
		private void Page_Load(object sender, System.EventArgs e)
		{
            // All work here happens only on the first request; on a postback litKPI is rebuilt
            // only by the selection handler.
            if (!IsPostBack)
            {
                // Written straight to the response ahead of the page markup, so the banner is
                // visible while the queries below run; the script written at the end hides it by
                // its id.
                Response.Write("<table style='position:absolute' id=loading border=0 align=center height=100% width=100%><tr><td align=center><font face=verdana size=3 color=green>Metrics Loading...<br><img src='graphics/pleasewait2.gif' width='82' height='10' border='0' alt=''></font></td></tr></table>");
                Response.Flush();
                // Sends 101 rounds of invisible filler and flushes after each one, so enough bytes
                // reach the client for the banner to be drawn before the slow work starts.
                for (int k = 0; k <= 100; k++)
                {
                    Response.Write("<div style='position:absolute;top:5px'>&nbsp;</div>");
                    Response.Write("<div style='position:absolute;top:5px'>&nbsp;</div>");
                    Response.Flush();
                }

                string sqlStmt;
                MySqlDataReader objRst;
			    MySqlDataReader objRst2;
			    string strDQ = "" + (char) 34;
				string strQuote = "" + (char) 39;
                // One data helper serves every query in this method, including the per-project
                // query that runs while the main reader is still open.
                clsDatabaseStuff objData = new clsDatabaseStuff();

                sqlStmt = "select clientid,clientname from pm_client order by ClientName";
                objRst = objData.FillDataReader(sqlStmt);
                lstClient.DataSource = objRst;
                lstClient.DataTextField = "clientname";
                lstClient.DataValueField = "clientid";
                lstClient.DataBind();
                objRst.Close();
                // Inserted after binding, so "All" sits at index 0 above the bound names; with
                // nothing selected yet the drop-down reports this first item as selected, so the
                // unfiltered query is the one taken on a first load.
                lstClient.Items.Insert(0, "All");

                // Keeps only tasks with status '100' or 'Complete' and groups them by project and
                // subject, so ActualTime is the average Time of tasks sharing a subject and
                // variance is that average minus the estimate, negative meaning under the
                // estimate. For example, times 4 and 8 for one subject against an estimate of 3
                // give ActualTime 6 and variance 3. variancehours repeats the same value.
                if (lstClient.SelectedItem.Text == "All")
                    sqlStmt = "SELECT  pm_project.ProjectName, workflow_request.subject,assignedto,ifnull(AVG(workflow_request.Time),0) AS 'ActualTime',ifnull(timeestimate,0)+0 as EstimatedTime, ( ifnull(AVG(workflow_request.Time),0)    -  ifnull(timeestimate,0) )   as variance,  ( ifnull(AVG(workflow_request.Time),0)    -  ifnull(timeestimate,0) )   as variancehours,   pm_client.ClientName FROM         workflow_request INNER JOIN pm_project ON workflow_request.ProjectID = pm_project.ProjectID   INNER JOIN pm_client ON pm_project.ClientID = pm_client.ClientID  WHERE workflow_request.status='100' or workflow_request.status='Complete'  GROUP BY workflow_request.ProjectID, pm_project.ProjectName, workflow_request.subject,           pm_project.StartDate, pm_project.DueDate  ORDER BY pm_project.ClientID,pm_project.Category,pm_project.ProjectName";
                else
                    sqlStmt = "SELECT  pm_project.ProjectName, workflow_request.subject,assignedto,ifnull(AVG(workflow_request.Time),0) AS 'ActualTime',ifnull(timeestimate,0)+0 as EstimatedTime, ( ifnull(AVG(workflow_request.Time),0)    -  ifnull(timeestimate,0) )   as variance,  ( ifnull(AVG(workflow_request.Time),0)    -  ifnull(timeestimate,0) )   as variancehours,   pm_client.ClientName FROM         workflow_request INNER JOIN pm_project ON workflow_request.ProjectID = pm_project.ProjectID   INNER JOIN pm_client ON pm_project.ClientID = pm_client.ClientID  WHERE (workflow_request.status='100' or workflow_request.status='Complete' ) AND ClientName = '" + MySqlHelper.EscapeString(lstClient.SelectedItem.Text) + "' GROUP BY workflow_request.ProjectID, pm_project.ProjectName, workflow_request.subject,           pm_project.StartDate, pm_project.DueDate  ORDER BY pm_project.ClientID,pm_project.Category,pm_project.ProjectName";
                objRst = objData.FillDataReader(sqlStmt);
                string strClient = "";
                // The Hidden values remember the last client and project printed; starting them at
                // "nothing" makes the first row print its client heading unless a client is
                // literally named that.
                string strHiddenClient = "nothing";
                string strProject = "";
                string strHiddenProject = "nothing";
                string strVar = "";
                string strSQuote = "" + (char) 39;
				int i=0;
                // Switches between the two greys on every row, but only the placeholder row for a
                // task without a project name uses it.
                string strBGColor = "#E7E7E7";

                litKPI.Text = "";
                // Column header row; its last column, a percent variance, is sent with
                // display:none, so it stays hidden.
                strVar = "<tr bgcolor='#e4e4e4'><td width=45% colspan='1' style='BORDER-BOTTOM:1px outset'><b><font color=#3e3e3e>&nbsp;</b></td><td style='BORDER-BOTTOM:1px outset' align='center' width='10%' valign='center'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Owner</b></font></td><td style='BORDER-BOTTOM:1px outset' align='center' width='10%' valign='center'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Estimated Time<br>(hours)</b></font></td><td style='BORDER-BOTTOM:1px outset' align='center' width='10%' valign='center'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Actual Time<br>(hours)</b></font></td>	<td style='BORDER-BOTTOM:1px outset' align='center' width='10%'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Variance<br>(Hours)<br></b></font></td><td style='display:none;BORDER-BOTTOM:1px outset' align='center' width='10%'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Variance<br>(%)<br></b></font></td></tr>";
                litKPI.Text += strVar;
                
                // Each row is one completed-task group, and the ORDER BY keeps the rows of one
                // client and one project together so each heading prints once.
                while (objRst.Read())
                {
					// Appending "" turns a DBNull column into an empty string, so the comparison
					// never sees a null.
					strClient = objRst["clientname"]+"";
                    if (strClient != strHiddenClient)
                    {
                        // The client heading spans five columns; the name is HTML-encoded, like
                        // every text value from the database in this table.
                        strVar = "<tr bgcolor='#d7dfe1' height=25><td colspan='5' width='55%' style='BORDER-BOTTOM:1px outset'><font color=maroon><b>" + HttpUtility.HtmlEncode(objRst["clientname"] + "") + "</b></td></tr>";
                        strHiddenClient = strClient;
                        strClient = objRst["clientname"]+"";
                        litKPI.Text += strVar;
                    }
                    if (objRst["projectname"]+"" != "")
                    {
                        strProject = objRst["projectname"] + "";
                        if (strProject != strHiddenProject)
                        {
                            // Per-project summary: sums Time and timeestimate over every completed
                            // task of the project with this name, so its variance is total actual
                            // minus total estimate; for example, times 4 and 8 against estimates 3
                            // and 3 give 12, 6 and 6.
                            sqlStmt = "SELECT   pm_project.ProjectName,ifnull(SUM(workflow_request.Time),0) AS 'ActualTime',ifnull(SUM(timeestimate),0) as EstimatedTime, ( ifnull(SUM(workflow_request.Time),0)    -  ifnull(SUM(timeestimate),0) )   as variancehours, pm_client.ClientName  FROM         workflow_request  INNER JOIN pm_project ON workflow_request.ProjectID = pm_project.ProjectID INNER JOIN pm_client ON pm_project.ClientID = pm_client.ClientID   WHERE (workflow_request.status='100' or workflow_request.status='Complete')   and projectname = '" + MySqlHelper.EscapeString(objRst["Projectname"] + "") + "' GROUP BY workflow_request.ProjectID, pm_project.ProjectName ";
                            // Opened while objRst is still being read, so two readers are active
                            // at once.
                            objRst2 = objData.FillDataReader(sqlStmt);
                            // The three summary numbers come from the first row returned and are
                            // written into the project row as they come back.
                            objRst2.Read();
                            strVar = "<tr bgcolor='#e4e4e4'><td width=45% colspan='1' style='BORDER-BOTTOM:1px outset'><b><font color=#3e3e3e>Project:</b>&nbsp;" + HttpUtility.HtmlEncode(objRst["projectname"] + "") + "</td><td style='BORDER-BOTTOM:1px outset' align='center' width='10%' valign='center'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>&nbsp;</b></font></td><td style='BORDER-BOTTOM:1px outset' align='center' width='10%' valign='center'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>" + objRst2["EstimatedTime"] + "</b></font></td><td style='BORDER-BOTTOM:1px outset' align='center' width='10%' valign='center'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>" + objRst2["ActualTime"] + "</b></font></td>	<td style='BORDER-BOTTOM:1px outset' align='center' width='10%'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>" + objRst2["varianceHours"] + "</b></font></td><td style='display:none;BORDER-BOTTOM:1px outset' align='center' width='10%'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Variance<br>(%)<br></b></font></td></tr>";
                            // Closed before the outer loop moves on to the next task row.
                            objRst2.Close();
                            strHiddenProject = strProject;
                            strProject = objRst["projectname"] + "";
                            litKPI.Text += strVar;
                        }
                    }
                    i = i + 1;
                    if (strBGColor == "#E7E7E7")
                        strBGColor = "#F6F6F6";
                    else if (strBGColor == "#F6F6F6")
                        strBGColor = "#E7E7E7";
                    // An empty project name gets a placeholder row instead of task figures.
                    if (objRst["projectname"] + "" == "")
                    {
                        strVar = "<tr bgColor='" + strBGColor + "'>	<td><img align='middle' src='graphics/tabs.gif'></td>	<td colspan=4 >No Projects have been added for this Project Group</td>	<td align='center'></td></tr>";
                    }
                    else
                    {
                        // Color band by variance in whole hours: over 3 is red, 2 to 3 yellow,
                        // below -1 green, 0 with no logged time tan, and anything else (-1, 1, or
                        // 0 with time logged) white. Convert.ToInt32 rounds to the nearest integer
                        // with ties going to the even number, so 3.4 counts as 3 (yellow), 3.5 as
                        // 4 (red) and -1.5 as -2 (green).
                        if (Convert.ToInt32(objRst["variance"]) > 3)
                        {
                            // Every band writes the same four cells (subject, owner, estimate,
                            // actual) and leaves the row open for the variance cell added below;
                            // estimate and actual are rounded to Int16 for display.
                            strVar = "<tr bgColor='#ff4a4a'>	<td >" + HttpUtility.HtmlEncode(objRst["subject"] + "") + "</td>	<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + HttpUtility.HtmlEncode(objRst["AssignedTo"] + "") + "</td>	<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + Convert.ToInt16(objRst["EstimatedTime"]) + "</td>	<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + Convert.ToInt16(objRst["ActualTime"]) + "</td>";
                        }
                        else if (Convert.ToInt32(objRst["variance"]) >= 2 && Convert.ToInt32(objRst["variance"]) <= 3)
                        {
                            strVar = "<tr bgColor='#ffff80'>	<td >" + HttpUtility.HtmlEncode(objRst["subject"] + "") + "</td>	<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + HttpUtility.HtmlEncode(objRst["AssignedTo"] + "") + "</td>	<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + Convert.ToInt16(objRst["EstimatedTime"]) + "</td>	<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + Convert.ToInt16(objRst["ActualTime"]) + "</td>";
                        }
                        else if (Convert.ToInt32(objRst["variance"]) < -1)
                        {
                            strVar = "<tr bgColor='#9bff9b'>	<td >" + HttpUtility.HtmlEncode(objRst["subject"] + "") + "</td>	<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + HttpUtility.HtmlEncode(objRst["AssignedTo"] + "") + "</td>	<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + Convert.ToInt16(objRst["EstimatedTime"]) + "</td>	<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + Convert.ToInt16(objRst["ActualTime"]) + "</td>";
                        }
                        else if (Convert.ToInt32(objRst["variance"]) == 0 && Convert.ToInt32(objRst["ActualTime"]) == 0)
                        {
                            strVar = "<tr bgColor='#cccc99'>	<td >" + HttpUtility.HtmlEncode(objRst["subject"] + "") + "</td>	<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + HttpUtility.HtmlEncode(objRst["AssignedTo"] + "") + "</td>	<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + Convert.ToInt16(objRst["EstimatedTime"]) + "</td>	<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + Convert.ToInt16(objRst["ActualTime"]) + "</td>";
                        }
                        else
                        {
                            strVar = "<tr bgColor='white'>	<td >" + HttpUtility.HtmlEncode(objRst["subject"] + "") + "</td>	<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + HttpUtility.HtmlEncode(objRst["AssignedTo"] + "") + "</td>	<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + Convert.ToInt16(objRst["EstimatedTime"]) + "</td>	<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + Convert.ToInt16(objRst["ActualTime"]) + "</td>";
                        }
                        // Non-negative variances get an explicit plus sign, so a task that meets
                        // its estimate shows +0; negative values already carry their minus.
                        if (Convert.ToInt32(objRst["variance"]) < 0)
                        {
                            strVar = strVar + "	<td align='center'><font color=black>" + Convert.ToInt32(objRst["variance"]) + "</td>";
                        }
                        else
                        {
                            strVar = strVar + "	<td align='center'><font color=black>+" + Convert.ToInt32(objRst["variance"]) + "</td>";
                        }
                    }
                    // Each row read adds exactly one task or placeholder row here, after any
                    // client or project heading it caused.
                    litKPI.Text += strVar;
                }
                objRst.Close();
                // Runs after all the rows are built and hides the loading table sent at the start
                // by referring to its id.
                Response.Write("<script>loading.style.display='none'</script>");
            }
        }

        /// <summary>
        /// Wires the handlers before base.OnInit raises Init, so Load and the drop-down's change
        /// event reach this page's methods.
        /// </summary>
        protected override void OnInit(EventArgs e)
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
            this.lstClient.SelectedIndexChanged += new System.EventHandler(this.lstClient_SelectedIndexChanged);
            this.Load += new System.EventHandler(this.Page_Load);
		}

        /// <summary>
        /// Runs on a postback after the client selection changes and rebuilds litKPI for that
        /// client, or for every client when "All" is chosen. Unlike the first-load view it streams
        /// no banner and writes no per-project summary rows; instead each task's first cell names
        /// its project.
        /// </summary>
        private void lstClient_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            string sqlStmt;
            MySqlDataReader objRst;
            MySqlDataReader objRst2;
	        string strDQ = "" + (char) 34;
	        string strQuote = "" + (char) 39;
            clsDatabaseStuff objData = new clsDatabaseStuff();

            // Same task query as the first load; the ClientName filter needs the escaped display
            // text to match pm_client exactly.
            if (lstClient.SelectedItem.Text == "All")
                sqlStmt = "SELECT  pm_project.ProjectName, workflow_request.subject,assignedto,ifnull(AVG(workflow_request.Time),0) AS 'ActualTime',ifnull(timeestimate,0)+0 as EstimatedTime, ( ifnull(AVG(workflow_request.Time),0)    -  ifnull(timeestimate,0) )   as variance,  ( ifnull(AVG(workflow_request.Time),0)    -  ifnull(timeestimate,0) )   as variancehours,   pm_client.ClientName FROM         workflow_request INNER JOIN pm_project ON workflow_request.ProjectID = pm_project.ProjectID   INNER JOIN pm_client ON pm_project.ClientID = pm_client.ClientID  WHERE (workflow_request.status='100' or workflow_request.status='Complete' )  GROUP BY workflow_request.ProjectID, pm_project.ProjectName, workflow_request.subject,           pm_project.StartDate, pm_project.DueDate  ORDER BY pm_project.ClientID,pm_project.Category,pm_project.ProjectName";
            else
                sqlStmt = "SELECT  pm_project.ProjectName, workflow_request.subject,assignedto,ifnull(AVG(workflow_request.Time),0) AS 'ActualTime',ifnull(timeestimate,0)+0 as EstimatedTime, ( ifnull(AVG(workflow_request.Time),0)    -  ifnull(timeestimate,0) )   as variance,  ( ifnull(AVG(workflow_request.Time),0)    -  ifnull(timeestimate,0) )   as variancehours,   pm_client.ClientName FROM         workflow_request INNER JOIN pm_project ON workflow_request.ProjectID = pm_project.ProjectID   INNER JOIN pm_client ON pm_project.ClientID = pm_client.ClientID  WHERE (workflow_request.status='100' or workflow_request.status='Complete' ) AND ClientName = '" + MySqlHelper.EscapeString(lstClient.SelectedItem.Text) + "' GROUP BY workflow_request.ProjectID, pm_project.ProjectName, workflow_request.subject,           pm_project.StartDate, pm_project.DueDate  ORDER BY pm_project.ClientID,pm_project.Category,pm_project.ProjectName";
            objRst = objData.FillDataReader(sqlStmt);
                string strClient = "";
                string strHiddenClient = "nothing";
                string strProject = "";
                string strHiddenProject = "nothing";
                string strVar = "";
	        string strSQuote = "" + (char) 39;
		    int i=0;
                 string strBGColor = "#E7E7E7";

        litKPI.Text = "";
        strVar = "<tr bgcolor='#e4e4e4'><td width=45% colspan='1' style='BORDER-BOTTOM:1px outset'><b><font color=#3e3e3e>&nbsp;</b></td><td style='BORDER-BOTTOM:1px outset' align='center' width='10%' valign='center'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Owner</b></font></td><td style='BORDER-BOTTOM:1px outset' align='center' width='10%' valign='center'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Estimated Time<br>(hours)</b></font></td><td style='BORDER-BOTTOM:1px outset' align='center' width='10%' valign='center'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Actual Time<br>(hours)</b></font></td>	<td style='BORDER-BOTTOM:1px outset' align='center' width='10%'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Variance<br>(Hours)<br></b></font></td><td style='display:none;BORDER-BOTTOM:1px outset' align='center' width='10%'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Variance<br>(%)<br></b></font></td></tr>";
        litKPI.Text += strVar;
        
        // Only client changes produce headings here; project grouping appears only as the prefix
        // in each task's first cell.
        while (objRst.Read())
        {
			strClient = objRst["clientname"]+"";
            if (strClient != strHiddenClient)
            {
                strVar = "<tr bgcolor='#d7dfe1' height=25><td colspan='5' width='55%' style='BORDER-BOTTOM:1px outset'><font color=maroon><b>" + HttpUtility.HtmlEncode(objRst["clientname"] + "") + "</b></td></tr>";
                strHiddenClient = strClient;
                strClient = objRst["clientname"]+"";
                litKPI.Text += strVar;
            }
		    // i counts the rows read, so it stays 0 only when the query returned nothing.
		    i = i + 1;
		    if (strBGColor == "#E7E7E7")
			    strBGColor = "#F6F6F6";
		    else if (strBGColor == "#F6F6F6")
			    strBGColor = "#E7E7E7";
            if (objRst["projectname"] + "" == "")
            {
			    strVar = "<tr bgColor='" + strBGColor + "'>	<td><img align='middle' src='graphics/tabs.gif'></td>	<td colspan=4 >No Projects have been added for this Project Group</td>	<td align='center'></td></tr>";
            }
            else
            {
                // Same variance bands and rounding as the first-load rows; only the first cell
                // differs, joining project name and subject with a dash.
                if (Convert.ToInt32(objRst["variance"]) > 3)
                {
                    strVar = "<tr bgColor='#ff4a4a'>	<td >" + HttpUtility.HtmlEncode(objRst["projectname"] + "") + " - " + HttpUtility.HtmlEncode(objRst["subject"] + "") + "</td>	<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + HttpUtility.HtmlEncode(objRst["AssignedTo"] + "") + "</td>	<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + Convert.ToInt16(objRst["EstimatedTime"]) + "</td>	<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + Convert.ToInt16(objRst["ActualTime"]) + "</td>";
                }
                else if (Convert.ToInt32(objRst["variance"]) >= 2 && Convert.ToInt32(objRst["variance"]) <= 3)
                {
                    strVar = "<tr bgColor='#ffff80'>	<td >" + HttpUtility.HtmlEncode(objRst["projectname"] + "") + " - " + HttpUtility.HtmlEncode(objRst["subject"] + "") + "</td>	<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + HttpUtility.HtmlEncode(objRst["AssignedTo"] + "") + "</td>	<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + Convert.ToInt16(objRst["EstimatedTime"]) + "</td>	<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + Convert.ToInt16(objRst["ActualTime"]) + "</td>";
                }
                else if (Convert.ToInt32(objRst["variance"]) < -1)
                {
                    strVar = "<tr bgColor='#9bff9b'>	<td >" + HttpUtility.HtmlEncode(objRst["projectname"] + "") + " - " + HttpUtility.HtmlEncode(objRst["subject"] + "") + "</td>	<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + HttpUtility.HtmlEncode(objRst["AssignedTo"] + "") + "</td>	<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + Convert.ToInt16(objRst["EstimatedTime"]) + "</td>	<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + Convert.ToInt16(objRst["ActualTime"]) + "</td>";
                }
                else if (Convert.ToInt32(objRst["variance"]) == 0 && Convert.ToInt32(objRst["ActualTime"]) == 0)
                {
                    strVar = "<tr bgColor='#cccc99'>	<td >" + HttpUtility.HtmlEncode(objRst["projectname"] + "") + " - " + HttpUtility.HtmlEncode(objRst["subject"] + "") + "</td>	<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + HttpUtility.HtmlEncode(objRst["AssignedTo"] + "") + "</td>	<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + Convert.ToInt16(objRst["EstimatedTime"]) + "</td>	<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + Convert.ToInt16(objRst["ActualTime"]) + "</td>";
                }
                else
                {
                    strVar = "<tr bgColor='white'>	<td >" + HttpUtility.HtmlEncode(objRst["projectname"] + "") + " - " + HttpUtility.HtmlEncode(objRst["subject"] + "") + "</td>	<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + HttpUtility.HtmlEncode(objRst["AssignedTo"] + "") + "</td>	<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + Convert.ToInt16(objRst["EstimatedTime"]) + "</td>	<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + Convert.ToInt16(objRst["ActualTime"]) + "</td>";
                }
                // Sign display matches the first-load rows, so a task that meets its estimate
                // shows +0.
                if (Convert.ToInt32(objRst["variance"]) < 0)
                {
                    strVar = strVar + "	<td align='center'><font color=black>" + Convert.ToInt32(objRst["variance"]) + "</td>";
                }
                else
                {
                    strVar = strVar + "	<td align='center'><font color=black>+" + Convert.ToInt32(objRst["variance"]) + "</td>";
                }
            }
            litKPI.Text += strVar;
        }
        objRst.Close();
        // An empty result adds a single notice row, so the table is not left with only its column
        // headers.
        if (i == 0)
        {
            strVar = "<tr bgColor='#f6f6f6'>		<td colspan=4 align=left >No Tasks have been added for this Project Group</td>	<td align='center'></td></tr>";
            litKPI.Text += strVar;
        }
}
	}
}
