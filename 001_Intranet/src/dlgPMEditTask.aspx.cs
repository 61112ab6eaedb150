/*
 * Edits one project task (a workflow_Request row) in a popup window. On the first request,
 * Page_Load splits the "id" query value into project name, client name, project id and request id,
 * and works out the caller's level. It then fills the lookup lists, notes, history and attachments
 * and loads the row into the form, keeping the original status, assignee and requestor email in
 * labels that survive postback. cmdSave_Click rereads the id and rechecks the caller's rights,
 * then stores uploads, a new note and the updated row. It compares against those labels to send
 * mail and write history, then emits script that reloads the opener and closes the window.
 */
namespace Intranet
{ 
    using System;
    using System.Web.Mail;
    using System.Web.UI.HtmlControls;
    using MySql.Data.MySqlClient;

    /// <summary>
    /// Page code-behind whose two handlers share state only through the posted form, the query
    /// string, ViewState["usertype"] and the label texts that Page_Load sets on first display.
    /// </summary>
    public class dlgPMEditTask : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label lblRequestID;
		protected System.Web.UI.WebControls.DropDownList lstRequestType;
		protected System.Web.UI.WebControls.Label lblRequestor;
		protected System.Web.UI.WebControls.DropDownList lstDepartment;
		protected System.Web.UI.WebControls.Label lblRequestDate;
		protected System.Web.UI.WebControls.DropDownList lstStatus2;
		protected System.Web.UI.WebControls.TextBox txtSubject;
		protected System.Web.UI.WebControls.TextBox txtDescription;
		protected System.Web.UI.WebControls.DropDownList lstAssignedTo;
		protected System.Web.UI.WebControls.DropDownList lstPriority;
		protected System.Web.UI.WebControls.DropDownList lstStatus;
		protected System.Web.UI.WebControls.TextBox txtEffortDays;
		/// <summary>
		/// Status as stored when the page first loaded; Label text persists in view state, so
		/// cmdSave_Click can compare it with the newly chosen status to decide on the status-change
		/// mail and history row.
		/// </summary>
		protected System.Web.UI.WebControls.Label hdnOrigStatus;
		/// <summary>
		/// Assignee name as first loaded; Page_Load uses it to lock Save for a User not assigned to
		/// the task, and cmdSave_Click compares it with the chosen name to detect reassignment.
		/// </summary>
		protected System.Web.UI.WebControls.Label hdnOrigAssignee;
		/// <summary>
		/// Requestor email as first loaded; written back unchanged to RequestorEmail on save and
		/// used as the recipient of status and note mails.
		/// </summary>
		protected System.Web.UI.WebControls.Label hdnRequestorEmail;
		protected System.Web.UI.WebControls.Label hdnAssignedToEmail;
		/// <summary>
		/// Receives a script block that blanks the due-date picker parts when the request has no
		/// deployment date, so an empty date posts as an empty field.
		/// </summary>
		protected System.Web.UI.WebControls.Literal litJSDueDates;
		protected System.Web.UI.WebControls.Literal litAttachments;
		/// <summary>
		/// Holds the client-side DateInput call that draws the due-date picker, with or without a
		/// starting value.
		/// </summary>
		protected System.Web.UI.WebControls.Literal litReqDueDate;
		protected System.Web.UI.WebControls.DataGrid dgStatus;
		protected System.Web.UI.WebControls.DataGrid dgTime;
		protected System.Web.UI.HtmlControls.HtmlInputFile File1;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hdnCount;
		protected System.Web.UI.HtmlControls.HtmlTable AdminStuff;
		protected System.Web.UI.HtmlControls.HtmlTable tblHistoryz;
		protected System.Web.UI.WebControls.Literal litRTB;
		protected System.Web.UI.WebControls.Literal litRTBNotes;
		protected System.Web.UI.WebControls.DataGrid dgNotes;
		protected System.Web.UI.WebControls.TextBox Textbox1;
		protected System.Web.UI.WebControls.Button cmdSave;
		protected System.Web.UI.WebControls.DropDownList lstProject;
		/// <summary>
		/// The tab name posted back; the code reads it through Request["hdnTab"] to choose which
		/// tab script to emit and, on first load, whether to preselect Complete.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlInputHidden hdnTab;
		protected System.Web.UI.WebControls.Literal litSetTab;
		protected System.Web.UI.WebControls.TextBox txtTimeSpent;
		protected System.Web.UI.WebControls.TextBox txtEstimate;
		protected System.Web.UI.WebControls.Label lblTimeAssignedTo;
		protected System.Web.UI.WebControls.Label lblTimeTaskDesc;
		protected System.Web.UI.WebControls.Label lblDatesAssignedTo;
		protected System.Web.UI.WebControls.Label lblDatesTaskDesc;
		protected System.Web.UI.WebControls.Literal litImportantDates;
		protected System.Web.UI.WebControls.Literal litJSDates;
		protected System.Web.UI.WebControls.Button cmdAddTime;
		/// <summary>
		/// Estimate row; hidden on every request and shown only for admin, Power User or a User who
		/// owns the project.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlTableRow rwEstimatedTime;
		protected System.Web.UI.WebControls.TextBox txtDependencies;

		/// <summary>
		/// Runs on every request; the attachment delete and the tab script run each time, while the
		/// form filling runs only on the first, non-postback request.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
            string strSQLStmt = "";
            string userType="", fullName = "";
            MySqlDataReader dr;
            clsDatabaseStuff cDb = new clsDatabaseStuff();
            // One-character string holding a double quote, used to wrap the description passed to
            // the client editor and to strip double quotes from note text.
            string sQuote = "" + '"';

            // Calls the client-side rtoStore() before the postback; cmdSave_Click reads the editor
            // contents from the posted richEdit0 and richEdit1 fields.
            cmdSave.Attributes.Add("onclick", "rtoStore()");
            // Reset on each request, so after a postback the row stays hidden; only the first-load
            // branch below shows it again.
            rwEstimatedTime.Visible = false;
            // Runs before the page is rebuilt, so a deleted attachment is already gone when the
            // list below is read; the level comes from a fresh database lookup and only Read Only
            // is refused.
            if (Request["fnDel"]=="deleteAttachment" && cDb.PMUserLevel(Request["UserID"]) != "Read Only")
            {
				strSQLStmt = "delete from pm_task_attachment where AttachmentID = '" + sqlText(Request["delID"]) + "'";
                cDb.ExecuteSQL(strSQLStmt);
            }			
			if (!IsPostBack)
			{
                string userID = Request["UserID"];

                // The id is four '~'-separated parts; for example "Site~Tasks~12~345" gives
                // project "Site", client "Tasks", project id "12" and request id "345", and fewer
                // than four parts throws here.
                string[] vStr=Request["id"].ToString().Split('~');
				string ProjectName = vStr[0];
				string ClientName = vStr[1];
				string mProjID = vStr[2];
				string RequestID = vStr[3];			
		
				userType="";
                fullName = "";
                // The literal id "admin", in any case, skips the user lookup and gets Power User
                // rights; fullName stays empty, so the assignee and owner name checks below never
                // match it.
                if (userID.ToLower()=="admin")
				{
					userType = "Power User";
					rwEstimatedTime.Visible = true;
				}
				else
				{
					strSQLStmt = "select fname,lname,userlevel from user_info,pm_users  where user_info.userid = pm_users.userid and  user_info.userid = '" + sqlText(userID) + "'";
                    dr = cDb.FillDataReader(strSQLStmt);
					// A user id with no matching user_info and pm_users row is treated as a Read
					// Only guest.
					if (dr.Read())
					{
						userType=dr["userlevel"].ToString();
						fullName =dr["fname"].ToString() + " " + dr["lname"].ToString();
					}
					else
					{
						userType ="Read Only";
						fullName= "Guest";
					}
					
                    //make modifications to UI elements based off user type
                    if (userType=="Read Only")
					{
						// Read Only callers can view the task but cannot save it or move it to
						// another project.
						cmdSave.Enabled=false;
                        lstProject.Enabled = false;
                    }
					else if (userType =="User")
					{
						// A plain User cannot change the project or the assignee; the owner check
						// further down can enable the assignee list again.
						lstProject.Enabled=false;
						lstAssignedTo.Enabled=false;
					}
					else if (userType=="Power User")
                        rwEstimatedTime.Visible=true;
                    dr.Close();
				}
				// Keeps the level for cmdSave_Click, which reads it with ToString, so the save
				// handler depends on this first load having run.
				ViewState["usertype"] =userType;

                ///////////////////////////////////////////////////////////////////
                ///// populate request type dropdown
                ///////////////////////////////////////////////////////////////////
                strSQLStmt = "SELECT ID as ReqID,RequestType FROM  workflow_RequestType  ORDER BY RequestType";
                dr = cDb.FillDataReader(strSQLStmt);
                lstRequestType.DataSource=dr;
                lstRequestType.DataValueField="ReqID";
                lstRequestType.DataTextField="RequestType";
                lstRequestType.DataBind();
                dr.Close();

                ///////////////////////////////////////////////////////////////////
                ///// populate users dropdown
                ///////////////////////////////////////////////////////////////////
                strSQLStmt="select concat(user_info.fname,' ',user_info.lname) as name,CASE WHEN email='' THEN ' ' ELSE email END as email from user_info,pm_users where pm_users.userid not like '%admin%' and pm_users.userid not like '%guest%' and user_info.userid = pm_users.userid";
                // List value is the email and text is the full name; empty emails come back as a
                // single space, and user ids containing "admin" or "guest" are left out.
                dr = cDb.FillDataReader(strSQLStmt);
                lstAssignedTo.DataSource = dr;
                lstAssignedTo.DataValueField="Email";
                lstAssignedTo.DataTextField="Name";
                lstAssignedTo.DataBind();
                dr.Close();
                // A blank first entry allows no assignee; its text and value are both empty, which
                // the save then writes to AssignedTo and AssignedToEmail.
                lstAssignedTo.Items.Insert(0,"");

                ///////////////////////////////////////////////////////////////////
                ///// populate Notes grid from ticket 
                ///////////////////////////////////////////////////////////////////
                strSQLStmt="SELECT NoteID,NoteDate,NoteText,NoteAuthor  FROM workflow_RequestNotes WHERE RequestID = '"+ sqlText(RequestID) + "' ORDER By NoteDate DESC";
                dr = cDb.FillDataReader(strSQLStmt);
                dgNotes.DataSource=dr;
                dgNotes.DataBind();
                dr.Close();

                ///////////////////////////////////////////////////////////////////
                ///// populate History grid from ticket 
                ///////////////////////////////////////////////////////////////////
                strSQLStmt="SELECT HistoryID,User,HistoryDate,Action  FROM workflow_RequestHistory WHERE RequestID = '" + sqlText(RequestID) + "' ORDER By HistoryDate DESC";
                dr = cDb.FillDataReader(strSQLStmt);
                dgStatus.DataSource=dr;
                dgStatus.DataBind();
                dr.Close();
				
                ///////////////////////////////////////////////////////////////////
                ///// populate attachments from ticket 
                ///////////////////////////////////////////////////////////////////
                strSQLStmt="SELECT * FROM pm_task_attachment WHERE TaskID = '" + sqlText(RequestID) + "'";
                dr = cDb.FillDataReader(strSQLStmt);
                int i=0;
                while(dr.Read())
                {
                     // Each row links to the stored file name under /Intranet/Attachments/,
                     // URL-path-encoded then HTML-encoded, with a delete icon that calls
                     // confirmDeleteAttachment with the attachment id.
                     litAttachments.Text = litAttachments.Text + "<tr><td><a target=_blank href='/Intranet/Attachments/" + System.Web.HttpUtility.HtmlEncode(System.Web.HttpUtility.UrlPathEncode(dr["attachmentloc"].ToString())) + "' style='COLOR:blue;TEXT-DECORATION:underline'>"+System.Web.HttpUtility.HtmlEncode(dr["attachmentloc"].ToString())+"</a></td><td align=center><a href='' style='font-size:9px;color:blue;text-decoration:underline' onclick='confirmDeleteAttachment(" + dr["attachmentID"].ToString() + ");return false' /><img border=0 src=../../Intranet/graphics/reddelete2.gif></a></td></tr>";
                    i++;
				}
				dr.Close();
				// The text is empty only when no attachment rows were found, so the placeholder
				// replaces an otherwise empty list.
				if (litAttachments.Text=="")
					litAttachments.Text="<font style='font-family:arial;font-size:11px'>No Attachments have been added.";
				
                ///////////////////////////////////////////////////////////////////
                ///// populate form based on the request ID stored in the HREF
                ///////////////////////////////////////////////////////////////////
                strSQLStmt="SELECT * FROM workflow_Request WHERE RequestID = '"+sqlText(RequestID)+"'";
                dr = cDb.FillDataReader(strSQLStmt);
                // The result of Read is not checked; if the request id matches no row, the first
                // column access below throws.
                dr.Read();
				
                // These three labels hold the values later compared or reused by cmdSave_Click.
                hdnOrigStatus.Text = dr["Status"].ToString();
                hdnOrigAssignee.Text = dr["AssignedTo"].ToString();
                hdnRequestorEmail.Text = dr["RequestorEmail"].ToString();

                    lblTimeAssignedTo.Text = dr["AssignedTo"].ToString();
                    lblTimeTaskDesc.Text = dr["Subject"].ToString();
                    lblDatesAssignedTo.Text = dr["AssignedTo"].ToString();
                    lblDatesTaskDesc.Text = dr["Subject"].ToString();

                    lblRequestID.Text = dr["RequestID"].ToString();
                    lblRequestor.Text = dr["Requestor"].ToString();
                    txtEstimate.Text = dr["TimeEstimate"].ToString();
                    txtTimeSpent.Text = dr["Time"].ToString();
                    txtDependencies.Text = dr["Dependencies"].ToString();

                // A User who is not the assignee gets a disabled Save; the name comparison is
                // exact, using "fname lname" from the user lookup.
                if (userType == "User" && hdnOrigAssignee.Text != fullName)
                    cmdSave.Enabled = false;

                // Formats the request date with the short date pattern of the server's current
                // culture.
                lblRequestDate.Text = string.Format("{0:d}",  Convert.ToDateTime(dr["RequestDate"]));
                //Set due date, set back on page if there is already one, otherwise its set to null
                DateTime dtDepDate;
                string strDepDate;
                try
                {
                    // A null DeploymentDate comes back as DBNull, and converting it throws, which
                    // sends control to the catch branch below.
                    dtDepDate = Convert.ToDateTime(dr["DeploymentDate"]);
                    // Month, day and year are not zero-padded, so single-digit months and days
                    // stay one digit even though the picker format is MM-DD-YYYY.
                    strDepDate = dtDepDate.Month.ToString() + "-" + dtDepDate.Day.ToString() + "-" + dtDepDate.Year.ToString();

                    litReqDueDate.Text = "DateInput('reqduedate', true, 'MM-DD-YYYY','" + strDepDate + "')";
                }
                catch (Exception) {
                    // With no stored date, the picker is drawn without a starting value and the
                    // script added below clears its parts.
                    litReqDueDate.Text = "DateInput('reqduedate', true, 'MM-DD-YYYY')";

                    //if date is null then make all parts of date dropboxes blank so a null date does not submit
                    litJSDueDates.Text = litJSDueDates.Text + "<script>document.Form1.reqduedate_Month_ID.selectedIndex=-1;document.Form1.reqduedate_Day_ID.selectedIndex=-1;document.Form1.reqduedate_Year_ID.value='';document.Form1.reqduedate.value=''</script>";
                }
                
                // Clears any default selection first, because FindByText returns null when nothing
                // matches; the resulting exception is swallowed and leaves no item selected.
                lstRequestType.SelectedIndex =-1;
                try
                {
                    lstRequestType.Items.FindByText(dr["RequestType"].ToString()).Selected = true;
                }
                catch (Exception) {}

                lblRequestor.Text = dr["Requestor"].ToString();
                txtSubject.Text = dr["Subject"].ToString();
				
                // Removes CR and LF, turns double quotes into single quotes, then
                // JavaScript-encodes the text so it fits inside the double-quoted argument of
                // editor1.create.
                litRTB.Text = "var editor1 = new EDITOR(535,'white',70);editor1.create(" + sQuote + System.Web.HttpUtility.JavaScriptStringEncode(dr["Description"].ToString().Replace("\r", "").Replace("\n", "").Replace(sQuote, "'")) + sQuote + ");";
                // The notes editor always starts empty, so a save adds a note only when the user
                // types one.
                litRTBNotes.Text = "var editor2 = new EDITOR(680,'white',395);editor2.create(" + sQuote + sQuote + ");";
				try
				{
					lstPriority.Items.FindByText(dr["Priority"].ToString()).Selected =true;
				}
				catch(Exception ) {}
				try
				{
					lstAssignedTo.Items.FindByText(dr["AssignedTo"].ToString()).Selected = true;
				}
				catch(Exception) {}
                // When the save handler sends the user back to the Time tab, Complete is
                // preselected instead of the stored status, so only the hours need entering.
                if (Request["hdnTab"] =="Time")
                {
                    try
                    {
                        lstStatus.Items.FindByValue("Complete").Selected = true;
                    }
                    catch (Exception) { }
                }
                else
                {
                    try
                    {
                        // Status is matched by value, while priority and assignee are matched by
                        // display text.
                        lstStatus.Items.FindByValue(dr["Status"].ToString()).Selected = true;
                    }
                    catch (Exception) { }
                }
                dr.Close();

                //get the owner of the project
                strSQLStmt = "select owner from pm_project where projectid='" + sqlText(mProjID) + "'";
                dr = cDb.FillDataReader(strSQLStmt);
                // Read is not checked here either; a project id with no pm_project row makes the
                // owner lookup throw.
                dr.Read();
                string PMOwner = dr["owner"].ToString();
                dr.Close();

                //a user who is not assigned to the task can't save
				if (userType=="User" && hdnOrigAssignee.Text!= fullName )
					cmdSave.Enabled=false;
                //if our user is the project owner gets edit options
                if (userType == "User" && PMOwner == fullName)
                {
                    // A User who owns the project may save, reassign and see the estimate even
                    // when not the assignee; ViewState still records "User", so the save handler's
                    // Power User estimate branch does not run for them.
                    cmdSave.Enabled = true;
                    lstAssignedTo.Enabled = true;
                    rwEstimatedTime.Visible = true;
                }
			}

			// Evaluated on every request; "A" and "Attachments" both open the attachments tab and
			// "Time" opens the time tab.
			if (Request["hdnTab"] =="A")
				litSetTab.Text = "<script>setTabAttachments()</script>";
		
			if (Request["hdnTab"] =="Attachments")
				litSetTab.Text = "<script>setTabAttachments()</script>";
			else
				if (Request["hdnTab"] =="Time")
				litSetTab.Text = "<script>setTime()</script>";
		}

		#region Web Form Designer generated code
		/// <summary>
		/// Wires the Click and Load handlers before base.OnInit raises Init, so both are attached
		/// before the page's Load event fires.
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
			this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

        #region Deal with Save / Submit Button
		/// <summary>
		/// Saves the posted form; each guard that fails ends the handler early without writing
		/// anything.
		/// </summary>
		private void cmdSave_Click(object sender, System.EventArgs e) 
		{
			string strSQLStmt="";
			
			clsDatabaseStuff cDb = new clsDatabaseStuff();
			MySqlDataReader dr;
            string AssignedToEmail, RequestorEmail;
            string userID = Request["UserID"];
            // The level is looked up again from the database instead of taken from ViewState, and
            // Read Only callers return with no output.
            string userType = cDb.PMUserLevel(userID);
            if (userType == "Read Only") return;
            
            // Same four-part id as in Page_Load; ClientName and ProjectName are reused to build
            // the reload URL at the end.
            string[] vStr = Request["id"].ToString().Split('~');
            string ProjectName = vStr[0];
            string ClientName = vStr[1];
            string mProjID = vStr[2];
            string RequestID = vStr[3];
            string sQuote = ""+'"';
            string apost = ""+'\'';
			// A User marking the task Complete or 100% with blank, "0" or "0.0" hours spent is
			// stopped here; other values such as "0.00" pass.
			if (this.ViewState["usertype"].ToString()=="User")
				if (lstStatus.SelectedItem.Text == "Complete" || lstStatus.SelectedItem.Text =="100%")
					if (txtTimeSpent.Text.Trim()=="" || txtTimeSpent.Text =="0" ||txtTimeSpent.Text=="0.0")
					{
						// Sends the browser back with hdnTab=Time so Page_Load opens the time tab
						// with Complete preselected; Response.End ends the request, so nothing
						// below runs.
						Response.Write("<script>alert('Please enter your hours spent on task before marking Complete!');location.href='dlgPMEditTask.aspx?id=" + Server.UrlEncode(Request["id"]) + "&userid=" + Server.UrlEncode(Request["userid"]) + "&hdnTab=Time'</script>");
						Response.End();
					}
			
			//get last submitter for history table
			string strLastStatus, strUserName="None", email="none@none.com";
			// Selected status text, which may carry a percent sign; the status-change check
			// removes "%" before comparing.
			strLastStatus=lstStatus.SelectedItem.Text;
            strSQLStmt = "select concat(user_info.fname,' ',user_info.lname) as name,email from user_info where userid = '" + sqlText(userID) + "'";
            dr = cDb.FillDataReader(strSQLStmt);
			// If no row is found, the indexer access below throws and the "Not Found" fallback is
			// used.
			dr.Read();
			try
			{
				strUserName=dr["name"].ToString();
				email=dr["email"].ToString();
			}
			catch (Exception )
			{
				strUserName="Not Found";
				email="none@none.com";
			}
			dr.Close();
			// a User saves only a task assigned to him or of a project he owns, as the page enables Save for them alone
			if (userType == "User")
			{
				// Parameterized lookup of the task's assignee plus the project owner through a
				// subquery.
				dr = cDb.FillDataReader("select AssignedTo, (select Owner from pm_project where ProjectID = @ProjectID) as Owner from workflow_Request where RequestID = @RequestID", new MySqlParameter("@ProjectID", mProjID), new MySqlParameter("@RequestID", RequestID));
				// Compares full names; a missing task row or a name that is neither assignee nor
				// owner refuses the save.
				bool mayEdit = dr.Read() && (dr["AssignedTo"].ToString() == strUserName || dr["Owner"].ToString() == strUserName);
				dr.Close();
				if (!mayEdit) return;
			}


			//save uploaded attachments
			string strLastModified;
			strLastModified = DateTime.Now.ToString();
			// Checks inputs FileName1 to FileName15; a missing control or an empty post raises an
			// exception that is swallowed, and the loop moves on to the next index.
			for (int i=1;i<=15;i++)
			{
				try
				{
					HtmlInputFile reqFile = (HtmlInputFile)Page.FindControl("FileName" + i);
					string reqType = reqFile.PostedFile.ContentType;
					// A content type of application/octet-stream is treated as an empty input and
					// skipped.
					if (reqType == "application/octet-stream") //empty
					{}
					else
					{
						string  filename = System.IO.Path.GetFileName(reqFile.PostedFile.FileName);
						// Files that clsUploads.IsServerExecutable flags are not stored.
						if (clsUploads.IsServerExecutable(filename))
							continue;
						// The 32-hex-digit GUID prefix ("N" format) keeps uploads with the same
						// name from overwriting each other; the prefixed name is what the
						// attachment list shows.
						filename = Guid.NewGuid().ToString("N") + "_" + filename;
						string path = Server.MapPath("Attachments/"  + filename);
						// The file is written under this page's Attachments folder first; if the
						// database insert below fails, the file stays on disk with no row pointing
						// to it.
						reqFile.PostedFile.SaveAs(path);

                        //if there is an attachment then add an attachment
                        strSQLStmt = "INSERT INTO pm_task_Attachment(TaskID,AttachmentLoc) VALUES('" + sqlText(RequestID) + "','" + sqlText(filename) + "')";
                        try
                        {
                            cDb.ExecuteSQL(strSQLStmt);
                        }
                        catch (Exception m) { m.ToString(); }
					}
				}
				catch (Exception ex) { ex.ToString(); }
			}

            //notes inserted only when the user writes one
			if (Request["richEdit1"].ToString()!="")
			{
                // Apostrophes and double quotes are stripped from the note before escaping, and
                // the author is the name found above.
                strSQLStmt = "insert into workflow_RequestNotes(RequestID,NoteDate,NoteText,NoteAuthor) values('" + sqlText(RequestID) + "',now(),'" + sqlText(Request["richEdit1"].ToString().Replace(apost, "").Replace(sQuote, "")) + "','" + sqlText(strUserName) + "')";
                cDb.ExecuteSQL(strSQLStmt);
			}
            
            /////////////////////////////////
            // Update the request table
            /////////////////////////////////
            string strCompleteDate;
            strCompleteDate = "";
            DateTime dtCurr = DateTime.Now;
            // Complete means value "100" or text "Complete"; the date is built as year-month-day
            // without padding, and null selects the UPDATE branches that set CompleteDate = null.
            if (lstStatus.SelectedItem.Value == "100" || lstStatus.SelectedItem.Text == "Complete")
            {
                strCompleteDate = dtCurr.Year.ToString() + "-" + dtCurr.Month.ToString() + "-" + dtCurr.Day.ToString();
            }
            else
            {
                strCompleteDate = null;
            }
            
            //Set due date, set back on page if there is already one, otherwise its set to null
            string strDepDate;
            strDepDate = "";
            DateTime userDate;

            try
            {
                // An empty or unparsable field throws and becomes the NoDate marker; an absent
                // field converts from a null string to DateTime.MinValue, so year 1 is stored
                // instead.
                userDate = Convert.ToDateTime(Request["reqduedate"]);

                // Parsing uses the server culture, and the result is rebuilt as an unpadded
                // year-month-day string.
                strDepDate = userDate.Year.ToString() + "-" + userDate.Month.ToString() + "-" + userDate.Day.ToString();
            }
            catch (Exception ) { strDepDate = "NoDate"; }

            /////////////////////////////////
            // Update the request table
            /////////////////////////////////
            if (strDepDate == "NoDate")
                    if (strCompleteDate == null)
						strSQLStmt = 
								"UPDATE workflow_request SET CompleteDate = null,Dependencies='"
								+sqlText(txtDependencies.Text.Replace("'", ""))
								+"',RequestType='"
								+sqlText(lstRequestType.SelectedItem.Text)
								+"', Requestor='"
								+sqlText(lblRequestor.Text)
								+"', DeploymentDate=null, AssignedTo='"
								+sqlText(lstAssignedTo.SelectedItem.Text)
								+"',Priority='"
								+sqlText(lstPriority.SelectedItem.Text)
								+"', Status='"
								+sqlText(lstStatus.SelectedItem.Value)
								+"',Time='"
								+sqlText(txtTimeSpent.Text)
								+"',Subject='"
								+sqlText(txtSubject.Text.Replace("'", ""))
								+"', Description='"
								+sqlText(Request["richEdit0"].ToString().Replace("'", ""))
								+"', AssignedToEmail='"
								+sqlText(lstAssignedTo.SelectedItem.Value)
								+"',RequestorEmail='"
								+sqlText(hdnRequestorEmail.Text)
								+"'  WHERE RequestID = '"
								+sqlText(RequestID) + "'";
                    else
					{
						// Completion date set, no deployment date; apostrophes are removed from
						// dependencies, subject and description before escaping.
						strSQLStmt="UPDATE workflow_request SET CompleteDate = '"
							+sqlText(strCompleteDate)
								+"',Dependencies='"
								+sqlText(txtDependencies.Text.Replace("'", ""))
								+"',RequestType='"
								+sqlText(lstRequestType.SelectedItem.Text)
								+"', Requestor='"
								+sqlText(lblRequestor.Text)
								+"', DeploymentDate=null, AssignedTo='"
								+sqlText(lstAssignedTo.SelectedItem.Text)
								+"',Priority='"
								+sqlText(lstPriority.SelectedItem.Text)
								+"', Status='"
								+sqlText(lstStatus.SelectedItem.Value)
								+"',Time='"
								+sqlText(txtTimeSpent.Text)
								+"',Subject='"
								+sqlText(txtSubject.Text.Replace("'", ""))
								+"', Description='"
								+sqlText(Request["richEdit0"].ToString().Replace("'", ""))
								+"', AssignedToEmail='"
								+sqlText(lstAssignedTo.SelectedItem.Value)
								+"',RequestorEmail='"
								+sqlText(hdnRequestorEmail.Text) 
								+"'  WHERE RequestID = '"
								+ sqlText(RequestID) + "'";
					}
				else
					if (strCompleteDate == null)
						strSQLStmt=
							"UPDATE workflow_request SET CompleteDate = null,Dependencies='"
							+sqlText(txtDependencies.Text.Replace("'", ""))
							+"',RequestType='"
							+sqlText(lstRequestType.SelectedItem.Text)
							+"', Requestor='"
							+sqlText(lblRequestor.Text)
							+"', DeploymentDate='"+sqlText(strDepDate)
							+"', AssignedTo='"
								+sqlText(lstAssignedTo.SelectedItem.Text)
								+"',Priority='"
								+sqlText(lstPriority.SelectedItem.Text)
								+"', Status='"
								+sqlText(lstStatus.SelectedItem.Value)
								+"',Time='"
                                +sqlText(txtTimeSpent.Text)
                                +"',Subject='"
								+sqlText(txtSubject.Text.Replace("'", ""))
								+"', Description='"
                                + sqlText(Request["richEdit0"].ToString().Replace("'", ""))
								+"', AssignedToEmail='"
                                + sqlText(lstAssignedTo.SelectedItem.Value)
								+"',RequestorEmail='"
                                + sqlText(hdnRequestorEmail.Text)
								+"'  WHERE RequestID = '"
								+sqlText(RequestID) + "'";
					else
					{
						// Both dates set; RequestorEmail is rewritten from the label loaded on
						// first display.
						strSQLStmt=
							"UPDATE workflow_request SET CompleteDate = '"
							+sqlText(strCompleteDate)
							+"',Dependencies='"
							+sqlText(txtDependencies.Text.Replace("'", ""))
							+"',RequestType='"
							+sqlText(lstRequestType.SelectedItem.Text)
							+"', Requestor='"
							+sqlText(lblRequestor.Text)
							+"', DeploymentDate='"
							+sqlText(strDepDate)
							+"', AssignedTo='"
							+sqlText(lstAssignedTo.SelectedItem.Text)
							+"',Priority='"
							+sqlText(lstPriority.SelectedItem.Text)
							+"', Status='"
							+sqlText(lstStatus.SelectedItem.Value)
							+"',Time='"
							+sqlText(txtTimeSpent.Text)
							+"',Subject='"
							+sqlText(txtSubject.Text.Replace("'", ""))
							+"', Description='"
							+sqlText(Request["richEdit0"].ToString().Replace("'", ""))
							+"', AssignedToEmail='"
							+sqlText(lstAssignedTo.SelectedItem.Value)
							+"',RequestorEmail='"
							+sqlText(hdnRequestorEmail.Text)
							+"'  WHERE RequestID = '"
								+sqlText(RequestID) + "'";
					}
			// Runs whichever statement was built; this is the only write to the request row apart
			// from the estimate below.
			cDb.ExecuteSQL(strSQLStmt);	

            //only power users save the estimate
			if (this.ViewState["usertype"].ToString()=="Power User")
			{
				strSQLStmt = "update workflow_request set timeestimate = '" + sqlText(txtEstimate.Text) + "' where requestid = '" + sqlText(RequestID) + "'";
                cDb.ExecuteSQL(strSQLStmt);
			}
			/////////////////////////////////
			//Email Assingee to task if assignee was changed
			/////////////////////////////////
			if (hdnOrigAssignee.Text!= lstAssignedTo.SelectedItem.Text)
			{
				MailMessage mail = new MailMessage();
                mail.From = "projects@taskmail.example";

				AssignedToEmail=lstAssignedTo.SelectedItem.Value;
				mail.To=AssignedToEmail;
				mail.Cc="";
				mail.Subject = txtSubject.Text.Replace("'", "") + " Task has been assigned.";

				mail.Body="<font size=2 face=arial>Task: " + txtSubject.Text.Replace("'", "") + " has been assigned.</font><br><table width=100% border=0 bgcolor=#f6f6f6 cellspacing=0 cellpadding=3 style='font-family:arial;font-size:12px;border-top:1px solid black;border-right:1px solid black;border-left:1px solid black;border-bottom:1px solid black;'><tr><td colspan=2 bgcolor=navy><font color=white size=2 face=arial><b>Task Details</font></b></td></tr><tr><td style='border-bottom:1px outset;border-right:1px outset' width=70>Subject:</td><td style='border-bottom:1px outset' width=80%>" + txtSubject.Text.Replace("'", "") + "</td> </tr><tr><td valign=top style='border-right:1px outset;border-bottom:1px outset'>Description:</td><td style='border-bottom:1px outset'>" + Request["richEdit0"].ToString().Replace("'", "''") + "</td></tr></table><br><br>"; 
				// Uses the local SMTP server; send failures are swallowed, so the history row
				// below is written whether or not the mail went out.
				SmtpMail.SmtpServer="localhost";
				mail.BodyFormat=MailFormat.Html;
                try
                {
                    SmtpMail.Send(mail);
                }
                catch (Exception) { };
					
				//leave a history of who changed it and what the change was
                strSQLStmt="INSERT INTO workflow_RequestHistory(RequestID,HistoryDate,Action,ActionResult,User)  VALUES('" + sqlText(RequestID) + "',now(),'Assigned To " + sqlText(lstAssignedTo.SelectedItem.Text) +"','','" + sqlText(strUserName) + "')";
                cDb.ExecuteSQL(strSQLStmt);
				
			}
			/////////////////////////////////
			//Email Requestor if status changed
			/////////////////////////////////
			if (hdnOrigStatus.Text!=strLastStatus.Replace("%",""))
			{
				MailMessage mail = new MailMessage();
                mail.From = "projects@taskmail.example";
				RequestorEmail=hdnRequestorEmail.Text;
				mail.To = RequestorEmail;
				mail.Cc="";
				mail.Subject = txtSubject.Text.Replace("'", "")  + " Task has changed status";

                mail.Body="<font size=2 face=arial>Task: " + txtSubject.Text.Replace("'", "")+ " has changed status from <b>" + hdnOrigStatus.Text +"</b> to: <b>" + strLastStatus + "<br></b></font><br><table width=100% border=0 bgcolor=#f6f6f6 cellspacing=0 cellpadding=3 style='font-family:arial;font-size:12px;border-top:1px solid black;border-right:1px solid black;border-left:1px solid black;border-bottom:1px solid black;'><tr><td colspan=2 bgcolor=navy><font color=white size=2 face=arial><b>Task Details</font></b></td></tr><tr><td style='border-bottom:1px outset;border-right:1px outset' width=70>Subject:</td><td style='border-bottom:1px outset' width=80%>" + txtSubject.Text.Replace("'", "") + "</td> </tr><tr><td valign=top style='border-bottom:1px outset;border-right:1px outset'>Description:</td><td style='border-bottom:1px outset'>" + Request["richEdit0"].ToString().Replace("'", "''") + "</td></tr></table><br><br>"; 
				SmtpMail.SmtpServer="localhost";
				mail.BodyFormat=MailFormat.Html;
				try
				{
                    SmtpMail.Send(mail);
                }
                catch (Exception) { };
							
                // The history text keeps the selected status as displayed, percent sign included.
                strSQLStmt = "INSERT INTO workflow_RequestHistory(RequestID,HistoryDate,Action,ActionResult,User)  VALUES('" + sqlText(RequestID) + "',now(),'Changed Status To " + sqlText(strLastStatus) +"','','" + sqlText(strUserName) + "')";
                cDb.ExecuteSQL(strSQLStmt);
			}

			/////////////////////////////////
			//If New Note Email requestor and new asssignee
			/////////////////////////////////
            if (Request["richEdit1"].ToString().Trim() != "")
			{
				MailMessage mail = new MailMessage();
                mail.From = "projects@taskmail.example";

				// With no assignee chosen, the list value is empty and the address list ends in a
				// trailing comma.
				AssignedToEmail=hdnRequestorEmail.Text +"," + lstAssignedTo.SelectedItem.Value;
				mail.To = AssignedToEmail;

				mail.Cc="";
				mail.Subject = "A New note has been added for Task: " + txtSubject.Text.Replace("'", "") + "."; 

				mail.Body="<br><table width=100% border=0 bgcolor=#f6f6f6 cellspacing=0 cellpadding=3 style='font-family:arial;font-size:12px;border-top:1px solid black;border-right:1px solid black;border-left:1px solid black;border-bottom:1px solid black;'><tr><td colspan=2 bgcolor=navy><font color=white size=2 face=arial><b>Task Details</font></b></td></tr><tr><td style='border-bottom:1px outset;border-right:1px outset' width=70>Subject:</td><td style='border-bottom:1px outset' width=80%>" + (txtSubject.Text) + "</td> </tr><tr><td valign=top style='border-bottom:1px outset;border-right:1px outset'>Description:</td><td style='border-bottom:1px outset'>" + Request["richEdit0"].ToString().Replace(apost, "''").Replace(sQuote, "") + "</td></tr><tr><td valign=top style='border-bottom:1px outset;border-right:1px outset'>New Note:</td><td style='border-bottom:1px outset' style='border-bottom:1px outset'>" + Request["richEdit1"].ToString().Replace(apost, "''").Replace(sQuote, "") + "</td></tr></table><br><br>"; 
				SmtpMail.SmtpServer="localhost";
				mail.BodyFormat=MailFormat.Html;
				try
				{
                    SmtpMail.Send(mail);
                }
                catch (Exception) { };
			}

			
			// Picks the opener reload in order: o=a reloads the top page; an attachment delete or
			// client name "Tasks" reloads a named frame; hdnTab=A uses the request's own
			// ClientName, ProjectName and ProjectID values; otherwise it reloads the clients
			// frame.
			if (Request["o"]=="a")
				Response.Write("<script>opener.location.href='/Intranet/modPMTasks.aspx?userid=" + Server.UrlEncode(Request["userid"]) + "&ClientName=" + Server.UrlEncode(ClientName) + "&ProjectName=" + Server.UrlEncode(ProjectName) + "&ProjectID=" + mProjID + "';window.close()</script>");
			else
				if (Request["fnDel"]=="deleteAttachment")
					Response.Write("<script>opener.document.frames['fr_modPMClients'].location.href='modPMTasks.aspx?userid=" + Server.UrlEncode(Request["userid"]) + "&ClientName=" + Server.UrlEncode(ClientName) + "&ProjectName=" + Server.UrlEncode(ProjectName) + "&ProjectID=" + mProjID + "';window.close()</script>");
				else
					if (Request["hdnTab"]=="A")
						Response.Write("<script>opener.location.href='/Intranet/modPMTasks.aspx?userid=" + Server.UrlEncode(Request["userid"]) + "&ClientName=" + Server.UrlEncode(Request["ClientName"]) + "&ProjectName=" + Server.UrlEncode(Request["Projectname"]) + "&ProjectID=" + Server.UrlEncode(Request["ProjectID"]) + "';window.close()</script>");
					else
						if (ClientName=="Tasks")
							Response.Write("<script>opener.document.frames['fr_modTasks'].location.href='modTasks.aspx?userid=" + Server.UrlEncode(Request["userid"]) + "&ClientName=" + Server.UrlEncode(ClientName) + "&ProjectName=" + Server.UrlEncode(ProjectName) + "&ProjectID=" + mProjID + "';window.close()</script>");
						else
							Response.Write("<script>opener.document.frames['fr_modPMClients'].location.href='modPMTasks.aspx?userid=" + Server.UrlEncode(Request["userid"]) + "&ClientName=" + Server.UrlEncode(ClientName) + "&ProjectName=" + Server.UrlEncode(ProjectName) + "&ProjectID=" + mProjID + "';window.close()</script>");
		}
        #endregion

        /// <summary>
        /// Escape a value for use inside a quoted SQL string literal
        /// </summary>
        /// <param name="value">Raw value</param>
        /// <returns>Escaped value</returns>
        private string sqlText(string value)
        {
            // A null value gives an empty string, so missing request fields can be passed;
            // otherwise MySqlHelper.EscapeString escapes quotes and backslashes, and callers must
            // add the surrounding single quotes.
            if (value == null)
                return "";
            return MySqlHelper.EscapeString(value);
        }
	}
}
