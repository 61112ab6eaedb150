/*
 * Shows a popup form for creating a workflow request and saves it. On first load, Page_Load finds
 * the caller's level from the UserID request value and disables controls to match. It also fills
 * the requestor labels and the assignee, request type, project and department lists. On save,
 * cmdSave_Click inserts the request row and reads back its ID by matching the request timestamp
 * and requestor. It uses that ID for the optional note, the history rows and the uploaded files,
 * then sends an HTML notification email and writes script that refreshes the opener window and
 * closes the popup.
 */
namespace IntranetApps.RequestWorkflow

{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.IO;

	/// <summary>
	///  Used to add a new workflow request
	/// </summary>
	
	public class dlgSHWorkflowAddRequestb : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label lblRequestID;
		protected System.Web.UI.WebControls.DropDownList lstRequestType;
		protected System.Web.UI.WebControls.Label lblRequestor;
		/// <summary>
		/// Holds the requestor's email, which is not displayed; Page_Load sets it and its text is
		/// kept across the postback, so cmdSave_Click can store it with the request.
		/// </summary>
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

		// Rich Text Boxes
		protected System.Web.UI.WebControls.Literal litRTB;
		protected System.Web.UI.WebControls.Literal litRTBNotes;

		
			protected System.Web.UI.WebControls.DataGrid dgNotes;
			protected System.Web.UI.WebControls.Label hdnRequestorEmail2;
			protected System.Web.UI.WebControls.Literal litImportantDates;	
			protected System.Web.UI.WebControls.Button cmdSave;
		private void Page_Load(object sender, System.EventArgs e)
        {
			// cmdSave_Click reads the rich-text content from the richEdit0 and richEdit1 form
			// values rather than from server controls, so this client call is attached to the save
			// button before the postback.
			cmdSave.Attributes.Add("onclick","rtoStore()");
			// Lists and labels are filled only on the first request; on the save postback they
			// keep their values, so binding again would reset the user's choices.
			if(! IsPostBack)
			{
				string strSQL = "";
				// Holds a double-quote character, used here to build JavaScript string literals.
				string q = ((char)34).ToString(); // Double Quote
				MySql.Data.MySqlClient.MySqlDataReader myReader;
				clsDatabaseStuff myapp = new clsDatabaseStuff();

				// UserID must be present in the request; a missing value makes ToString throw.
				string user = Request["UserID"].ToString();
				string strUserLevel = "";
				// Establish security.
				if(user == "admin")
					strUserLevel = "Power User";
				else
				{
					// The join finds only users who have a workflow_users row. A user without one
					// falls to "Read Only", while "admin" skips the lookup and gets "Power User".
					strSQL = "select fname,lname,userlevel from user_info,workflow_users "
						+ " where user_info.userid = workflow_users.userid and  user_info.userid = '" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(user) + "'";
					myReader = myapp.FillDataReader(strSQL);
					if(myReader.Read())
						strUserLevel = myReader["userlevel"].ToString();
					else strUserLevel = "Read Only";

					// "Read Only" cannot save or pick a project, "User" cannot pick an assignee or
					// a project, and "Power User" leaves every control enabled.
					if(strUserLevel == "Read Only")
					{
						cmdSave.Enabled = false;
						lstProject.Enabled = false;
					}
					else if(strUserLevel == "User")
					{
						lstAssignedTo.Enabled = false;
						lstProject.Enabled = false;
					}
					else if(strUserLevel == "Power User")
					{}
					myReader.Close();
				}
				// End security.
				
				litRTB.Text = "var editor1 = new EDITOR(535,'white',70);editor1.create("
					+ q + q + ");";

				// Creates the second client editor with an empty starting text, since q + q gives
				// the literal "".
				litRTBNotes.Text = "var editor2 = new EDITOR(660,'white',362);editor2.create("
					+ q + q + ");";

				strSQL = "select concat(user_info.fname,' ',user_info.lname) as name,email from user_info"
						+ " where userid = '" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(user) + "'";
				// Only the first row is read. The name and email it gives become the requestor
				// values that cmdSave_Click writes into the request, note and history rows.
				myReader = myapp.FillDataReader(strSQL);
				myReader.Read();
				lblRequestor.Text = myReader["name"].ToString();
				hdnRequestorEmail.Text = myReader["email"].ToString();
				myReader.Close();

				DateTime d = new DateTime();
				// Display only: cmdSave_Click takes its own timestamp when the request is saved.
				lblRequestDate.Text = DateTime.Now.ToString();
				// The 'reqduedate' name here matches the form value that cmdSave_Click parses as
				// the deployment date.
				litReqDueDate.Text = "DateInput('reqduedate', true, 'MM-DD-YYYY')";
				
				// Each item shows the full name as its text and the email as its value, with an
				// empty email turned into a single space. User IDs containing "admin" or "guest"
				// are left out.
				strSQL = "select concat(user_info.fname,' ',user_info.lname) as name,CASE WHEN email='' THEN ' ' ELSE email END as email " 
					+" from user_info,workflow_users where workflow_users.userid not like '%admin%'" 
					+" and workflow_users.userid not like '%guest%' " 
					+" and user_info.userid = workflow_users.userid";

				myReader=myapp.FillDataReader(strSQL);
				lstAssignedTo.DataSource=myReader;
				lstAssignedTo.DataValueField="Email";
				lstAssignedTo.DataTextField="Name";
				lstAssignedTo.DataBind();
				myReader.Close();
				// The blank first item means "unassigned"; cmdSave_Click checks for empty text to
				// skip the assignment history row and to choose the notification recipients.
				lstAssignedTo.Items.Insert(0,"");

				// For tracking workflow types.
				strSQL="SELECT RequestType FROM "
					+" workflow_RequestType ORDER BY RequestType";
				myReader=myapp.FillDataReader(strSQL);
				lstRequestType.DataSource=myReader;
				lstRequestType.DataValueField="RequestType";
				lstRequestType.DataTextField="RequestType";
				lstRequestType.DataBind();
				myReader.Close();
				lstRequestType.Items.Insert(0,"");
		
				strSQL="SELECT Projectname,ProjectID FROM "
						+" pm_project ORDER BY ProjectName";
				myReader=myapp.FillDataReader(strSQL);
				lstProject.DataSource=myReader;
				lstProject.DataValueField="ProjectID";
				lstProject.DataTextField="Projectname";
				lstProject.DataBind();
				myReader.Close();
				// A blank selection here is saved as a SQL null ProjectID.
				lstProject.Items.Insert(0,"");

				// No blank item is added, so the first department is selected unless the user
				// changes it.
				strSQL = "select distinct groupdesc from user_group";
				myReader=myapp.FillDataReader(strSQL);
				lstDepartment.DataSource=myReader;
				lstDepartment.DataValueField="groupdesc";
				lstDepartment.DataTextField="groupdesc";
				lstDepartment.DataBind();
				myReader.Close();

				litAttachments.Text = "<font style='font-family:arial;font-size:11px'>"
					+ "No Attachments have been added. Click below to add files.";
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


		/// <summary>
		/// Runs in a fixed order: the application and read-only checks, the request insert, the ID
		/// lookup, the dependent rows and files, the email, and finally the script for the opener
		/// window. Every step after the lookup needs the request ID.
		/// </summary>
		private void cmdSave_Click(object sender, System.EventArgs e)
		{
			string strSQL;
			MySql.Data.MySqlClient.MySqlDataReader myReader;
			clsDatabaseStuff myapp = new clsDatabaseStuff();

			// Security check
			strSQL = "select CID from applications where apptype <> 'External' AND appid = 2";
			// Reads the CID flag of application 2; any value other than "Y" redirects away.
			// Response.Redirect ends the response, so nothing below runs.
			myReader = myapp.FillDataReader(strSQL);
			myReader.Read();
			string strCID = myReader["CID"].ToString();
			myReader.Close();
			if(strCID != "Y")
				Response.Redirect("../../Intranet/appinfo_workflow.aspx");
			if (myapp.IsReadOnly(Request["UserID"])) return;
		
			string q = ((char)34).ToString(); // Double Quote
			string s = ((char)39).ToString(); // Single Quote 

			// Work Stuff.
			string user = Request["UserID"].ToString();

			// timestamp
			string strCurrTimestamp = DateTime.Now.ToString();
		
			
			// Formats the time without zero padding, so 14:05:09 becomes "14:5:9". The same string
			// goes into the insert and into the lookup below, so both compare equal.
			DateTime d = System.Convert.ToDateTime(DateTime.Now.ToString());
			string strDate = d.Year.ToString() + "-" + d.Month.ToString() + "-" + d.Day.ToString() + " "
				+ d.Hour + ":" + d.Minute + ":" + d.Second;

			// Parsed with the current culture. A missing value gives DateTime.MinValue (stored as
			// "1-1-1"), and text that cannot be parsed throws FormatException, which nothing here
			// catches.
			DateTime d2 = System.Convert.ToDateTime(Request["reqduedate"]);
			string strReqDueDate = d2.Year.ToString() + "-" + d2.Month.ToString() + "-" + d2.Day.ToString();
						
			// Create variable for Project codes.
			string strProjectCode;

			// The blank project item becomes an unquoted SQL null; any other project ID is escaped
			// and quoted.
			if(lstProject.SelectedItem.Text == "")
				strProjectCode = "null";
			else
				strProjectCode = "'" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(lstProject.SelectedItem.Value) + "'";

			// Escaped once and reused in the request insert, the ID lookup, the note and both
			// history rows, so all of them carry the same requestor text.
			string strRequestor = MySql.Data.MySqlClient.MySqlHelper.EscapeString(lblRequestor.Text);

			// Insert the request.
			strSQL = "INSERT INTO workflow_request(ProjectID,RequestType,Department,Requestor,RequestDate,DeploymentDate,AssignedTo,Priority,Status,Subject,Description,AssignedToEmail,RequestorEmail) VALUES("
				+ strProjectCode + ",'" 
				+ MySql.Data.MySqlClient.MySqlHelper.EscapeString(lstRequestType.SelectedItem.Text) + "','" 
				+ MySql.Data.MySqlClient.MySqlHelper.EscapeString(lstDepartment.SelectedItem.Text) + "','" 
				+ strRequestor + "','" 
				+ strDate + "','" 
				+ strReqDueDate + "','"
				+ MySql.Data.MySqlClient.MySqlHelper.EscapeString(lstAssignedTo.SelectedItem.Text) + "','" 
				+ MySql.Data.MySqlClient.MySqlHelper.EscapeString(lstPriority.SelectedItem.Text) + "','" 
				+ MySql.Data.MySqlClient.MySqlHelper.EscapeString(lstStatus.SelectedItem.Value) + "','" 
				+ MySql.Data.MySqlClient.MySqlHelper.EscapeString(txtSubject.Text) + "','" 
				+ MySql.Data.MySqlClient.MySqlHelper.EscapeString(Request["richEdit0"].ToString())  + "','"
				+ MySql.Data.MySqlClient.MySqlHelper.EscapeString(lstAssignedTo.SelectedItem.Value) + "','"
				+ MySql.Data.MySqlClient.MySqlHelper.EscapeString(hdnRequestorEmail.Text) 	+ "')";
			try
			{
				myapp.ExecuteSQL(strSQL);
			}
			catch (Exception ex)
			{
				string msg = ex.Message;
			}

			// Get the RequestID number to access if user attaches files.
			strSQL = "SELECT REQUESTID FROM workflow_Request WHERE RequestDate = '" + strDate 
				+ "' AND Requestor = '" + strRequestor + "'";
			// The request ID is the first row that matches this second-precision timestamp and
			// requestor. It is then placed into the following statements without quotes.
			myReader = myapp.FillDataReader(strSQL);
			myReader.Read();

			string strRequestID = myReader["RequestID"].ToString();
			myReader.Close();

			// Now, insert the Project Note.
			if(Request["richEdit1"].ToString() != "")
			{
				// Runs only when the notes editor posted text; double quotes are removed before
				// escaping.
				strSQL = "insert into workflow_RequestNotes"
					+ "(RequestID,NoteDate,NoteText,NoteAuthor) "
					+ "values(" + strRequestID + ",now(),'"
					+ MySql.Data.MySqlClient.MySqlHelper.EscapeString(Request["richEdit1"].ToString().Replace(q,"")) + "','" 
					+ strRequestor + "')";
				myapp.ExecuteSQL(strSQL);
			}

			// Now update history.
			strSQL = "INSERT INTO workflow_RequestHistory(RequestID,HistoryDate,Action,ActionResult,User) "
				+ " VALUES(" + strRequestID + ",now(),'Request Created','','" + strRequestor + "')";
			// A "Request Created" row is written for every save; a second "Assigned To" row
			// follows only when an assignee was picked.
			myapp.ExecuteSQL(strSQL);

			if(lstAssignedTo.SelectedItem.Text != "")
			{
				// Now update history.
				strSQL = "INSERT INTO workflow_RequestHistory(RequestID,HistoryDate,Action,ActionResult,User) "
					+ " VALUES(" + strRequestID + ",now(),'Assigned To " 
					+ MySql.Data.MySqlClient.MySqlHelper.EscapeString(lstAssignedTo.SelectedItem.Text) + "','','" + strRequestor + "')";
				myapp.ExecuteSQL(strSQL);
			}


			
			// Now loop through attachments if there are anymore.
			// Store up to 15 attachments.
			for(int i = 1;i < 16; i++)
			{
				try
				{
					// Checks controls FileName1 to FileName15. A control that is not on the page
					// gives null here, the exception is caught below, and the loop moves on to the
					// next index.
					HtmlInputFile hif = (HtmlInputFile)Page.FindControl("FileName" + i);
					string strContentType = hif.PostedFile.ContentType;
					// An empty file input posts an octet-stream type with no file name, so that
					// slot stores nothing.
					if(strContentType == "application/octet-stream" && hif.PostedFile.FileName == "")
					{
					}
					else
					{
						// GetFileName drops any client-side directory part. Names that
						// clsUploads.IsServerExecutable flags are skipped without being saved.
						string fileName=Path.GetFileName(hif.PostedFile.FileName);
						if(clsUploads.IsServerExecutable(fileName))
							continue;
						// The "N" format puts 32 hex digits in front of the name, so two uploads
						// with the same name do not overwrite each other in Attachments. The
						// prefixed name is also what gets stored.
						fileName = Guid.NewGuid().ToString("N") + "_" + fileName;
						string fileLoc=Server.MapPath("Attachments/" + fileName);
					
						// Save the file on the server.
						HttpPostedFile filePosted=hif.PostedFile;
						filePosted.SaveAs(fileLoc);
				
						// Insert into Request attachment list.
						strSQL = "INSERT INTO pm_task_Attachment(TaskID,AttachmentLoc) VALUES('" 
							+ strRequestID + "','" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(fileName) + "')";
						// The attachment row uses the request ID as its TaskID, and a failed
						// insert leaves the saved file in place.
						try
						{
							myapp.ExecuteSQL(strSQL);
						}
						catch (Exception ex)
						{
							string msg = ex.Message;
						}
					}
				}
				catch (Exception ex)
				{
					string msg = ex.Message;
					string blah = "";
				}
			}

			// Setup email notifictions.
			System.Web.Mail.MailMessage msg1 = new System.Web.Mail.MailMessage();

			// When an assignee was picked, the email goes to that item's value, which is the email
			// from Page_Load. Otherwise it goes to the fixed approver list below.
			if(lstAssignedTo.SelectedItem.Text != "")
			{
				msg1.Cc = "";

				string strTo = lstAssignedTo.SelectedItem.Value;
			
				msg1.To=strTo;
				msg1.From="workflow-app@intranet.example";
				// Single quotes are removed from the subject line.
				msg1.Subject=txtSubject.Text.Replace("'","") + "_WorkFlow Issue has been created and assigned to" 
								+ lstAssignedTo.SelectedItem.Text ;
				msg1.Body = "<font size=2 face=arial>The following WorkFlow issue has been created and assigned to "
						+ lstAssignedTo.SelectedItem.Text + ":<br></b></font><br>" 
						+ "<table width=100% border=0 bgcolor=#f6f6f6 cellspacing=0 cellpadding=3 style='font-family:arial;font-size:12px;border-top:1px solid black;border-right:1px solid black;border-left:1px solid black;border-bottom:1px solid black;'>"
						+ "<tr><td colspan=2 bgcolor=navy>" 
						+ "<font color=white size=2 face=arial><b>Request Details</font></b></td></tr>"
						+ "<tr><td style='border-bottom:1px outset;border-right:1px outset' width=70>Subject:</td>"
						+ "<td style='border-bottom:1px outset' width=80%>" 
						+ txtSubject.Text + "</td> "
						+ "</tr><tr><td style='border-bottom:1px outset;border-right:1px outset' valign=top style='border-right:1px outset'>Description:</td>"
						+ "<td style='border-bottom:1px outset' >" 
						+ Request["richEdit0"].ToString().Replace("'","''")+ "</td></tr></table>"
						+ "<br><br>" ;
			}
			else
			{
				msg1.To = "approver1@intranet.example,approver2@intranet.example";
				msg1.Cc="";
				msg1.From="workflow-app@intranet.example";
				msg1.Subject=txtSubject.Text.Replace("'","") 
					+ "_New WorkFlow Issue has been created and awaiting assignment";
				msg1.Body = "<font size=2 face=arial>The following WorkFlow issue has been created and is awaiting assignment:<br></b></font><br>" 
					+ "<table width=100% border=0 bgcolor=#f6f6f6 cellspacing=0 cellpadding=3 style='font-family:arial;font-size:12px;border-top:1px solid black;border-right:1px solid black;border-left:1px solid black;border-bottom:1px solid black;'>"
					+ "<tr><td colspan=2 bgcolor=navy>" 
					+ "<font color=white size=2 face=arial><b>Request Details</font></b></td></tr>"
					+ "<tr><td style='border-bottom:1px outset;border-right:1px outset' width=30>Subject:</td>"
					+ "<td style='border-bottom:1px outset' width=80%>" 
					+ txtSubject.Text + "</td> "
					+ "</tr><tr><td valign=top style='border-right:1px outset'>Description:</td>"
					+ "<td style='border-bottom:1px outset'>" + Request["richEdit0"].ToString().Replace("'","''") + "</td></tr></table>"
					+ "<br><br>" ;
			}
			// HTML format, so the table markup built into the body renders in the email.
			msg1.BodyFormat = System.Web.Mail.MailFormat.Html;

			// Uses the SMTP server on the local host. Send errors are caught, so the script that
			// closes the window is still written.
			System.Web.Mail.SmtpMail.SmtpServer="localhost";
			try
			{
				int ad = 0;
				for(;ad<1000;ad++){}
				System.Web.Mail.SmtpMail.Send(msg1);
			}
			catch (Exception ex)
			{
			}



			// If this was a project from the UpdateRequest web page, don't refresh the parent.
			if(Request["fn"]=="PM")
				Response.Write("<script>opener.location.href='/Intranet/modSHPMTasks.aspx?userid=" 
					+ Server.UrlEncode(Request["userid"]) + "&ClientName=" + Server.UrlEncode(Request["ClientName"]) 
					+ "&ProjectName=" 
					+ Server.UrlEncode(Request["Projectname"]) + "&ProjectID=" + Server.UrlEncode(Request["ProjectID"]) + "';window.close()</script>");
			else
				Response.Write("<script>opener.document.frames['fr_modSHAppRequest'].location.href='/Intranet/modSHAppRequest.aspx?userid=" 
					+ Server.UrlEncode(Request["userid"]) + "';window.close()</script>");

		}

	}
}
