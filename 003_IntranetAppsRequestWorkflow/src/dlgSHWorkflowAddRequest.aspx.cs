/*
 * Renders a pop-up form for creating a workflow request and saves it when the form is posted back.
 * On first load, Page_Load works out the caller's level from the UserID query value, locks
 * controls to match, shows the requestor's name and email, and fills the assignee, request type,
 * project and department lists from the database. On postback, cmdSave_Click inserts the request,
 * then reads back its ID. With that ID it writes the note and history rows and stores up to
 * fifteen uploaded files. It then emails the assignee or the coordinators and scripts the opener
 * window to reload before the pop-up closes itself.
 */
namespace IntranetApps.RequestWorkflow {
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	public class dlgSHWorkflowAddRequest : System.Web.UI.Page {
		protected System.Web.UI.WebControls.Label lblRequestID;
		protected System.Web.UI.WebControls.DropDownList lstRequestType;
		protected System.Web.UI.WebControls.Label lblRequestor;
		protected System.Web.UI.WebControls.Label hdnRequestorEmail;
		protected System.Web.UI.WebControls.Label lblDepartment;
		protected System.Web.UI.WebControls.Label lblRequestDate;
		protected System.Web.UI.WebControls.DropDownList lstStatus2;
		protected System.Web.UI.WebControls.TextBox txtSubject;
		protected System.Web.UI.WebControls.TextBox txtDescription;
		protected System.Web.UI.WebControls.DropDownList lstAssignedTo;
		protected System.Web.UI.WebControls.DropDownList lstPriority;
		protected System.Web.UI.WebControls.DropDownList lstStatus;
		protected System.Web.UI.WebControls.DropDownList lstDepartment;
		protected System.Web.UI.WebControls.DropDownList lstProject;
		protected System.Web.UI.WebControls.TextBox txtEffortDays;
		protected System.Web.UI.WebControls.Label hdnOrigStatus;
		protected System.Web.UI.WebControls.Label hdnOrigAssignee;
		protected System.Web.UI.WebControls.Label hdnAssignedToEmail;
		protected System.Web.UI.WebControls.Literal litJSDueDates;
		protected System.Web.UI.WebControls.Literal litAttachments;
		protected System.Web.UI.WebControls.Literal litReqDueDate;
		protected System.Web.UI.WebControls.DataGrid dgStatus;
		protected System.Web.UI.HtmlControls.HtmlInputFile File1;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hdnCount;
		protected System.Web.UI.HtmlControls.HtmlTable AdminStuff;
		protected System.Web.UI.HtmlControls.HtmlTable tblHistoryz;
		protected System.Web.UI.WebControls.Literal litRTB;
		protected System.Web.UI.WebControls.Literal litRTBNotes;
		protected System.Web.UI.WebControls.DataGrid dgNotes;
		protected System.Web.UI.WebControls.Label hdnRequestorEmail2;
		protected System.Web.UI.WebControls.Literal litImportantDates;
		protected System.Web.UI.WebControls.Button cmdSave;

		/// <summary>
		/// Runs on every request. The database work is only done on the first GET; on postback the
		/// labels and lists keep the values set here through view state, and cmdSave_Click reads
		/// them from there.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e) {
			// Put user code to initialize the page here
			cmdSave.Attributes.Add("onclick","rtoStore()");

			// The literal user ID "admin" skips the lookup and gets Power User, so no controls are
			// disabled for it.
			if (!IsPostBack) {
				System.String SQL;
				char quot = (char)(34);
				MySql.Data.MySqlClient.MySqlDataReader dr;
				clsDatabaseStuff objDB = new clsDatabaseStuff();
				System.String UserID= Request["UserID"].ToString();
				System.String UserLevel="" ;
				if (UserID == "admin") {
					UserLevel = "Power User";
				
				} else {
					SQL = "select fname,lname,userlevel from user_info,workflow_users " +
						" where user_info.userid = workflow_users.userid and " +
						" user_info.userid = '" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(UserID) + "'";

					dr = objDB.FillDataReader(SQL);
					// A user with no matching user_info/workflow_users row falls through to Read
					// Only, which disables the save button. Power User leaves every control
					// enabled, and any other level string disables nothing.
					if (dr.Read() == true) {
						UserLevel = dr["userlevel"].ToString();
					} else {
						UserLevel = "Read Only";
					}
					if (UserLevel == "Read Only") {
						cmdSave.Enabled = false;
						lstProject.Enabled = false;

					} else if (UserLevel == "User") {
						lstAssignedTo.Enabled = false;
						lstProject.Enabled = false;

					} else if (UserLevel == "Power User") {

					}
					dr.Close();
				}
				// These literals emit client script that creates the two rich-text editors, one
				// for the description and one for notes. The save handler reads their contents
				// from the posted richEdit0 and richEdit1 fields.
				litRTB.Text = "var editor1 = new EDITOR(535,'white',70);" +
					"editor1.create(" + quot + quot + ");";
				litRTBNotes.Text = "var editor2 = new EDITOR(660,'white',362);" +
					"editor2.create(" + quot + quot + ");";


				SQL = "select concat(user_info.fname,' ',user_info.lname) as name,email " +
					"from user_info where userid = '" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(UserID) + "'";
				// The first Read is not checked, so this expects a user_info row for the caller.
				// lblRequestor and hdnRequestorEmail are later written into the request row, and
				// the name is used to find the new request again.
				dr = objDB.FillDataReader(SQL);
				dr.Read();
				lblRequestor.Text = dr["name"].ToString();
				hdnRequestorEmail.Text = dr["email"].ToString();
				dr.Close();

				DateTime ReqDate = new System.DateTime();
				// The date shown is display only. The saved RequestDate is computed again from the
				// clock when Save is clicked.
				lblRequestDate.Text = System.DateTime.Now.ToString();

				litReqDueDate.Text = "DateInput('reqduedate', true, 'MM-DD-YYYY')";

				// Items are valued by email and labelled by full name, so the save handler stores
				// both. An empty email becomes a single space, which keeps such users selectable
				// with a non-empty value.
				SQL = "select concat(user_info.fname,' ',user_info.lname) as name," +
					"CASE WHEN email='' THEN ' ' ELSE email END as email " +
                    " from user_info,workflow_users where " +
					"workflow_users.userid not like '%admin%' and " +
					"workflow_users.userid not like '%guest%' " +
					" and user_info.userid = workflow_users.userid";



				dr = objDB.FillDataReader(SQL);
				lstAssignedTo.DataSource = dr;
				lstAssignedTo.DataValueField = "Email";
				lstAssignedTo.DataTextField = "Name";
				lstAssignedTo.DataBind();
				dr.Close();
				// The blank item is added after binding so it lands at index 0. A blank selection
				// means unassigned, which changes both the history rows and who gets the email.
				lstAssignedTo.Items.Insert(0,"");

                SQL = "SELECT RequestType FROM  workflow_RequestType ORDER BY RequestType";
				dr = objDB.FillDataReader(SQL);
				lstRequestType.DataSource = dr;
				lstRequestType.DataValueField = "RequestType";
				lstRequestType.DataTextField = "RequestType";
				lstRequestType.DataBind();
				dr.Close();
				lstRequestType.Items.Insert(0,"");

				SQL = "SELECT Projectname,ProjectID FROM  pm_project ORDER BY ProjectName";
				dr = objDB.FillDataReader(SQL);
				lstProject.DataSource = dr;
				lstProject.DataValueField = "ProjectID";
				lstProject.DataTextField = "Projectname";
				lstProject.DataBind();
				dr.Close();
				// A blank project is saved as SQL null rather than as an ID.
				lstProject.Items.Insert(0,"");

				SQL = "select distinct groupdesc from user_group";
				dr = objDB.FillDataReader(SQL);
				lstDepartment.DataSource = dr;
				lstDepartment.DataValueField = "groupdesc";
				lstDepartment.DataTextField = "groupdesc";
				lstDepartment.DataBind();
				// No blank entry is inserted here, so the first group is selected by default.
				dr.Close();

	

				litAttachments.Text = "<font style='font-family:arial;font-size:11px'>No Attachments have been added. Click below to add files.";

				

			}
		}
		/// <summary>
		/// Event handlers are attached before base.OnInit, so Load and Click are wired when the
		/// page lifecycle raises them.
		/// </summary>
		protected override void OnInit(EventArgs e) {
			InitializeComponent();
			base.OnInit(e);
		}
		private void InitializeComponent() {
			this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}

		/// <summary>
		/// IsReadOnly is checked again on the server, because the disabled button alone does not
		/// stop a posted form.
		/// </summary>
		private void cmdSave_Click(object sender, System.EventArgs e) {
			System.String SQL;
			MySql.Data.MySqlClient.MySqlDataReader dr;
			clsDatabaseStuff objDB = new clsDatabaseStuff();

			char quot = (char)(34);
			char squot = (char)(39);
			char RTBquot = (char)(34);

			System.String UserID;
			System.String ReqDate;

			UserID = Request["UserID"].ToString();
			if (objDB.IsReadOnly(UserID)) return;
			ReqDate = System.DateTime.Now.ToString();

			System.DateTime d = System.Convert.ToDateTime(System.DateTime.Now.ToString());
			// The timestamp is built without zero padding; for example month 3, day 7 at 9:05:04
			// gives "-3-7 9:5:4" after the year. The same string is used in the insert and in the
			// lookup that follows, so the two must stay identical.
			System.String CurrentDateTime = d.Year.ToString() + "-" + d.Month.ToString() + "-" + d.Day.ToString() + " " + d.Hour + ":" + d.Minute + ":" + d.Second;
			// reqduedate comes from the client-side date input set up in Page_Load. A missing or
			// unparsable value throws here, before anything is inserted.
			System.DateTime t = System.Convert.ToDateTime(Request["reqduedate"]);
			System.String TodayDate = t.Year.ToString() + "-" + t.Month.ToString() + "-" + t.Day.ToString();
			System.String ErrorMsg,AttachMsg;
			int a;
			System.Web.UI.HtmlControls.HtmlInputFile f;
			System.String FileName,FullFileName,FileType;
			System.String FilesAttached,AttachmentStuff;
			System.Web.Mail.MailMessage mail = new System.Web.Mail.MailMessage();

			SQL = "INSERT INTO workflow_request(ProjectID,RequestType,Department,Requestor,RequestDate,DeploymentDate,AssignedTo,Priority," +
				"Status,Subject,Description,AssignedToEmail,RequestorEmail) " +
				"VALUES(" + (lstProject.SelectedItem.Text == "" ? "null" : "'" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(lstProject.SelectedItem.Value) + "'") + ",'" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(lstRequestType.SelectedItem.Text) + "','" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(lstDepartment.SelectedItem.Text) + "','" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(lblRequestor.Text) +
				"','" + CurrentDateTime + "','" + TodayDate + "','" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(lstAssignedTo.SelectedItem.Text) + "','" +
				MySql.Data.MySqlClient.MySqlHelper.EscapeString(lstPriority.SelectedItem.Text) + "','" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(lstStatus.SelectedItem.Value) + "','" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(txtSubject.Text) + "','" +
				MySql.Data.MySqlClient.MySqlHelper.EscapeString(Request["richEdit0"].ToString()) +  "','" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(lstAssignedTo.SelectedItem.Value) + "','" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(hdnRequestorEmail.Text) + "')";

			// An insert failure is caught and ignored here. The lookup below is what decides
			// whether the user sees the "could not be saved" alert.
			try {
				objDB.ExecuteSQL(SQL);
			} catch (System.Exception ex) {
				ErrorMsg = ex.Message;
			}

			// The new row is found by its exact RequestDate string and requestor name. If several
			// rows match, the highest RequestID is taken.
			SQL = "SELECT REQUESTID FROM workflow_Request WHERE RequestDate = '" + CurrentDateTime + "' AND Requestor = '" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(lblRequestor.Text) + "' ORDER BY REQUESTID DESC LIMIT 1";
			dr = objDB.FillDataReader(SQL);
			if (!dr.Read()) {
				dr.Close();
				Response.Write("<script>alert('The request could not be saved.')</script>");
				return;
			}
			System.String RequestIDx = dr["RequestID"].ToString();
			dr.Close();

			// Double-quote characters (RTBquot) are stripped from the note text before it is
			// escaped and stored.
			if (Request["richEdit1"].ToString() != "") {
				SQL = "insert into workflow_RequestNotes(RequestID,NoteDate,NoteText,NoteAuthor) " +
					"values(" + RequestIDx + ",now(),'" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(Request["richEdit1"].ToString().Replace(Convert.ToString(RTBquot),"")) + "','" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(lblRequestor.Text) + "')";
				objDB.ExecuteSQL(SQL);
			}

			SQL = "INSERT INTO workflow_RequestHistory(RequestID,HistoryDate,Action,ActionResult,User) " +
				" VALUES(" + RequestIDx + ",now(),'Request Created','','" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(lblRequestor.Text) + "')";
			objDB.ExecuteSQL(SQL);

			// A second history row records the assignment, but only when an assignee other than
			// the blank item was chosen.
			if (lstAssignedTo.SelectedItem.Text != "") {

				SQL = "INSERT INTO workflow_RequestHistory(RequestID,HistoryDate,Action,ActionResult,User) " +
					" VALUES(" + RequestIDx + ",now(),'Assigned To " + MySql.Data.MySqlClient.MySqlHelper.EscapeString(lstAssignedTo.SelectedItem.Text) + "','','" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(lblRequestor.Text) + "')";
			
				objDB.ExecuteSQL(SQL);
			}
			// The form can carry inputs named FileName1 to FileName15. A missing control makes f
			// null, and the outer catch swallows the exception, so the loop moves on to the next
			// index.
			for (a=1;a<=15;a++) {
				try {
					f = (HtmlInputFile) Page.FindControl("FileName" + a);
					FileType = f.PostedFile.ContentType;
					// An input left empty posts an octet-stream with an empty file name, and that
					// slot is skipped.
					if (FileType == "application/octet-stream" && f.PostedFile.FileName == "") {

					} else {
						FileName = System.IO.Path.GetFileName(f.PostedFile.FileName);
						// Files for which clsUploads.IsServerExecutable returns true are neither
						// saved nor recorded.
						if (clsUploads.IsServerExecutable(FileName)) {
							continue;
						}
						// The prefix is a GUID in "N" format, 32 hex digits with no dashes. It
						// keeps two uploads with the same name from overwriting each other in the
						// Attachments folder.
						FileName = Guid.NewGuid().ToString("N") + "_" + FileName;
						FullFileName = Server.MapPath("Attachments/" + FileName);
						f.PostedFile.SaveAs(FullFileName);
						// Attachments are stored in the task attachment table, with the request ID
						// in the TaskID column.
						SQL = "INSERT INTO pm_task_Attachment(TaskID,AttachmentLoc) " +
							"VALUES('" + RequestIDx + "','" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(FileName) + "')";
						try {
							objDB.ExecuteSQL(SQL);
						} catch (System.Exception ex) {
							AttachMsg = ex.Message;
						}
					}
				} catch (System.Exception ex) {
					FilesAttached = ex.Message;
					AttachmentStuff = "";				
				}
			}

			mail = new System.Web.Mail.MailMessage();
			// An assigned request is mailed to the assignee's email, taken from the list item's
			// value. An unassigned one goes to a fixed coordinator list instead.
			if (lstAssignedTo.SelectedItem.Text != "") {
				mail.Cc = "";
                string s1 = lstAssignedTo.SelectedItem.Value;  
                mail.To = s1;
                mail.From = "WorkFlowApp@workflow.example";
                mail.Subject = txtSubject.Text.Replace("'", "") + "_WorkFlow Issue has been created and assigned to" + lstAssignedTo.SelectedItem.Text;
                mail.Body = "<font size=2 face=arial>The following WorkFlow issue has been created and assigned to " + lstAssignedTo.SelectedItem.Text +
						":<br></b></font><br><table width=100% border=0 bgcolor=#f6f6f6 cellspacing=0 cellpadding=3 style='font-family:arial;font-size:12px;" +
						"border-top:1px solid black;border-right:1px solid black;border-left:1px solid black;border-bottom:1px solid black;'><tr><td colspan=2 bgcolor=navy>" +
						"<font color=white size=2 face=arial><b>Request Details</font></b></td></tr>" +
						"<tr><td style='border-bottom:1px outset;border-right:1px outset' width=70>Subject:</td><td style='border-bottom:1px outset' width=80%>" + 
						txtSubject.Text + "</td> </tr>" +
						"<tr><td style='border-bottom:1px outset;border-right:1px outset' valign=top style='border-right:1px outset'>Description:</td><td style='border-bottom:1px outset' >" + 
						Request["richEdit0"].ToString().Replace("'","''") +  "</td></tr></table><br><br>";
			} else {
                mail.To = "coordinator1@workflow.example,coordinator2@workflow.example";
				mail.Cc = "";
                mail.From = "WorkFlowApp@workflow.example";
                mail.Subject = txtSubject.Text.Replace("'", "") + "_New WorkFlow Issue has been created and awaiting assignment";
				mail.Body = "<font size=2 face=arial>The following WorkFlow issue has been created and is awaiting assignment:<br></b></font><br><table width=100% border=0 bgcolor=#f6f6f6 cellspacing=0 cellpadding=3 style='font-family:arial;font-size:12px" +
						";border-top:1px solid black;border-right:1px solid black;border-left:1px solid black;border-bottom:1px solid black;'><tr><td colspan=2 bgcolor=navy><font color=white " +
						"size=2 face=arial><b>Request Details</font></b></td></tr>" +
						"<tr><td style='border-bottom:1px outset;border-right:1px outset' width=30>Subject:</td><td style='border-bottom:1px outset' width=80%>" + txtSubject.Text + "</td> </tr>" +
						"<tr><td valign=top style='border-right:1px outset'>Description:</td><td style='border-bottom:1px outset'>" + 
						Request["richEdit0"].ToString().Replace("'","''") +  "</td></tr></table><br><br>";
			}

			mail.BodyFormat = System.Web.Mail.MailFormat.Html;

			// Mail is sent through the SMTP service on the local machine. Any send failure is
			// swallowed, so the page still closes normally.
			System.Web.Mail.SmtpMail.SmtpServer = "localhost";
			try {
				for (int i=0;i<1000;i++) {
					//only here to give some breathing space for the next operation to work properly
				}
				System.Web.Mail.SmtpMail.Send(mail);

			} catch (System.Exception) {
			}

			// With fn=PM the opener is sent back to the project task page, using the URL-encoded
			// client, project and user values passed in. Otherwise the opener's fr_modSHAppRequest
			// frame is reloaded.
			if (Request["fn"]=="PM" ) {
				Response.Write("<script>opener.location.href='/Intranet/modSHPMTasks.aspx?userid=" + Server.UrlEncode(Request["userid"]) + "&ClientName=" + Server.UrlEncode(Request["ClientName"]) + "&ProjectName=" + Server.UrlEncode(Request["Projectname"]) + "&ProjectID=" + Server.UrlEncode(Request["ProjectID"]) + "';window.close()</script>");
			} else {
				Response.Write("<script>opener.document.frames['fr_modSHAppRequest'].location.href='/Intranet/modSHAppRequest.aspx?userid=" + Server.UrlEncode(Request["userid"]) + "';window.close()</script>");
			}

		}



	}
}
