/*
 * Creates a new workflow request linked to a project from a popup form. On the first load,
 * Page_Load looks up the user's level to disable controls, fills in the requestor's name and
 * email, and binds the dropdowns from several tables. On save, cmdSave_Click inserts the request
 * row and reads it back by timestamp and requestor to get its ID. It then writes the note, history
 * and attachment rows under that ID, sends a notification mail, and writes a script that reloads
 * the opener and closes the popup. The requestor label and hidden email label filled at load are
 * read back on save, carried across the postback by view state.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MySql.Data.MySqlClient;

namespace IntranetApps.RequestWorkflow
{
	/// <summary>
	/// Summary description for dlgSHWorkflowAddProject.
	/// </summary>
	public class dlgSHWorkflowAddProject : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label lblRequestID;
		protected System.Web.UI.WebControls.DropDownList lstRequestType;
		protected System.Web.UI.WebControls.Label lblRequestor;
		/// <summary>
		/// Holds the requestor's email, filled on first load and written to the RequestorEmail
		/// column on save.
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
		protected System.Web.UI.WebControls.Literal litRTB;
		protected System.Web.UI.WebControls.Literal litRTBNotes;
		protected System.Web.UI.WebControls.DataGrid dgNotes;
		protected System.Web.UI.WebControls.Label hdnRequestorEmail2;
		protected System.Web.UI.WebControls.Literal litImportantDates;
		protected System.Web.UI.WebControls.Button cmdSave;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// The client-side rtoStore() runs on click, before the form posts back to
			// cmdSave_Click.
			cmdSave.Attributes.Add("onclick","rtoStore()");
	
			// Binding happens only on the first request; on postback the dropdowns keep their
			// items and selections through view state, which cmdSave_Click reads.
			if(!IsPostBack)
			{		
				string strSQL="";
				string strQuote = "" + '"'; 
			
				MySqlDataReader DR;
				clsDatabaseStuff cDatabase=new clsDatabaseStuff();
				// The indexer searches query string and form; a missing UserID makes ToString
				// throw.
				string userid=Request["UserID"].ToString();
				string userlevel="";
				// The literal id "admin" skips the lookup and is treated as Power User, so no
				// control is disabled.
				if(userid=="admin")
					userlevel="Power User";
				else
				{
					strSQL="select fname,lname,userlevel from user_info,workflow_users" +
						" where user_info.userid = workflow_users.userid and " +
						" user_info.userid = '" + MySqlHelper.EscapeString(userid) + "'";
				
					DR = cDatabase.FillDataReader(strSQL);
				
					// A user with no row in both tables is treated as Read Only; only the first
					// row's level is used.
					if(DR.Read())
						userlevel = DR["userlevel"].ToString();
					else
						userlevel = "Read Only";
				
					// Read Only disables save and project, User disables assignee and project, and
					// Power User or any other level string leaves everything enabled.
					if(userlevel=="Read Only")
					{
						cmdSave.Enabled=false;
						lstProject.Enabled=false;
					}
					else if(userlevel=="User")
					{
						lstAssignedTo.Enabled=false;
						lstProject.Enabled=false;
					}
					else if(userlevel=="Power User")
					{
					}
					DR.Close();
				}

				//Editor
				litRTB.Text="var editor1 = new EDITOR(535,'white',70);editor1.create(" + strQuote + strQuote + ");";
			
				//Notes Editor
				litRTBNotes.Text="var editor2 = new EDITOR(660,'white',362);editor2.create(" + strQuote + strQuote + ");";
			
				//Requestor 
				strSQL="select concat(user_info.fname,' ',user_info.lname) as name,email from user_info where userid = '" + MySqlHelper.EscapeString(userid) + "'";
				DR = cDatabase.FillDataReader(strSQL);
				// The result of Read is not checked, so with no matching user_info row the indexer
				// below throws.
				DR.Read();
				lblRequestor.Text=DR["name"].ToString();
				hdnRequestorEmail.Text=DR["email"].ToString();
				DR.Close();
			
				//RequestDate
				lblRequestDate.Text=System.DateTime.Now.ToString();

				//Request Due Date
				litReqDueDate.Text="DateInput('reqduedate', true, 'MM-DD-YYYY')" ;

				//AssignedTo
				strSQL="select concat(user_info.fname,' ',user_info.lname) as name, "  +
					"CASE WHEN email='' THEN ' ' ELSE email END as email " +
					" from user_info,workflow_users " +
					"where workflow_users.userid not like '%admin%' and " + 
					"workflow_users.userid not like '%guest%' " +
					" and user_info.userid = workflow_users.userid";
				DR = cDatabase.FillDataReader(strSQL);
				lstAssignedTo.DataSource=DR;
				lstAssignedTo.DataValueField="Email";
				lstAssignedTo.DataTextField="Name";
				lstAssignedTo.DataBind();
				DR.Close();
				// The blank first item means unassigned; cmdSave_Click tests its empty Text to
				// skip the assignment history row and choose the mail recipients.
				lstAssignedTo.Items.Insert(0,"");


				//RequestType 
				strSQL="SELECT RequestType FROM  workflow_RequestType " +
					"ORDER BY RequestType";
				DR = cDatabase.FillDataReader(strSQL);
				this.lstRequestType.DataSource=DR;
				this.lstRequestType.DataValueField="RequestType";
				this.lstRequestType.DataTextField="RequestType";
				this.lstRequestType.DataBind();
				DR.Close();
				lstRequestType.Items.Insert(0,"");
			
				//Project
				strSQL="SELECT Projectname,ProjectID FROM  pm_project " +
					"ORDER BY ProjectName";
				DR = cDatabase.FillDataReader(strSQL);
				this.lstProject.DataSource=DR;
				this.lstProject.DataValueField="ProjectID";
				this.lstProject.DataTextField="Projectname";
				this.lstProject.DataBind();
				DR.Close();
				// A blank project is stored as SQL null by cmdSave_Click.
				lstProject.Items.Insert(0,"");
			
				// No blank item is inserted, so the first department is selected unless the user
				// changes it.
				strSQL="select distinct groupdesc from user_group";
				DR = cDatabase.FillDataReader(strSQL);
				this.lstDepartment.DataSource=DR;
				this.lstDepartment.DataValueField="groupdesc";
				this.lstDepartment.DataTextField="groupdesc";
				this.lstDepartment.DataBind();
				DR.Close();
			
				litAttachments.Text="<font style='font-family:arial;font-size:11px'>" +
					"No Attachments have been added. Click below to add files.";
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
			string strSQL;
			MySqlDataReader DR;
			int i;
			string ServerPath;
			

			clsDatabaseStuff cDatabase=new clsDatabaseStuff();
			string strQuote = "" + '"'; 
			string userid=Request["UserID"].ToString();
			// Returns without saving when IsReadOnly reports true for this user, even if the
			// button was enabled.
			if (cDatabase.IsReadOnly(userid)) return;
			// Converting through the string drops fractional seconds, so the stored value matches
			// the whole-second text used in the lookup below.
			System.DateTime reqDate = System.Convert.ToDateTime(System.DateTime.Now.ToString());
			string reqYear=reqDate.Year.ToString();
			string reqMonth=reqDate.Month.ToString();
			string reqDay=reqDate.Day.ToString();
			string reqHour=reqDate.Hour.ToString();
			string reqMinute=reqDate.Minute.ToString();
			string reqSecond=reqDate.Second.ToString();
			// Parts are not zero-padded: hour 9, minute 7, second 2 give "9:7:2". The same string
			// is used in both the insert and the ID lookup.
			string requestDate=reqYear + '-' + reqMonth + '-'  + reqDay + ' ' + reqHour + ':' + reqMinute + ':' + reqSecond;
			// A missing field gives DateTime.MinValue, formatted as "1-1-1"; text that cannot be
			// parsed throws FormatException.
			System.DateTime dueDate=Convert.ToDateTime(Request["reqduedate"]);
			string TheDueDate=dueDate.Year.ToString() + '-' + dueDate.Month.ToString() + '-' + dueDate.Day.ToString();

			// AssignedTo stores the assignee's display name, while AssignedToEmail stores the list
			// value. The description comes from the raw form field richEdit0, not from a server
			// control.
			strSQL = "INSERT INTO workflow_request_project" +
				"(ProjectID,RequestType,Department,Requestor,RequestDate,DeploymentDate,AssignedTo" +
				",Priority,Status,Subject,Description,AssignedToEmail,RequestorEmail)" +
				" VALUES(" + (this.lstProject.SelectedItem.Value=="" ? "null" : "'" + MySqlHelper.EscapeString(this.lstProject.SelectedItem.Value) + "'") + ",'" + MySqlHelper.EscapeString(this.lstRequestType.SelectedItem.Text) + "','" +
				MySqlHelper.EscapeString(this.lstDepartment.SelectedItem.Text) + "','" +
				MySqlHelper.EscapeString(lblRequestor.Text) + "','" +
				requestDate + "','" + 
				TheDueDate + "','" +
				MySqlHelper.EscapeString(this.lstAssignedTo.SelectedItem.Text) +
				"','" + MySqlHelper.EscapeString(this.lstPriority.SelectedItem.Text) + "','" + 
				MySqlHelper.EscapeString(this.lstStatus.SelectedItem.Value) + "','" + 
				MySqlHelper.EscapeString(this.txtSubject.Text) + "','" + 
				MySqlHelper.EscapeString(Request["richEdit0"].ToString()) + 
				"','" + 
				MySqlHelper.EscapeString(lstAssignedTo.SelectedItem.Value) + "','" + 
				MySqlHelper.EscapeString(hdnRequestorEmail.Text) +
				"')";
				
			// The exception is rethrown, so a failed insert stops before any note, history,
			// attachment or mail.
			try
			{
				cDatabase.ExecuteSQL(strSQL);
			}
			catch(Exception ex)
			{
				string msg=ex.Message;
				throw;
			}
		
			//Get RequestID
			strSQL="SELECT REQUESTID FROM workflow_Request_project " +
				"WHERE RequestDate = '" + requestDate + 
				"' AND Requestor = '" + MySqlHelper.EscapeString(lblRequestor.Text) + "'";
			DR=cDatabase.FillDataReader(strSQL);
			DR.Read();
			string RequestID=DR["RequestID"].ToString();
			DR.Close();
		
			//Add note to notes table
			if(Request["richEdit1"].ToString()!="")
			{
				strSQL="insert into workflow_RequestNotes(RequestID,NoteDate," +
					"NoteText,NoteAuthor) values(" + RequestID +
					",now(),'" + MySqlHelper.EscapeString(Request["richEdit1"].ToString().Replace(strQuote,"")) + "','" + 
					MySqlHelper.EscapeString(lblRequestor.Text) + "')";
				cDatabase.ExecuteSQL(strSQL);
			}
			// A "Request Created" history row is always written; an assignment adds a second row
			// with the assignee's name in the Action text.
			strSQL="INSERT INTO workflow_RequestHistory(RequestID,HistoryDate,Action,ActionResult,User) " + 
				" VALUES(" + RequestID + ",now(),'Request Created','','" + 
				MySqlHelper.EscapeString(lblRequestor.Text) + "')";
			cDatabase.ExecuteSQL(strSQL);

			//Assigned To
			if(this.lstAssignedTo.SelectedItem.Text!="")
			{
				strSQL="INSERT INTO workflow_RequestHistory(RequestID,HistoryDate,Action,ActionResult,User) " + 
					" VALUES(" + RequestID + ",now(),'Assigned To " + MySqlHelper.EscapeString(this.lstAssignedTo.SelectedItem.Text) + "','','" + 
					MySqlHelper.EscapeString(lblRequestor.Text) + "')";
				cDatabase.ExecuteSQL(strSQL);
			}
		
			//Attachments
			for(i=1;i<=15;++i)
			{
				try
				{
				
					System.Web.UI.HtmlControls.HtmlInputFile inFile = (System.Web.UI.HtmlControls.HtmlInputFile)this.Page.FindControl("FileName" + i);  
					string ContentType = inFile.PostedFile.ContentType; 
				
					// An empty slot posts octet-stream with an empty file name and is ignored.
					if(ContentType=="application/octet-stream" && inFile.PostedFile.FileName == "")
					{  
					}
					else
					{ 
						// GetFileName keeps only the last path segment of the client name, and
						// trailing dots and spaces are trimmed before the check, so "report.pdf. "
						// becomes "report.pdf".
						string fileName=System.IO.Path.GetFileName(inFile.PostedFile.FileName).TrimEnd('.',' ');
						if(clsUploads.IsServerExecutable(fileName))
							continue;
						// The "N" format gives 32 hex digits with no hyphens; the prefix keeps
						// uploads with the same name from overwriting each other on disk.
						fileName=System.Guid.NewGuid().ToString("N") + "_" + fileName;
						ServerPath = Server.MapPath("Attachments/" + fileName);
					
						inFile.PostedFile.SaveAs(ServerPath);
						// The request ID is stored in the TaskID column. If this insert fails, the
						// file stays saved and the error is ignored.
						strSQL="INSERT INTO pm_task_Attachment" +
							"(TaskID,AttachmentLoc) "+
							"VALUES('" + RequestID + "','" + MySqlHelper.EscapeString(fileName) + "')";
						try
						{
							cDatabase.ExecuteSQL(strSQL);
						}
						catch(Exception ex)
						{
							string foo=ex.Message;
						}
					}
				}//try
				catch (Exception exception1) 
				{ 
					string E=exception1.Message;
					string F="";
				}

			}	
			//Send Email
			System.Web.Mail.MailMessage objMail = new System.Web.Mail.MailMessage();
			// With an assignee, the mail goes to the selected list value; otherwise it goes to a
			// fixed recipient list announcing the request awaits assignment.
			if(this.lstAssignedTo.SelectedItem.Text!="")
			{	
				objMail.Cc="";
				string eMail=lstAssignedTo.SelectedItem.Value;
				objMail.To=eMail;
				objMail.From="WorkFlowApp@workflow.example";
				// Single quotes are removed from the subject text used in the mail subject line.
				objMail.Subject = txtSubject.Text.Replace("'","") +
					"_WorkFlow Issue has been created and assigned to" + 
					lstAssignedTo.SelectedItem.Text + "";
				objMail.Body="<font size=2 face=arial>The following WorkFlow issue has been created and " +
					"assigned to " +lstAssignedTo.SelectedItem.Text + ":<br></b></font><br>" +
					"<table width=100% border=0 bgcolor=#f6f6f6 cellspacing=0 cellpadding=3 " +
					"style='font-family:arial;font-size:12px;border-top:1px solid black;" +
					"border-right:1px solid black;border-left:1px solid black;" +
					"border-bottom:1px solid black;'>" +
					"<tr><td colspan=2 bgcolor=navy><font color=white size=2 face=arial>" +
					"<b>Request Details</font></b></td></tr>" +
					"<tr><td style='border-bottom:1px outset;border-right:1px outset' width=70>Subject:</td><td style='border-bottom:1px outset' width=80%>" + 
					txtSubject.Text + "</td> " +
					"</tr><tr><td style='border-bottom:1px outset;border-right:1px outset' valign=top style='border-right:1px outset'>Description:</td><td style='border-bottom:1px outset' >" + 
					Request["richEdit0"].ToString().Replace("'","''") + 
					"</td></tr></table><br><br>";		
			}
			else
			{
				// This branch runs when the blank item is selected, so the fixed list receives
				// every unassigned request.
				objMail.To="manager1@workflow.example,manager2@workflow.example";
				objMail.Cc="";
				objMail.From="WorkFlowApp@workflow.example";
				objMail.Subject = txtSubject.Text.Replace("'","") + 
					"_New WorkFlow Issue has been created and awaiting assignment";
				objMail.Body="<font size=2 face=arial>The following WorkFlow issue has been created and " +
					"is awaiting assignment:<br></b></font><br>" +
					"<table width=100% border=0 bgcolor=#f6f6f6 cellspacing=0 cellpadding=3 " +
					"style='font-family:arial;font-size:12px;border-top:1px solid black;" +
					"border-right:1px solid black;border-left:1px solid black;" +
					"border-bottom:1px solid black;'>" +
					"<tr><td colspan=2 bgcolor=navy><font color=white size=2 face=arial>" +
					"<b>Request Details</font></b></td></tr>" +
					"<tr><td style='border-bottom:1px outset;border-right:1px outset' width=30>Subject:</td><td style='border-bottom:1px outset' width=80%>" + 
					txtSubject.Text + "</td> " +
					"</tr><tr><td valign=top style='border-right:1px outset'>Description:</td><td style='border-bottom:1px outset'>" + 
					Request["richEdit0"].ToString().Replace("'","''") + 
					"</td></tr></table><br><br>";
			}
			// The HTML format makes the table markup in the body render; SmtpServer is a static
			// setting that applies to the whole process.
			objMail.BodyFormat = System.Web.Mail.MailFormat.Html;
			System.Web.Mail.SmtpMail.SmtpServer = "localhost"; 
			// A send failure is swallowed, so the popup still closes and the saved rows remain.
			try
			{
				System.Web.Mail.SmtpMail.Send(objMail);    
			}
			catch(Exception)
			{
			}

			//Close Window and Refresh Parent
			if(Request["fn"]=="PM")
				Response.Write("<script>opener.location.href='/Intranet/modSHPMTasks.aspx?userid=" +
					Server.UrlEncode(Request["userid"]) + 
					"&ClientName=" +
					Server.UrlEncode(Request["ClientName"]) + 
					"&ProjectName=" +
					Server.UrlEncode(Request["Projectname"]) + 
					"&ProjectID=" +
					Server.UrlEncode(Request["ProjectID"]) +
					"';window.close()</script>");
			else
				Response.Write("<script>opener.document.frames['fr_modSHAppRequest'].location.href='/Intranet/modSHAppRequest.aspx?userid=" + Server.UrlEncode(Request["userid"]) + "';window.close()</script>");
		}
	}
}
