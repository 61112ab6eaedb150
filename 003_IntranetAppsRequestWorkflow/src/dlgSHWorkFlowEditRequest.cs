/*
 * Runs a popup page that views and edits one workflow request, chosen by the id query value, for
 * the user named by UserID. On first load, Page_Load works out the user's level and locks controls
 * to match. It then fills the lists, notes, history and attachment rows from MySQL, loads the
 * request row into the form, and writes date pickers and rich editors as client script text. The
 * level is kept in ViewState as usertype, and for admin the count of date rows is kept as
 * DateCount, so cmdSave_Click can read both back on postback. cmdSave_Click stores uploads, a new
 * note and the request row, rewrites date entries, then sends mail and writes history when the
 * assignee or status changed, and finally reloads the opener window and closes itself. The hidden
 * labels keep the first-load status, assignee and requestor email across the postback for those
 * comparisons.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.IO;
using MySql.Data.MySqlClient;

namespace IntranetApps.RequestWorkflow
{
    public class dlgSHWorkFlowEditRequest : System.Web.UI.Page
	{
        protected System.Web.UI.WebControls.Label lblRequestID;
		protected System.Web.UI.WebControls.DropDownList lstRequestType;
		protected System.Web.UI.WebControls.Label lblRequestor;
		protected System.Web.UI.WebControls.DropDownList lstDepartment;
		protected System.Web.UI.WebControls.Label lblRequestDate;
		protected System.Web.UI.WebControls.DropDownList lstStatus2;
		protected System.Web.UI.WebControls.TextBox txtSubject;
		protected System.Web.UI.WebControls.TextBox txtDescription;
		/// <summary>
		/// Item text is the assignee's full name and item value is that person's email; the save
		/// writes the text to AssignedTo and the value to AssignedToEmail.
		/// </summary>
		protected System.Web.UI.WebControls.DropDownList lstAssignedTo;
		protected System.Web.UI.WebControls.DropDownList lstPriority;
		/// <summary>
		/// Items are matched by value on load and read by both text and value on save, so each
		/// item's text and value must stay consistent with those checks.
		/// </summary>
		protected System.Web.UI.WebControls.DropDownList lstStatus;
		protected System.Web.UI.WebControls.TextBox txtEffortDays;
		/// <summary>
		/// Holds the Status column as first loaded; the label keeps its text across the postback,
		/// and cmdSave_Click compares it with the new status text to decide on the status mail and
		/// history row.
		/// </summary>
		protected System.Web.UI.WebControls.Label hdnOrigStatus;
		/// <summary>
		/// Holds the AssignedTo name as first loaded; cmdSave_Click compares it with the selected
		/// assignee text to decide on the assignment mail and history row, and Page_Load uses it to
		/// let a User save only their own requests.
		/// </summary>
		protected System.Web.UI.WebControls.Label hdnOrigAssignee;
		/// <summary>
		/// Receives status-change and note mails, and is written back unchanged to RequestorEmail
		/// on every save.
		/// </summary>
		protected System.Web.UI.WebControls.Label hdnRequestorEmail;
		protected System.Web.UI.WebControls.Label hdnAssignedToEmail;
		protected System.Web.UI.WebControls.Literal litJSDueDates;
		/// <summary>
		/// Filled with one table row per attachment, each with a link and a delete image, or with a
		/// placeholder text when there are none.
		/// </summary>
		protected System.Web.UI.WebControls.Literal litAttachments;
		/// <summary>
		/// Holds the script call that draws the reqduedate picker; cmdSave_Click parses the posted
		/// reqduedate value.
		/// </summary>
		protected System.Web.UI.WebControls.Literal litReqDueDate;
		protected System.Web.UI.WebControls.DataGrid dgStatus;
        protected System.Web.UI.WebControls.DataGrid dgTime;
		protected System.Web.UI.HtmlControls.HtmlInputFile File1;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hdnCount;
		protected System.Web.UI.HtmlControls.HtmlTable AdminStuff;
		protected System.Web.UI.HtmlControls.HtmlTable tblHistoryz;
		/// <summary>
		/// Holds script that creates the description editor, prefilled from the Description column.
		/// </summary>
		protected System.Web.UI.WebControls.Literal litRTB;
		protected System.Web.UI.WebControls.Literal litRTBNotes;
		protected System.Web.UI.WebControls.DataGrid dgNotes;
		protected System.Web.UI.WebControls.TextBox Textbox1;
		protected System.Web.UI.WebControls.Button cmdSave;
		protected System.Web.UI.WebControls.DropDownList lstProject;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hdnTab;
		/// <summary>
		/// Receives a script call that reopens the Attachments or Time tab, based on the posted or
		/// query hdnTab value.
		/// </summary>
		protected System.Web.UI.WebControls.Literal litSetTab;
		protected System.Web.UI.WebControls.TextBox txtTimeSpent;
		protected System.Web.UI.WebControls.TextBox txtEstimate;
		protected System.Web.UI.WebControls.Label lblTimeAssignedTo;
		protected System.Web.UI.WebControls.Label lblTimeTaskDesc;
		protected System.Web.UI.WebControls.Label lblDatesAssignedTo;
		protected System.Web.UI.WebControls.Label lblDatesTaskDesc;
		/// <summary>
		/// Built row by row from the date labels of the request type: editable pickers for admin,
		/// plain text for everyone else.
		/// </summary>
		protected System.Web.UI.WebControls.Literal litImportantDates;
		/// <summary>
		/// Receives scripts that blank the pickers of labels with no saved value.
		/// </summary>
		protected System.Web.UI.WebControls.Literal litJSDates;
		protected System.Web.UI.WebControls.Button cmdAddTime;
		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs before base.OnInit, so the Click and Load handlers are attached
		/// before the Load event fires.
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
            this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
			this.Load += new System.EventHandler(this.Page_Load);
        }
		#endregion

		/// <summary>
		/// Scratch text for the SQL statement in progress; each handler clears it first and reuses
		/// it for every query.
		/// </summary>
		private string sqlStatement ;
		
		/// <summary>
		/// Hidden on every request and shown only on first load for admin and Power User, which is
		/// where the time estimate is edited.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlTableRow rwEstimatedTime;
        protected System.Web.UI.WebControls.TextBox txtDependencies;

        /// <summary>
        /// On every request, handles attachment deletion and sets the tab script. Only on first
        /// load does it resolve the user level, bind every list and grid, and copy the request row
        /// into the controls. The later selection steps depend on the lists being bound first.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            sqlStatement = "";
            // A one-character string holding a double quote, used to wrap the description passed
            // to the editor script.
            string doubleQuote = "" + '"';
            MySqlDataReader MyDataReader;
            MySqlDataReader MyDataReader2;
            clsDatabaseStuff clsCommon = new clsDatabaseStuff();

            // Makes the client function rtoStore run when the save button is clicked, before the
            // postback.
            cmdSave.Attributes.Add("onclick", "rtoStore()");
            // Reset on every request; only the first-load branch shows it again, so after a
            // postback it stays hidden.
            rwEstimatedTime.Visible = false;

            // Runs on both first load and postback when fn is deleteAttachment and the user is not
            // read-only. Only the database row is deleted here; a delID that does not parse as an
            // integer deletes nothing.
            if (Request["fn"] == "deleteAttachment" && !clsCommon.IsReadOnly(Request["UserID"]))
            {
                int iDelID;
                if (int.TryParse(Request["delID"], out iDelID))
                {
                    sqlStatement = "delete from pm_task_attachment where AttachmentID = " + iDelID;
                    clsCommon.ExecuteSQL(sqlStatement);
                }
            }

            // Everything in this branch happens once. On postback the controls keep their values
            // through ViewState and posted data.
            if (!this.IsPostBack)
            {
                string userid = Request["UserID"];
                int iRequestID;
                // A missing or non-numeric id leaves iRequestID at 0, so idx is "0". idx only ever
                // holds digits, which is why it is joined straight into the queries below.
                int.TryParse(Request["id"], out iRequestID);
                string idx = iRequestID.ToString();
                string sUserLevel = "";
                string sUserFullName = "";
                // UserID must be present, since ToLower is called on it. The admin account skips
                // the lookup, gets Power User rights and keeps an empty full name.
                if (userid.ToLower() == "admin")
                {
                    sUserLevel = "Power User";
                    rwEstimatedTime.Visible = true;
                }
                else
                {
                    // The join needs a row in both user_info and workflow_users; a user missing
                    // from either falls to the Read Only / Guest branch below.
                    this.sqlStatement = "select fname,lname,userlevel " +
                                        "from user_info,workflow_users " +
                                        " where user_info.userid = workflow_users.userid and  user_info.userid = '" + MySqlHelper.EscapeString(userid) + "'";
                    MyDataReader = clsCommon.FillDataReader(this.sqlStatement);

                    if (MyDataReader.Read())
                    {
                        sUserLevel = MyDataReader["userlevel"].ToString();
                        sUserFullName = MyDataReader["fname"].ToString() + " " + MyDataReader["lname"].ToString();
                    }
                    else
                    {
                        sUserLevel = "Read Only";
                        sUserFullName = "Guest";
                    }

                    // Read Only cannot save or change the project. User cannot change project or
                    // assignee. Power User sees the estimate row. Any other level string gets no
                    // restriction at all.
                    if (sUserLevel == "Read Only")
                    {
                        cmdSave.Enabled = false;
                        lstProject.Enabled = false;
                    }
                    else if (sUserLevel == "User")
                    {
                        lstProject.Enabled = false;
                        lstAssignedTo.Enabled = false;
                    }
                    else if (sUserLevel == "Power User")
                    {
                        rwEstimatedTime.Visible = true;
                    }
                    MyDataReader.Close();
                }
                // cmdSave_Click reads this back to apply the hours rule for Users and the date and
                // estimate updates for Power Users.
                this.ViewState["usertype"] = sUserLevel;

                // Value is the type ID and text is the type name; the row's RequestType is later
                // matched by text, and the date query uses the selected value.
                this.sqlStatement = "SELECT ID as ReqID,RequestType FROM  workflow_RequestType  ORDER BY RequestType";
                MyDataReader = clsCommon.FillDataReader(this.sqlStatement);
                lstRequestType.DataSource = MyDataReader;
                lstRequestType.DataValueField = "ReqID";
                lstRequestType.DataTextField = "RequestType";
                lstRequestType.DataBind();

                MyDataReader.Close();


                // Departments are the distinct user group descriptions, used as both value and
                // text, and matched later by text.
                this.sqlStatement = "select distinct groupdesc from user_group ";
                MyDataReader = clsCommon.FillDataReader(this.sqlStatement);
                lstDepartment.DataSource = MyDataReader;
                lstDepartment.DataValueField = "groupdesc";
                lstDepartment.DataTextField = "groupdesc";
                lstDepartment.DataBind();

                MyDataReader.Close();


                this.sqlStatement = "SELECT Projectname,ProjectID FROM  pm_project ORDER BY ProjectName";
                MyDataReader = clsCommon.FillDataReader(this.sqlStatement);
                lstProject.DataSource = MyDataReader;
                lstProject.DataValueField = "ProjectID";
                lstProject.DataTextField = "Projectname";
                lstProject.DataBind();

                MyDataReader.Close();
                // The blank first item means no project; cmdSave_Click writes SQL null when the
                // blank text is selected.
                lstProject.Items.Insert(0, "");


                // Lists workflow users whose id contains neither admin nor guest. An empty email
                // comes back as a single space, so that person's item value is " ".
                this.sqlStatement = "select concat(user_info.fname,' ',user_info.lname) as name,CASE WHEN email='' THEN ' ' ELSE email END as email " +
                                    "from user_info,workflow_users where workflow_users.userid not like '%admin%' and workflow_users.userid not like '%guest%' and user_info.userid = workflow_users.userid";
                MyDataReader = clsCommon.FillDataReader(this.sqlStatement);
                lstAssignedTo.DataSource = MyDataReader;
                lstAssignedTo.DataValueField = "Email";
                lstAssignedTo.DataTextField = "Name";
                lstAssignedTo.DataBind();
                MyDataReader.Close();
                // The blank first item means unassigned; cmdSave_Click treats blank text as no
                // assignee.
                lstAssignedTo.Items.Insert(0, "");

                // Notes and, below, history are shown newest first.
                this.sqlStatement = "SELECT NoteID,NoteDate,NoteText,NoteAuthor " +
                                    " FROM workflow_RequestNotes WHERE RequestID = " + idx + " ORDER By NoteDate DESC";
                MyDataReader = clsCommon.FillDataReader(this.sqlStatement);
                dgNotes.DataSource = MyDataReader;
                dgNotes.DataBind();

                MyDataReader.Close();

                this.sqlStatement = "SELECT HistoryID,User,HistoryDate,Action " +
                                    " FROM workflow_RequestHistory WHERE RequestID = " + idx + " ORDER By HistoryDate DESC";
                MyDataReader = clsCommon.FillDataReader(this.sqlStatement);
                dgStatus.DataSource = MyDataReader;
                dgStatus.DataBind();

                MyDataReader.Close();

                // Attachments are keyed by TaskID, which here holds the request id. Each row's
                // delete link passes attachmentID to confirmDeleteAttachment, which leads back to
                // the deleteAttachment branch above.
                this.sqlStatement = "SELECT * FROM pm_task_attachment " +
                                    " WHERE TaskID = " + idx;
                MyDataReader = clsCommon.FillDataReader(this.sqlStatement);
                int iCount = 0;
                while (MyDataReader.Read())
                {
                    litAttachments.Text = litAttachments.Text + "<tr><td><a target=_blank href='/Attachments/" + MyDataReader["attachmentloc"].ToString() + "' style='COLOR:blue;TEXT-DECORATION:underline'>" + MyDataReader["attachmentloc"].ToString() + "</a></td><td align=center><a href='' style='font-size:9px;color:blue;text-decoration:underline' onclick='confirmDeleteAttachment(" + MyDataReader["attachmentID"].ToString() + ");return false' /><img border=0 src=../../Intranet/graphics/reddelete2.gif></a></td></tr>";
                    iCount++;
                }
                MyDataReader.Close();

                if (litAttachments.Text == "")
                    litAttachments.Text = "<font style='font-family:arial;font-size:11px'>No Attachments have been added.";

                // Expects the request row to exist; the column reads below run right after Read
                // without checking its result.
                this.sqlStatement = "SELECT * FROM workflow_Request " +
                                    " WHERE RequestID = " + idx;
                MyDataReader = clsCommon.FillDataReader(this.sqlStatement);

                MyDataReader.Read();
                hdnOrigStatus.Text = MyDataReader["Status"].ToString();
                hdnOrigAssignee.Text = MyDataReader["AssignedTo"].ToString();
                hdnRequestorEmail.Text = MyDataReader["RequestorEmail"].ToString();
                lblTimeAssignedTo.Text = MyDataReader["AssignedTo"].ToString();
                lblTimeTaskDesc.Text = MyDataReader["Subject"].ToString();
                lblDatesAssignedTo.Text = MyDataReader["AssignedTo"].ToString();
                lblDatesTaskDesc.Text = MyDataReader["Subject"].ToString();
                lblRequestID.Text = MyDataReader["RequestID"].ToString();
                lblRequestor.Text = MyDataReader["Requestor"].ToString();
                txtEstimate.Text = MyDataReader["TimeEstimate"].ToString();
                txtTimeSpent.Text = MyDataReader["Time"].ToString();
                txtDependencies.Text = MyDataReader["Dependencies"].ToString();
                // A User keeps the save button only when the stored AssignedTo equals their own
                // first and last name joined by a space.
                if (sUserLevel == "User" && hdnOrigAssignee.Text != sUserFullName)
                    cmdSave.Enabled = false;

                try
                {
                    // FindByValue returns null when no item matches, and the resulting exception
                    // is caught, so the list keeps its default first (blank) item.
                    lstProject.Items.FindByValue(MyDataReader["ProjectID"].ToString()).Selected = true;
                }
                catch (Exception)
                {
                }

                // The "d" format gives the short date pattern of the server's current culture.
                lblRequestDate.Text = string.Format("{0:d}", Convert.ToDateTime(MyDataReader["RequestDate"]));
                DateTime dtDue = Convert.ToDateTime(MyDataReader["DeploymentDate"]);
                // Month and day are not zero-padded, so month 3, day 5 gives "3-5-" followed by
                // the year, in the MM-DD-YYYY order the picker is told to use.
                string sDeploymentDate = dtDue.Month.ToString() + "-" + dtDue.Day.ToString() + "-" + dtDue.Year.ToString();
                litReqDueDate.Text = "DateInput('reqduedate', true, 'MM-DD-YYYY','" + sDeploymentDate + "')";

                // Clears any selection first so that selecting by text leaves only one item
                // selected. If no text matches, SelectedItem falls back to the first request type,
                // and the date query below then uses that type.
                lstRequestType.SelectedIndex = -1;
                try
                {
                    lstRequestType.Items.FindByText(MyDataReader["RequestType"].ToString()).Selected = true;
                }
                catch (Exception)
                {
                }


                // The left join keeps every date label of the request type. The requestid test
                // sits inside ON so labels without an entry for this request still appear, with a
                // null dateentryvalue.
                this.sqlStatement = "select datedesc,dateentryvalue,workflow_dates.id " +
                                    " from workflow_dates left join workflow_date_entry " +
                                    " ON workflow_dates.id = workflow_date_entry.datelabelid and requestid=" + idx +
                                    "  where requesttypeid = " + lstRequestType.SelectedItem.Value;
                MyDataReader2 = clsCommon.FillDataReader(this.sqlStatement);

                litImportantDates.Text = "";
                litJSDates.Text = "";
                int iOuter = 0;
                // Only admin gets editable pickers, and only this branch sets DateCount, which the
                // save needs before it rewrites date entries.
                if (userid.ToLower() == "admin")
                {
                    while (MyDataReader2.Read())
                    {
                        try
                        {
                            // iOuter numbers the rows from 1; it names the datelabel_N pickers and
                            // the hdnDateLabelIDN hidden fields that carry each label id back on
                            // save.
                            iOuter++;
                            // A null dateentryvalue becomes an empty string, and
                            // Convert.ToDateTime of "" throws, so labels with no saved value take
                            // the catch branch and get an empty picker.
                            DateTime dtDate = Convert.ToDateTime(MyDataReader2["dateentryvalue"].ToString());
                            string sDate = dtDate.Month + "-" + dtDate.Day + "-" + dtDate.Year;
                            litImportantDates.Text = litImportantDates.Text + "<tr><td valign=top><font size=+1>" + MyDataReader2[0] + ":&nbsp;</td><td valign=middle><span style='position:relative;top:-2px'><script>DateInput('datelabel_" + iOuter + "', true, 'MM-DD-YYYY','" + sDate + "')</script>&nbsp;</span></td><td  valign=abstop><span style='z-index:-1;'><input type=submit class=button1  style='width:45' onclick='clearDate(" + iOuter.ToString() + ");return false' value='Clear'></span></td></tr><input type=hidden name=hdnDateLabelID" + iOuter + " value=" + MyDataReader2["id"].ToString() + ">";
                        }
                        catch (Exception Exc)
                        {

                            litImportantDates.Text = litImportantDates.Text + "<tr><td  valign=top><font size=+1>" + MyDataReader2["datedesc"].ToString() + ":&nbsp;</td><td  valign=middle><span style='position:relative;top:-2px'><script>DateInput('datelabel_" + iOuter + "', true, 'MM-DD-YYYY')</script>&nbsp;</span></td><td  valign=top><span style='z-index:-1;'><input type=submit class=button1 style='width:45' onclick='clearDate(" + iOuter.ToString() + ");return false' value='Clear'></span></td></tr><input type=hidden name=hdnDateLabelID" + iOuter + " value=" + MyDataReader2["id"].ToString() + ">";
                            // Blanks the month, day, year and value fields of picker N, so a label
                            // with no saved value posts back empty and is skipped on save.
                            litJSDates.Text = litJSDates.Text + "<script>document.Form1.datelabel_" + iOuter + "_Month_ID.selectedIndex=-1;document.Form1.datelabel_" + iOuter + "_Day_ID.selectedIndex=-1;document.Form1.datelabel_" + iOuter + "_Year_ID.value='';document.Form1.datelabel_" + iOuter + ".value=''</script>";

                        }
                        // Set on every pass, so after the loop it equals the number of rows. With
                        // no rows it is never set, and the save leaves existing date entries
                        // alone.
                        this.ViewState["DateCount"] = iOuter;

                    }
                    if (iOuter == 0)
                        litImportantDates.Text = "<b>No Important Dates for this request!</b>";
                }
                else
                {

                    // Other users see each date as bold text, or "Not Set" when the value is
                    // missing or does not parse.
                    while (MyDataReader2.Read())
                    {
                        try
                        {
                            iOuter++;
                            DateTime dtDate = Convert.ToDateTime(MyDataReader2["dateentryvalue"].ToString());
                            string sDate = dtDate.Month + "-" + dtDate.Day + "-" + dtDate.Year;
                            litImportantDates.Text = litImportantDates.Text + "<tr><td valign=top><font size=+1>" + MyDataReader2[0] + ":&nbsp;&nbsp;&nbsp;</td><td valign=middle><font size=+1><b>" + sDate + "&nbsp;</b></td><td  valign=top></td></tr>";
                        }
                        catch (Exception Exc)
                        {

                            litImportantDates.Text = litImportantDates.Text + "<tr><td  valign=top><font size=+1>" + MyDataReader2["datedesc"].ToString() + ":&nbsp;&nbsp;&nbsp;</td><td  valign=middle><font size=+1>Not Set&nbsp;</td><td  valign=top></td></tr>";
                        }
                    }
                }

                MyDataReader2.Close();

                lblRequestor.Text = MyDataReader["Requestor"].ToString();
                txtSubject.Text = MyDataReader["Subject"].ToString();
                // The description has CR and LF removed and double quotes turned into single
                // quotes, then is script-encoded and wrapped in double quotes. For example, a"b"
                // followed by a line break and c becomes a'b'c.
                litRTB.Text = "var editor1 = new EDITOR(535,'white',70);editor1.create(" + doubleQuote + HttpUtility.JavaScriptStringEncode(MyDataReader["Description"].ToString().Replace("\r", "").Replace("\n", "").Replace(doubleQuote, "'")) + doubleQuote + ");";

                // The note editor always starts empty, so any text in it on save is a new note.
                litRTBNotes.Text = "var editor2 = new EDITOR(680,'white',395);editor2.create(" + doubleQuote + doubleQuote + ");";


                try
                {
                    this.lstPriority.Items.FindByText(MyDataReader["Priority"].ToString()).Selected = true;
                }
                catch (Exception)
                {
                }

                try
                {
                    // AssignedTo holds a full name, so the match is by item text. An unmatched
                    // name leaves the blank item selected, which on save counts as unassigned.
                    this.lstAssignedTo.Items.FindByText(MyDataReader["AssignedTo"].ToString()).Selected = true;
                }
                catch (Exception)
                {
                }

                try
                {
                    this.lstDepartment.Items.FindByText(MyDataReader["Department"].ToString()).Selected = true;
                }
                catch (Exception)
                {
                }

                // hdnTab is Time after the save's redirect for missing hours, so Complete is
                // preselected and the user only has to enter hours and save again.
                if (Request["hdnTab"] == "Time")
                {
                    try
                    {
                        this.lstStatus.Items.FindByValue("Complete").Selected = true;
                    }
                    catch (Exception)
                    {
                    }
                }
                else
                {
                    try
                    {
                        this.lstStatus.Items.FindByValue(MyDataReader["Status"].ToString()).Selected = true;
                    }
                    catch (Exception)
                    {
                    }
                }
            }


            // Runs on postbacks too, so the chosen tab is reopened after every round trip.
            if (Request["hdnTab"] == "Attachments")
                litSetTab.Text = "<script>setTabAttachments()</script>";
            else if (Request["hdnTab"] == "Time")
                litSetTab.Text = "<script>setTime()</script>";
        }

        /// <summary>
        /// Handles save and returns early without writing any reply for read-only users and for
        /// cases where IsUserNotAssignee reports true. It stores uploads, the note, the request
        /// row, and for Power Users the dates and estimate, and only then sends mail and writes
        /// history. The closing script that reloads the opener and closes the popup is written
        /// last.
        /// </summary>
        private void cmdSave_Click(object sender, System.EventArgs e)
        {
            sqlStatement = "";

            clsDatabaseStuff clsCommon = new clsDatabaseStuff();
            MySqlDataReader MyDataReader;

            string userid = Request["UserID"];
            // Returns before any write. No closing script is sent, so the popup stays open.
            if (clsCommon.IsReadOnly(userid)) return;
            int iRequestID;
            int.TryParse(Request["id"], out iRequestID);
            string idx = iRequestID.ToString();
            // X holds a double quote and singleQuote an apostrophe; both are used in the Replace
            // calls that clean the note and mail text.
            string X = "" + '"';
            string singleQuote = "" + '\'';


            // For the User level, Complete or 100% needs hours. Only blank text or exactly "0" or
            // "0.0" is rejected, so "0.00" passes. Response.End ends the request after the alert
            // and redirect, so nothing below runs.
            if (this.ViewState["usertype"].ToString() == "User")
                if (lstStatus.SelectedItem.Text == "Complete" || lstStatus.SelectedItem.Text == "100%")
                    if (txtTimeSpent.Text.Trim() == "" || txtTimeSpent.Text == "0" || txtTimeSpent.Text == "0.0")
                    {
                        Response.Write("<script>alert('Please enter your hours spent on task before marking Complete!');location.href='dlgSHWorkflowEditRequest.aspx?id=" + JsUrl(Request["id"]) + "&userid=" + JsUrl(Request["userid"]) + "&hdnTab=Time'</script>");
                        Response.End();
                    }

            string strNewStatus = "";
            // Taken from the item text, while the Status column is written from the item value;
            // hdnOrigStatus, loaded from that column, is compared with this text later.
            strNewStatus = lstStatus.SelectedItem.Text;
            string sName = "None";
            string sUserEmail = "none@none.com";
            // If no row matches, Read returns false and the column reads throw. The catch then
            // sets the name to "Not Found", which is used as the note author and history user.
            this.sqlStatement = "select concat(user_info.fname,' ',user_info.lname) as name,email " +
                                "from user_info,workflow_users where user_info.userid = workflow_users.userid and workflow_users.userid = '" + MySqlHelper.EscapeString(userid ?? "") + "'";
            MyDataReader = clsCommon.FillDataReader(this.sqlStatement);
            MyDataReader.Read();
            try
            {
                sName = MyDataReader["name"].ToString();
                sUserEmail = MyDataReader["email"].ToString();
            }
            catch (Exception Exc)
            {
                sName = "Not Found";
                sUserEmail = "none@none.com";
            }
            MyDataReader.Close();
            if (clsCommon.IsUserNotAssignee(userid, idx, sName)) return;
            bool bAssigned = false;
            // Any non-blank assignee text counts as assigned.
            if (lstAssignedTo.SelectedItem.Text != "")
                bAssigned = true;

            // Assigning someone to an Open request moves it to Assigned. The selection is cleared
            // first so only one item stays selected, and the status list must contain an item with
            // the text Assigned.
            if (bAssigned && lstStatus.SelectedItem.Text == "Open")
            {
                strNewStatus = "Assigned";
                lstStatus.SelectedIndex = -1;
                lstStatus.Items.FindByText("Assigned").Selected = true;
            }
            string StartDate = DateTime.Now.ToString();
            // Looks for up to 15 file inputs, FileName1 to FileName15. A missing control or a
            // failed save throws, and the outer catch skips that slot and goes on to the next.
            for (int i = 1; i <= 15; i++)
            {

                try
                {
                    HtmlInputFile UploadFile = (HtmlInputFile)this.Page.FindControl("FileName" + i.ToString());

                    string contentType = UploadFile.PostedFile.ContentType;
                    // An empty file input posts with this content type and an empty file name;
                    // both must hold for the slot to be skipped.
                    if (contentType == "application/octet-stream" && UploadFile.PostedFile.FileName == "")
                    { } // If user hasn't uploaded a file, do nothing.
                    else
                    {
                        // GetFileName drops any client path, and TrimEnd removes trailing dots and
                        // spaces. For example, "x.aspx. " becomes "x.aspx" before the executable
                        // check sees it.
                        string strFileName = Path.GetFileName(UploadFile.PostedFile.FileName).TrimEnd('.', ' ');
                        // Files that IsServerExecutable reports as true are skipped without saving
                        // or recording.
                        if (clsUploads.IsServerExecutable(strFileName))
                            continue;
                        // The "N" format gives 32 hex digits, so "a.txt" becomes those digits
                        // followed by "_a.txt" and same-named uploads do not collide.
                        strFileName = Guid.NewGuid().ToString("N") + "_" + strFileName;
                        string strFileLoc = Server.MapPath("Attachments/" + strFileName);
                        UploadFile.PostedFile.SaveAs(strFileLoc);

                        // A failed insert is ignored, so the saved file stays in Attachments
                        // without a row and is not listed.
                        sqlStatement = "INSERT INTO pm_task_Attachment(TaskID,AttachmentLoc) " +
                                       "VALUES('" + idx + "','" + MySqlHelper.EscapeString(strFileName) + "')";
                        try
                        {
                            clsCommon.ExecuteSQL(sqlStatement);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            // richEdit1 must be in the post. Double quotes are removed from the note before
            // escaping, and the note is credited to the name found above.
            if (Request["richEdit1"].ToString() != "")
            {
                sqlStatement = "insert into workflow_RequestNotes(RequestID,NoteDate,NoteText,NoteAuthor) " +
                               "values(" + idx + ",now(),'" + MySqlHelper.EscapeString(Request["richEdit1"].ToString().Replace(X, "")) +
                    "','" + MySqlHelper.EscapeString(sName) + "')";
                clsCommon.ExecuteSQL(sqlStatement);
            }
            string sCompleteDate = "";
            DateTime dt = DateTime.Now;
            // Complete is detected by item value "100" or text "Complete". The date is
            // year-month-day without padding; any other status stores null, which clears an
            // earlier completion date.
            if (lstStatus.SelectedItem.Value == "100" || lstStatus.SelectedItem.Text == "Complete")
                sCompleteDate = dt.Year.ToString() + "-" + dt.Month.ToString() + "-" + dt.Day.ToString();
            else
                sCompleteDate = null;


            DateTime dtx;
            // Parses the posted MM-DD-YYYY due date with the server culture's rules, then rewrites
            // it as year-month-day for MySQL.
            dtx = Convert.ToDateTime(Request["reqduedate"]);
            String reqduedate = dtx.Year.ToString() + "-" + dtx.Month.ToString() + "-" + dtx.Day.ToString();


            string iProjID = "";
            // Blank project text becomes the unquoted SQL null. Otherwise the ProjectID value is
            // placed unquoted, since it comes from the bound numeric IDs.
            if (lstProject.SelectedItem.Text == "")
                iProjID = "null";
            else
                iProjID = lstProject.SelectedItem.Value;

            // The two statements differ only in CompleteDate, a quoted date or a literal null.
            // Status is written from the item value, AssignedTo from the name text and
            // AssignedToEmail from the email value, and apostrophes are removed from Dependencies
            // before escaping.
            if (sCompleteDate == null)
                sqlStatement = "UPDATE workflow_request SET CompleteDate = null,Dependencies='" + MySqlHelper.EscapeString(txtDependencies.Text.Replace("'", "")) + "',ProjectID = " + iProjID
                + ", RequestType='" + MySqlHelper.EscapeString(lstRequestType.SelectedItem.Text) + "',"
                + "Department='" + MySqlHelper.EscapeString(lstDepartment.SelectedItem.Text) + "', Requestor='" + MySqlHelper.EscapeString(lblRequestor.Text) + "',"
                + " DeploymentDate='" + reqduedate + "', AssignedTo='" + MySqlHelper.EscapeString(lstAssignedTo.SelectedItem.Text) + "',"
                + "Priority='" + MySqlHelper.EscapeString(lstPriority.SelectedItem.Text) + "', Status='" + MySqlHelper.EscapeString(lstStatus.SelectedItem.Value) + "',Time='" + MySqlHelper.EscapeString(txtTimeSpent.Text)
                + "',Subject='" + MySqlHelper.EscapeString(txtSubject.Text) + "', Description='" + MySqlHelper.EscapeString(Request["richEdit0"].ToString()) + "',"
                + " AssignedToEmail='" + MySqlHelper.EscapeString(lstAssignedTo.SelectedItem.Value) + "',RequestorEmail='" + MySqlHelper.EscapeString(hdnRequestorEmail.Text) + "' "
                + " WHERE RequestID = " + idx;
            else
                sqlStatement = "UPDATE workflow_request SET CompleteDate = '" + sCompleteDate + "',Dependencies='" + MySqlHelper.EscapeString(txtDependencies.Text.Replace("'", "")) + "',ProjectID = " + iProjID
                + ", RequestType='" + MySqlHelper.EscapeString(lstRequestType.SelectedItem.Text) + "',"
                + "Department='" + MySqlHelper.EscapeString(lstDepartment.SelectedItem.Text) + "', Requestor='" + MySqlHelper.EscapeString(lblRequestor.Text) + "',"
                + " DeploymentDate='" + reqduedate + "', AssignedTo='" + MySqlHelper.EscapeString(lstAssignedTo.SelectedItem.Text) + "',"
                + "Priority='" + MySqlHelper.EscapeString(lstPriority.SelectedItem.Text) + "', Status='" + MySqlHelper.EscapeString(lstStatus.SelectedItem.Value) + "',Time='" + MySqlHelper.EscapeString(txtTimeSpent.Text)
                + "',Subject='" + MySqlHelper.EscapeString(txtSubject.Text) + "', Description='" + MySqlHelper.EscapeString(Request["richEdit0"].ToString()) + "',"
                + " AssignedToEmail='" + MySqlHelper.EscapeString(lstAssignedTo.SelectedItem.Value) + "',RequestorEmail='" + MySqlHelper.EscapeString(hdnRequestorEmail.Text) + "' "
                + " WHERE RequestID = " + idx;
            clsCommon.ExecuteSQL(sqlStatement);
            //END UPDATE


            if (this.ViewState["usertype"].ToString() == "Power User")
            {

                //UPDATE Date Entries
                if (this.ViewState["DateCount"] != null)
                {
                    // Existing date entries are deleted and then rebuilt from the posted pickers,
                    // which needs the DateCount set by the admin first load.
                    sqlStatement = "delete from workflow_date_entry where requestid = " + idx;
                    clsCommon.ExecuteSQL(sqlStatement);
                }


                if (this.ViewState["DateCount"] != null)
                {
                    // Loops over pickers 1 to DateCount. A picker posted empty is skipped, so a
                    // cleared date ends up with no entry, and a row is inserted only when
                    // hdnDateLabelIDN parses as an integer.
                    for (int iD = 1; iD <= Convert.ToInt16(this.ViewState["DateCount"].ToString()); iD++)
                        if (Request["datelabel_" + iD] != "")
                        {
                            DateTime dtx2 = Convert.ToDateTime(Request["datelabel_" + iD]);
                            string dt2 = dtx2.Year + "-" + dtx2.Month + "-" + dtx2.Day;
                            int iDateLabelID;
                            if (int.TryParse(Request["hdnDateLabelID" + iD], out iDateLabelID))
                            {
                                sqlStatement = "insert into workflow_date_entry(RequestID,DateLabelID,DateEntryValue) " +
                                    "values(" + idx + "," + iDateLabelID + ",'" + dt2 + "')";

                                clsCommon.ExecuteSQL(sqlStatement);
                            }
                        }

                }
                //END Dates
            }

            if (this.ViewState["usertype"].ToString() == "Power User")
            {
                // The estimate is saved in its own update, so other levels never change
                // TimeEstimate.
                sqlStatement = "update workflow_request set timeestimate = '" + MySqlHelper.EscapeString(txtEstimate.Text) + "' where requestid = " + idx;
                clsCommon.ExecuteSQL(sqlStatement);
            }

            // The assignee change is detected by name text. The mail goes to the new assignee's
            // email, taken from the item value, and the history row is written even if sending
            // fails.
            if (hdnOrigAssignee.Text != lstAssignedTo.SelectedItem.Text)
            {
                System.Web.Mail.MailMessage msg2 = new System.Web.Mail.MailMessage();
                msg2.From = "WorkFlowApp@intranet.example";
                string sToEmail = lstAssignedTo.SelectedItem.Value;
                msg2.To = sToEmail;
                msg2.Cc = "";
                // Apostrophes are removed from the subject line; the body includes the subject and
                // the posted description.
                msg2.Subject = txtSubject.Text.Replace("'", "") + "_WorkFlow Issue No:" + lblRequestID.Text + " has been assigned.";
                msg2.Body = "<font size=2 face=arial>WorkFlow issue #" + lblRequestID.Text + " has been assigned.</font>"
                    +
                               "<br><table width=100% border=0 bgcolor=#f6f6f6 cellspacing=0 cellpadding=3 style='font-family:arial;font-size:12px;border-top:1px solid black;border-right:1px solid black;border-left:1px solid black;border-bottom:1px solid black;'>"
                    + "<tr><td colspan=2 bgcolor=navy><font color=white size=2 face=arial><b>Request Details</font></b></td></tr>"
                    + "<tr><td style='border-bottom:1px outset;border-right:1px outset' width=70>Subject:</td><td style='border-bottom:1px outset' width=80%>" + txtSubject.Text + "</td> </tr>"
                    + "<tr><td valign=top style='border-right:1px outset;border-bottom:1px outset'>Description:</td><td style='border-bottom:1px outset'>" + Request["richEdit0"].ToString().Replace("'", "''") + "</td></tr>"
                    + "</table><br><br>";




                // Set before each send; every send goes through the local SMTP server.
                System.Web.Mail.SmtpMail.SmtpServer = "localhost";
                msg2.BodyFormat = System.Web.Mail.MailFormat.Html;
                try
                {
                    System.Web.Mail.SmtpMail.Send(msg2);
                }
                catch (Exception Exc)
                {
                }

                //UPDATE HISTORY
                sqlStatement = "INSERT INTO workflow_RequestHistory(RequestID,HistoryDate,Action,ActionResult,User) " +
                    " VALUES(" + idx + ",now(),'Assigned To " + MySqlHelper.EscapeString(lstAssignedTo.SelectedItem.Text) + "','','" + MySqlHelper.EscapeString(sName) + "')";
                clsCommon.ExecuteSQL(sqlStatement);
            }


            // After the Open-to-Assigned step, strNewStatus can differ from the saved text. The
            // mail goes to the requestor, and the history row records the selected item text.
            if (hdnOrigStatus.Text != strNewStatus)
            {
                System.Web.Mail.MailMessage msg2 = new System.Web.Mail.MailMessage();
                msg2.From = "WorkFlowApp@intranet.example";
                string sToEmail = hdnRequestorEmail.Text;
                msg2.To = sToEmail;
                msg2.Cc = "";
                msg2.Subject = txtSubject.Text.Replace("'", "") + "_WorkFlow Issue No:" + lblRequestID.Text + " has changed status";
                msg2.Body = "<font size=2 face=arial>WorkFlow issue #" + lblRequestID.Text + " has changed status from <b>" + hdnOrigStatus.Text + "</b> to: <b>" + strNewStatus + "<br></b></font>"
                    + "<br><table width=100% border=0 bgcolor=#f6f6f6 cellspacing=0 cellpadding=3 style='font-family:arial;font-size:12px;border-top:1px solid black;border-right:1px solid black;border-left:1px solid black;border-bottom:1px solid black;'>"
                    + "<tr><td colspan=2 bgcolor=navy><font color=white size=2 face=arial><b>Request Details</font></b></td></tr>"
                    + "<tr><td style='border-bottom:1px outset;border-right:1px outset' width=70>Subject:</td><td style='border-bottom:1px outset' width=80%>" + txtSubject.Text + "</td> </tr>"
                    + "<tr><td valign=top style='border-bottom:1px outset;border-right:1px outset'>Description:</td><td style='border-bottom:1px outset'>" + Request["richEdit0"].ToString().Replace("'", "''") + "</td></tr>"
                    + "</table><br><br>";




                System.Web.Mail.SmtpMail.SmtpServer = "localhost";
                msg2.BodyFormat = System.Web.Mail.MailFormat.Html;
                try
                {
                    System.Web.Mail.SmtpMail.Send(msg2);
                }
                catch (Exception Exc)
                {
                }

                //UPDATE HISTORY
                sqlStatement = "INSERT INTO workflow_RequestHistory(RequestID,HistoryDate,Action,ActionResult,User) " +
                    " VALUES(" + idx + ",now(),'Changed Status To " + MySqlHelper.EscapeString(lstStatus.SelectedItem.Text) + "','','" + MySqlHelper.EscapeString(sName) + "')";
                clsCommon.ExecuteSQL(sqlStatement);
            }


            // The test trims whitespace here but the insert above does not, so a whitespace-only
            // note is saved but not mailed. The mail goes to the requestor and the assignee as a
            // comma-joined list.
            if (Request["richEdit1"].ToString().Trim() != "")
            {
                System.Web.Mail.MailMessage msg = new System.Web.Mail.MailMessage();
                msg.From = "WorkFlowApp@intranet.example";
                string sToEmail = hdnRequestorEmail.Text + "," + lstAssignedTo.SelectedItem.Value;
                msg.To = sToEmail;
                msg.Cc = "";
                msg.Subject = "A New note has been added for WorkFlow Issue No:" + lblRequestID.Text + ".";
                msg.Body = "<br><table width=100% border=0 bgcolor=#f6f6f6 cellspacing=0 cellpadding=3 style='font-family:arial;font-size:12px;border-top:1px solid black;border-right:1px solid black;border-left:1px solid black;border-bottom:1px solid black;'>"
                    + "<tr><td colspan=2 bgcolor=navy><font color=white size=2 face=arial><b>Request Details</font></b></td></tr>"
                    + "<tr><td style='border-bottom:1px outset;border-right:1px outset' width=70>Subject:</td><td style='border-bottom:1px outset' width=80%>" + txtSubject.Text + "</td> </tr>"
                    + "<tr><td valign=top style='border-right:1px outset'>Description:</td><td style='border-bottom:1px outset'>" + Request["richEdit0"].ToString().Replace(singleQuote, "''").Replace(X, "") + "</td></tr>"
                    + "<tr><td valign=top style='border-bottom:1px outset;border-right:1px outset'>New Note:</td><td style='border-bottom:1px outset' style='border-bottom:1px outset'>" + Request["richEdit1"].ToString().Replace(singleQuote, "''").Replace(X, "") + "</td></tr>"
                    + "</table><br><br>";




                System.Web.Mail.SmtpMail.SmtpServer = "localhost";
                msg.BodyFormat = System.Web.Mail.MailFormat.Html;
                try
                {
                    System.Web.Mail.SmtpMail.Send(msg);
                }
                catch (Exception Exc)
                {
                }
            }

            // fn decides which opener page reloads. PM reloads the project task page with client,
            // project name and ID, Tasks reloads the task list, and anything else reloads the
            // frame in the opener. The popup then closes.
            if (Request["fn"] == "PM")
                Response.Write("<script>opener.location.href='/Intranet/modSHPMTasks.aspx?userid=" + JsUrl(Request["userid"]) + "&ClientName=" + Server.UrlEncode(Request["ClientName"]) + "&ProjectName=" + Server.UrlEncode(Request["Projectname"]) + "&ProjectID=" + JsUrl(Request["ProjectID"]) + "';window.close()</script>");
            else if (Request["fn"] == "Tasks")
                Response.Write("<script>opener.location.href='/Intranet/modSHTasks.aspx?userid=" + JsUrl(Request["userid"]) + "';window.close()</script>");
            else
                Response.Write("<script>opener.document.frames['fr_modSHAppRequest'].location.href='/Intranet/modSHAppRequest.aspx?userid=" + JsUrl(Request["userid"]) + "';window.close()</script>");
        }

        /// <summary>
        /// URL-encodes the value and then script-encodes it so it can sit inside the single-quoted
        /// URL strings of the reply scripts; for example, "a b" becomes "a+b".
        /// </summary>
        private string JsUrl(string s)
        {
            return HttpUtility.JavaScriptStringEncode(Server.UrlEncode(s));
        }
    }
}
