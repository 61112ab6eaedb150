/*
 * Shows the deliverables of one task in a grid, with filters for date ranges, owner and status,
 * column sorting, and deletion by query string. Page_Load works out the caller's level from the
 * UserID request value and stores the level and display name in ViewState. It then runs any
 * requested delete. On first load it binds the grid and fills the dropdowns and date inputs; on
 * postback it only re-emits the date inputs from the posted values. cmdGo_Click builds a WHERE
 * clause from the filters and keeps it in ViewState["SQLWhere"], so dg_SortClick can run the same
 * filter with an ORDER BY. SetItem reads the stored level and name to hide edit and delete
 * controls row by row.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System;
using System.Web;
using MySql.Data.MySqlClient;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace Intranet
{
    /// <summary>
    /// Each query goes through clsDatabaseStuff.FillDataReader, and every reader is closed right
    /// after the bind or read that uses it.
    /// </summary>
    public class modPMDeliverables1 : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.Button cmdNew;
        protected System.Web.UI.WebControls.Button Button1;
        protected System.Web.UI.WebControls.Literal litForms;
        protected System.Web.UI.WebControls.DataGrid dg;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        /// <summary>
        /// These four literals receive script text calling DateInput, not plain dates; Page_Load
        /// rewrites them on every request.
        /// </summary>
        protected System.Web.UI.WebControls.Literal litStartDate_begin;
        protected System.Web.UI.WebControls.Literal litStartDate_end;
        protected System.Web.UI.WebControls.Literal litDueDate_begin;
        protected System.Web.UI.WebControls.Literal litDueDate_end;
        protected System.Web.UI.WebControls.DropDownList lstClient;
        protected System.Web.UI.WebControls.DropDownList lstStatus;
        protected System.Web.UI.WebControls.Button cmdGo;
        protected System.Web.UI.WebControls.DropDownList lstOwner;
        protected System.Web.UI.WebControls.Label lblClientName;
        protected System.Web.UI.WebControls.Label lblTaskName;
        protected System.Web.UI.WebControls.Label lblProjectName;
        protected System.Web.UI.WebControls.Literal litNoRecs;
        /// <summary>
        /// Carries an inline script that hides the add-deliverable button for read-only callers; it
        /// stays empty otherwise.
        /// </summary>
        protected System.Web.UI.WebControls.Literal litJS;

        #region Web Form Designer generated code

        /// <summary>
        /// Only the Load event and cmdGo's Click are attached in InitializeComponent, and this must
        /// happen before the Load phase or Page_Load would never run.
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
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
            this.cmdGo.Click += new System.EventHandler(this.cmdGo_Click);
        }
        #endregion

        /// <summary>
        /// MySqlHelper.EscapeString escapes quote and backslash characters; a null input becomes an
        /// empty string, so a missing request value yields '' in the query instead of an exception.
        /// Every call site puts the result between single quotes.
        /// </summary>
        private static string Esc(string value)
        {
            return MySqlHelper.EscapeString(value ?? "");
        }

        private void Page_Load(object sender, System.EventArgs e)
        {
            MySqlDataReader dr;
            clsDatabaseStuff conn = new clsDatabaseStuff();
            String sSQL = "";
            // Cleared on each request so a previous "no records" message does not carry over.
            litNoRecs.Text = "";

            //get the user type to determine whether they can add and edit
            String szUserID = Request["UserID"];
            String usertype = "";
            String username = "";
            // UserID must be present, because ToLower on a null value throws
            // NullReferenceException. The "admin" match ignores case, gives Power User without a
            // database lookup, leaves username empty, and leaves columns 13 and 14 at their markup
            // defaults.
            if (szUserID.ToLower() == "admin")
            {
                usertype = "Power User";
            }
            else if (szUserID.StartsWith("guest"))
            {
                usertype = "Read Only";
                username = "Guest";
            }
            else
            {
                // The inner join means only an ID present in both user_info and pm_users returns a
                // row.
                sSQL = "select fname,lname,userlevel from user_info,pm_users where user_info.userid = pm_users.userid and  user_info.userid = '" + Esc(szUserID) + "'";
                dr = conn.FillDataReader(sSQL);
                if (dr.Read()) 
                {
                    usertype = dr["userlevel"].ToString();
                    username = dr["fname"].ToString() + ' ' + dr["lname"].ToString();
                    // Only the first returned row is read; columns 13 and 14 hold the per-row edit
                    // and delete controls that SetItem works on.
                    dg.Columns[13].Visible = true;
                    dg.Columns[14].Visible = true;
                }
                else
                {
                    // An ID with no matching row is treated as a read-only guest.
                    usertype = "Read Only";
                    username = "Guest";
                    litJS.Text = "<script>document.Form1.cmdAddDeliverable.style.display='none'</script>";
                }

                // A userlevel value other than these three strings leaves the columns visible, as
                // set just above.
                if (usertype == "Read Only")
                {
                    litJS.Text = "<script>document.Form1.cmdAddDeliverable.style.display='none'</script>";
                    dg.Columns[13].Visible = false;
                    dg.Columns[14].Visible = false;
                }
                else if (usertype == "User")
                {
                    dg.Columns[13].Visible = true;
                    dg.Columns[14].Visible = true;
                }

                else if (usertype == "Power User")
                {                    
                    dg.Columns[13].Visible = true;
                    dg.Columns[14].Visible = true;
                }
                dr.Close();
            }


            // Both values are recomputed on every request; SetItem reads them while the grid
            // binds.
            ViewState["usertype"] = usertype;
            ViewState["username"] = username;

            // The delete runs on any request, postback or not, and before the first-load bind
            // below, so a deleted row is already gone from that bind. Read Only callers are
            // ignored.
            if(Request["fn"] == "deleteDeliverable" && (usertype == "Power User" || usertype == "User"))
            {
                sSQL = "delete from  pm_deliverables where deliverableid = '" + Esc(Request["ID"]) + "'";
                conn.ExecuteSQL(sSQL);
            }

            //Only do this the first time the screen is loaded
            if(!IsPostBack)		// If it's NOT a PostBack then 
            {
                // Decoding before encoding keeps already-encoded text from being encoded twice: "A
                // &amp; B" decodes to "A & B" and encodes back to "A &amp; B".
                lblClientName.Text = Server.HtmlEncode(Server.HtmlDecode(Request["ClientName"]));
                lblProjectName.Text = Server.HtmlEncode(Server.HtmlDecode(Request["ProjectName"]));
                lblTaskName.Text = Server.HtmlEncode(Server.HtmlDecode(Request["TaskName"] ));
                //fill the grid with datestuff
                sSQL = "SELECT COUNT(pm_deliverable_attachment.deliverableid) as ACount,pm_Deliverables.DeliverableID,deliverablename,pm_Deliverables.TaskID,pm_Deliverables.TmpID, if(pm_Deliverables.StartDate='0000-00-00 00:00:00','01/01/2008',date_format(pm_Deliverables.StartDate,'%m/%d/%Y')) as startdate,if(pm_Deliverables.DueDate='0000-00-00 00:00:00','01/01/2008',date_format(pm_Deliverables.DueDate,'%m/%d/%Y')) as duedate,pm_Deliverables.Owner,pm_Deliverables.OwnerOther,CONVERT(pm_Deliverables.Status,signed) as Status,	pm_Deliverables.ScopeAdherence,pm_Deliverables.ScheduleAdherence,pm_Deliverables.BudgetAdherence,pm_Deliverables.ChangeOrder,pm_Deliverables.Comments  FROM pm_Deliverables left join pm_deliverable_attachment on pm_Deliverables.DeliverableID = pm_deliverable_attachment.DeliverableID " 
                    + " group by deliverablename,pm_Deliverables.TaskID,pm_Deliverables.TmpID, "
                    +"pm_Deliverables.StartDate,pm_Deliverables.DueDate,pm_Deliverables.Owner,pm_Deliverables.OwnerOther,CONVERT(pm_Deliverables.Status,signed),pm_Deliverables.ScopeAdherence,pm_Deliverables.ScheduleAdherence,pm_Deliverables.BudgetAdherence,pm_Deliverables.ChangeOrder,pm_Deliverables.Comments having pm_Deliverables.taskid = '" + Esc(Request["TaskID"]) +"' order by deliverablename";
                // The left join with COUNT of the attachment column gives each deliverable its
                // attachment count, 0 when it has none. Zero dates display as 01/01/2008, and the
                // HAVING clause limits the groups to the requested TaskID.
                dr = conn.FillDataReader(sSQL);
                dg.DataSource = dr;
                dg.DataBind();
                dr.Close();
                // Items is counted after DataBind, so it reflects the rows the query returned.
                if (dg.Items.Count == 0)
                    litNoRecs.Text = "&nbsp;&nbsp;&nbsp;<font style='font-family:arial;font-size:12px'>No Deliverables have been added yet, click 'Add Delverables' button above to add.</font>";

                //get the min and max from the database
                sSQL = "select min(requestdate) as minstart,max(requestdate) as maxstart, min(deploymentdate) as mindue,max(deploymentdate) as maxdue from workflow_request where requestdate <> '0000-00-00 00:00:00' and deploymentdate <> '0000-00-00 00:00:00'";
                // The date bounds come from workflow_request, not pm_deliverables, and rows with a
                // zero request or deployment date are left out.
                dr = conn.FillDataReader(sSQL);
                // An aggregate query without GROUP BY returns one row; with no matching rows each
                // MIN and MAX is NULL, arrives as DBNull, fails the "is DateTime" test below and
                // takes the fixed fallback date.
                dr.Read();

                // Parts are joined without zero padding, so 5 March 2007 becomes "3-5-2007" even
                // though the format passed to DateInput is MM-DD-YYYY.
                DateTime minstart = (dr["minstart"] is DateTime ? (DateTime)dr["minstart"] : new DateTime(2000, 1, 1));
                string start_d = minstart.Month + "-" + minstart.Day + "-" + minstart.Year;
                DateTime maxstart = (dr["maxstart"] is DateTime ? (DateTime)dr["maxstart"] : new DateTime(2010, 1, 1));
                string end_d = maxstart.Month + "-" + maxstart.Day + "-" + maxstart.Year;

                DateTime mindue = (dr["mindue"] is DateTime ? (DateTime)dr["mindue"] : new DateTime(2000, 1, 1));
                string min2 = mindue.Month + "-" + mindue.Day + "-" + mindue.Year;
                DateTime maxdue = (dr["maxdue"] is DateTime ? (DateTime)dr["maxdue"] : new DateTime(2010, 1, 1));
                string max2 = maxdue.Month + "-" + maxdue.Day + "-" + maxdue.Year;

                dr.Close();

                // The fourth argument is the initial value of each date input: start dates from
                // the request-date range, due dates from the deployment-date range.
                litStartDate_begin.Text = "DateInput('startdate_begin', true, 'MM-DD-YYYY','"+start_d+"')";
                litStartDate_end.Text = "DateInput('startdate_end', true, 'MM-DD-YYYY','"+end_d+"')";
                litDueDate_begin.Text = "DateInput('duedate_begin', true, 'MM-DD-YYYY','"+min2+"')";
                litDueDate_end.Text = "DateInput('duedate_end', true, 'MM-DD-YYYY','"+max2+"')";
                //fill client
                sSQL = "select clientid,clientname from pm_client order by ClientName";
                dr = conn.FillDataReader(sSQL);
                // The client list shows names and posts clientid as its value.
                lstClient.DataSource = dr;
                lstClient.DataTextField = "clientname";
                lstClient.DataValueField = "clientid";
                lstClient.DataBind();
                dr.Close();

                //fill owner
                sSQL = "select concat(fname,' ',lname) as name from user_info,pm_users where user_info.userid = pm_users.userid";
                // Full name is both text and value, in the same "fname lname" form that
                // cmdGo_Click compares with pm_Deliverables.Owner and SetItem compares with the
                // owner cell.
                dr = conn.FillDataReader(sSQL);
                lstOwner.DataSource = dr;
                lstOwner.DataTextField = "name";
                lstOwner.DataValueField = "name";
                lstOwner.DataBind();
                dr.Close();
                // Inserted after DataBind so binding does not wipe it; at index 0 it is the
                // default selection, and cmdGo_Click tests for this exact text.
                lstOwner.Items.Insert(0,"All");
            }	
            else		// If it IS a PostBack then
            {
                //reget date fields (dynjs resets and doesnt hold the values)
                litStartDate_begin.Text = "DateInput('startdate_begin', true, 'MM-DD-YYYY','" +HttpUtility.JavaScriptStringEncode(Request["startdate_begin"])+"')";
                // On postback the date inputs are rebuilt from the posted field values;
                // JavaScriptStringEncode keeps a quote in the value from ending the single-quoted
                // script argument early.
                litStartDate_end.Text = "DateInput('startdate_end', true, 'MM-DD-YYYY','"+HttpUtility.JavaScriptStringEncode(Request["startdate_end"])+"')";
                litDueDate_begin.Text = "DateInput('duedate_begin', true, 'MM-DD-YYYY','"+HttpUtility.JavaScriptStringEncode(Request["duedate_begin"])+"')";
                litDueDate_end.Text = "DateInput('duedate_end', true, 'MM-DD-YYYY','"+HttpUtility.JavaScriptStringEncode(Request["duedate_end"])+"')";
            }
        }
        /// <summary>
        /// A new page object is created for each request, so this field only lives for one request;
        /// cmdGo_Click copies it to ViewState["SQLWhere"] to keep it for later sorts.
        /// </summary>
        public String SQLWhere = "";

        /// <summary>
        /// The direction alternates: with no ViewState["Sort"] yet, ToString throws and the catch
        /// sorts ascending; after that each click flips it, ASC to DESC and DESC to ASC.
        /// </summary>
        public void dg_SortClick(Object sender, DataGridSortCommandEventArgs e)
        {

            String sSQL;
            clsDatabaseStuff conn = new clsDatabaseStuff();
            try
            {
                // If Go has not been clicked, ViewState["SQLWhere"] is null, and concatenating
                // null adds nothing, so all deliverables of the task are sorted.
                if(ViewState["Sort"].ToString() =="DESC")
                {
                    // The stored WHERE clause comes before GROUP BY, the task filter stays in
                    // HAVING, and the ORDER BY clause follows.
                    sSQL = "SELECT COUNT(pm_deliverable_attachment.deliverableid) as ACount,pm_Deliverables.DeliverableID,deliverablename,pm_Deliverables.TaskID,pm_Deliverables.TmpID, if(pm_Deliverables.StartDate='0000-00-00 00:00:00','01/01/2008',date_format(pm_Deliverables.StartDate,'%m/%d/%Y')) as startdate,if(pm_Deliverables.DueDate='0000-00-00 00:00:00','01/01/2008',date_format(pm_Deliverables.DueDate,'%m/%d/%Y')) as duedate,pm_Deliverables.Owner,pm_Deliverables.OwnerOther,CONVERT(pm_Deliverables.Status,signed) as Status,	pm_Deliverables.ScopeAdherence,pm_Deliverables.ScheduleAdherence,pm_Deliverables.BudgetAdherence,pm_Deliverables.ChangeOrder,pm_Deliverables.Comments  FROM pm_Deliverables left join pm_deliverable_attachment on pm_Deliverables.DeliverableID = pm_deliverable_attachment.DeliverableID " 
                        + ViewState["SQLWhere"]
                        +" group by deliverablename,pm_Deliverables.TaskID,pm_Deliverables.TmpID, "
                        +"pm_Deliverables.StartDate,pm_Deliverables.DueDate,pm_Deliverables.Owner,pm_Deliverables.OwnerOther,CONVERT(pm_Deliverables.Status,signed),pm_Deliverables.ScopeAdherence,pm_Deliverables.ScheduleAdherence,pm_Deliverables.BudgetAdherence,pm_Deliverables.ChangeOrder,pm_Deliverables.Comments Having  pm_Deliverables.taskid = '" + Esc(Request["TaskID"]) + "'"
                        +" ORDER BY " + e.SortExpression+" ASC";
                    ViewState["Sort"] = "ASC";
                }
                else
                {
                    sSQL = "SELECT COUNT(pm_deliverable_attachment.deliverableid) as ACount,pm_Deliverables.DeliverableID,deliverablename,pm_Deliverables.TaskID,pm_Deliverables.TmpID, if(pm_Deliverables.StartDate='0000-00-00 00:00:00','01/01/2008',date_format(pm_Deliverables.StartDate,'%m/%d/%Y')) as startdate,if(pm_Deliverables.DueDate='0000-00-00 00:00:00','01/01/2008',date_format(pm_Deliverables.DueDate,'%m/%d/%Y')) as duedate,pm_Deliverables.Owner,pm_Deliverables.OwnerOther,CONVERT(pm_Deliverables.Status,signed) as Status,	pm_Deliverables.ScopeAdherence,pm_Deliverables.ScheduleAdherence,pm_Deliverables.BudgetAdherence,pm_Deliverables.ChangeOrder,pm_Deliverables.Comments  FROM pm_Deliverables left join pm_deliverable_attachment on pm_Deliverables.DeliverableID = pm_deliverable_attachment.DeliverableID " 
                        + ViewState["SQLWhere"]
                        +" group by deliverablename,pm_Deliverables.TaskID,pm_Deliverables.TmpID, "
                        +"pm_Deliverables.StartDate,pm_Deliverables.DueDate,pm_Deliverables.Owner,pm_Deliverables.OwnerOther,CONVERT(pm_Deliverables.Status,signed),pm_Deliverables.ScopeAdherence,pm_Deliverables.ScheduleAdherence,pm_Deliverables.BudgetAdherence,pm_Deliverables.ChangeOrder,pm_Deliverables.Comments Having  pm_Deliverables.taskid = '" + Esc(Request["TaskID"]) + "'"
                        +" ORDER BY " + e.SortExpression+" DESC";
                    ViewState["Sort"] = "DESC";
                }
            }
            catch (Exception )
            {

                // Same query as the branches above, reached on the first sort of the page, when
                // ViewState["Sort"] has not been set.
                sSQL = "SELECT COUNT(pm_deliverable_attachment.deliverableid) as ACount,pm_Deliverables.DeliverableID,deliverablename,pm_Deliverables.TaskID,pm_Deliverables.TmpID, if(pm_Deliverables.StartDate='0000-00-00 00:00:00','01/01/2008',date_format(pm_Deliverables.StartDate,'%m/%d/%Y')) as startdate,if(pm_Deliverables.DueDate='0000-00-00 00:00:00','01/01/2008',date_format(pm_Deliverables.DueDate,'%m/%d/%Y')) as duedate,pm_Deliverables.Owner,pm_Deliverables.OwnerOther,CONVERT(pm_Deliverables.Status,signed) as Status,	pm_Deliverables.ScopeAdherence,pm_Deliverables.ScheduleAdherence,pm_Deliverables.BudgetAdherence,pm_Deliverables.ChangeOrder,pm_Deliverables.Comments  FROM pm_Deliverables left join pm_deliverable_attachment on pm_Deliverables.DeliverableID = pm_deliverable_attachment.DeliverableID " 
                    + ViewState["SQLWhere"]
                    +" group by deliverablename,pm_Deliverables.TaskID,pm_Deliverables.TmpID, "
                    +"pm_Deliverables.StartDate,pm_Deliverables.DueDate,pm_Deliverables.Owner,pm_Deliverables.OwnerOther,CONVERT(pm_Deliverables.Status,signed),pm_Deliverables.ScopeAdherence,pm_Deliverables.ScheduleAdherence,pm_Deliverables.BudgetAdherence,pm_Deliverables.ChangeOrder,pm_Deliverables.Comments Having  pm_Deliverables.taskid = '" + Esc(Request["TaskID"]) + "'"
                    +" ORDER BY " + e.SortExpression+" ASC";
                ViewState["Sort"] = "ASC";

            }

            // The sorted result replaces the grid contents.
            MySqlDataReader dr = conn.FillDataReader(sSQL);
            dg.DataSource = dr;
            dg.DataBind();
            dr.Close();
        }

        /// <summary>
        /// A status of "100" marks a finished deliverable and shows the check icon. Any other
        /// value, including null, shows the attention icon. The comparison is exact text, so
        /// "100.0" would not count as finished.
        /// </summary>
        public string GetStatus(string s)
        {
            if(s == "100")
                return "<IMG alt='' src='graphics/checked.gif' border='0'>";
            else
                return "<IMG alt='' src='graphics/attn.gif' border='0'>";
        }

        //if it's an end user only allow edit and delete on deliverables that are "theirs"
        public void SetItem (Object sender, DataGridItemEventArgs e) 
        {
            // Header, footer and separator rows are skipped; only data rows carry the edit and
            // delete controls.
            if(e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
                if (ViewState["usertype"].ToString() == "User")
                {                
                    // Cell 5 must hold the owner name in exactly the "fname lname" form built in
                    // Page_Load; any difference, even in spacing, hides both controls for a User.
                    if(ViewState["username"].ToString() != e.Item.Cells[5].Text)
                    {
                        e.Item.Cells[13].Controls[1].Visible = false;
                        e.Item.Cells[14].Controls[1].Visible = false;
                    }
                }
                else if(ViewState["usertype"].ToString() == "Guest")
                {
                    // For Read Only callers none of these branches match, but Page_Load has
                    // already hidden columns 13 and 14 as a whole.
                    e.Item.Cells[13].Controls[1].Visible = false;
                    e.Item.Cells[14].Controls[1].Visible = false;
                }
                else if(ViewState["usertype"].ToString() == "Power User")
                {
                    // The "admin" login also reaches this branch, since Page_Load gives it the
                    // Power User level.
                    e.Item.Cells[13].Controls[1].Visible = true;
                    e.Item.Cells[14].Controls[1].Visible = true;
                }

        }

        private void cmdGo_Click(object sender, System.EventArgs e)
        {
            MySqlDataReader dr;
            clsDatabaseStuff conn = new clsDatabaseStuff();
            String sSQL = "";
            SQLWhere = "";
            // Convert.ToDateTime parses with the server's current culture; a missing field gives
            // DateTime.MinValue and text it cannot parse throws FormatException.
            DateTime GoLiveStartDate = Convert.ToDateTime(Request["startdate_begin"]);
            // Rebuilt as year-month-day without padding, so 3-5-2007 becomes '2007-3-5', which
            // MySQL reads as a date when it compares with the column.
            string StartDateBegin = GoLiveStartDate.Year + "-" + GoLiveStartDate.Month + "-" + GoLiveStartDate.Day; 
            DateTime GoLiveStartDate2 = Convert.ToDateTime(Request["startdate_end"]);
            string StartDateEnd = GoLiveStartDate2.Year + "-" + GoLiveStartDate2.Month + "-" + GoLiveStartDate2.Day; 
            // Each call replaces SQLWhere before adding to it, so filters from an earlier click
            // never stack up.
            SQLWhere = " WHERE pm_Deliverables.StartDate Between '"+StartDateBegin+ "' and '"+ StartDateEnd +"'  ";


            DateTime GoLiveStartDate3 = Convert.ToDateTime(Request["duedate_begin"]);
            string StartDueBegin = GoLiveStartDate3.Year + "-" + GoLiveStartDate3.Month + "-" + GoLiveStartDate3.Day; 
            DateTime GoLiveStartDate4 = Convert.ToDateTime(Request["duedate_end"]);
            string StartDueEnd = GoLiveStartDate4.Year + "-" + GoLiveStartDate4.Month + "-" + GoLiveStartDate4.Day; 

            SQLWhere = SQLWhere +" AND pm_Deliverables.DueDate Between '"+StartDueBegin+ "' and '"+ StartDueEnd +"'  ";

            // With "All", the LIKE '%' test still matches any owner that is not null.
            if(lstOwner.SelectedItem.Text=="All")
                SQLWhere += " AND pm_Deliverables.Owner LIKE  '%'";
            else
                SQLWhere = SQLWhere +" AND pm_Deliverables.Owner = '"+ Esc(lstOwner.SelectedItem.Text)+"'";

            // Filters match on the visible text except the last branch, which uses the item's
            // value.
            if(lstStatus.SelectedItem.Text=="All")
                SQLWhere += " AND pm_Deliverables.Status LIKE '%' ";
            else if(lstStatus.SelectedItem.Text=="All Open")
                SQLWhere += " AND pm_Deliverables.status <> '100'";
            else if(lstStatus.SelectedItem.Text=="All Completed")
                SQLWhere += " AND pm_Deliverables.status = '100'";
            else if(lstStatus.SelectedItem.Text=="Nearing Due Date")
                SQLWhere += " AND DateDiff(now(),pm_Deliverables.duedate) > -28 and    DateDiff(now(),pm_Deliverables.duedate) <= 0";
            else if(lstStatus.SelectedItem.Text=="Past Due")
                SQLWhere += "AND DateDiff(now(),pm_Deliverables.duedate) > -28 and    DateDiff(now(),pm_Deliverables.duedate) > 0";
            else
                SQLWhere = SQLWhere +" AND pm_Deliverables.Status = '"+ Esc(lstStatus.SelectedItem.Value)+"'";

            // Unlike the other grid queries, this one returns StartDate and DueDate without the
            // zero-date replacement or the date_format call.
            sSQL = "SELECT COUNT(pm_deliverable_attachment.deliverableid) as ACount,pm_Deliverables.DeliverableID,deliverablename,pm_Deliverables.TaskID,pm_Deliverables.TmpID, pm_Deliverables.StartDate,pm_Deliverables.DueDate,pm_Deliverables.Owner,pm_Deliverables.OwnerOther,CONVERT(pm_Deliverables.Status,signed) as Status,	pm_Deliverables.ScopeAdherence,pm_Deliverables.ScheduleAdherence,pm_Deliverables.BudgetAdherence,pm_Deliverables.ChangeOrder,pm_Deliverables.Comments  FROM pm_Deliverables left join pm_deliverable_attachment on pm_Deliverables.DeliverableID = pm_deliverable_attachment.DeliverableID " 
                +SQLWhere
                +" group by deliverablename,pm_Deliverables.TaskID,pm_Deliverables.TmpID, "
                +"pm_Deliverables.StartDate,pm_Deliverables.DueDate,pm_Deliverables.Owner,pm_Deliverables.OwnerOther,CONVERT(pm_Deliverables.Status,signed),pm_Deliverables.ScopeAdherence,pm_Deliverables.ScheduleAdherence,pm_Deliverables.BudgetAdherence,pm_Deliverables.ChangeOrder,pm_Deliverables.Comments having pm_Deliverables.taskid = '" + Esc(Request["TaskID"]) + "'";

            // Saved before binding so later sorts in dg_SortClick run with the same filters.
            ViewState["SQLWhere"] = SQLWhere;
            dr = conn.FillDataReader(sSQL);
            dg.DataSource = dr;
            dg.DataBind();
            dr.Close();

            // The check runs after the bind, so an empty filter result replaces the grid with this
            // message.
            if(dg.Items.Count==0)
                litNoRecs.Text = "<table cellpadding=4 width=100%><tr><td><font style='font-family:verdana;font-size:11px;color:black'>&nbsp;&nbsp;&nbsp;No results found.</font></td></tr></table>";
        }

    }
}
