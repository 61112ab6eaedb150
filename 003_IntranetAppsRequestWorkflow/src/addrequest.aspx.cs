/*
 * Lets a user create a workflow request from a popup page backed by MySQL. On the first GET,
 * Page_Load uses the UserID request value to find the user's level, which can disable Save or the
 * assignee list. It also fills the requestor labels and three drop-downs and writes script for two
 * rich text editors and a due-date input. On Save, cmdSave_Click checks an application flag,
 * inserts the request and reads back its ID by timestamp and requestor name. It then adds a note,
 * history rows, file attachments and an HTML email, and finally reloads the opener's frame and
 * closes the popup. Values set on first load, such as lblRequestor and hdnRequestorEmail, reach
 * the save handler through the controls' view state; the editors and date arrive as the form
 * fields richEdit0, richEdit1 and reqduedate.
 */
using System;
using System.IO;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Mail;
using MySql.Data.MySqlClient;
				
namespace IntranetApps.RequestWorkflow
{
	/// <summary>
	/// Fields are bound by ID to server controls in the page markup.
	/// </summary>
	public class dlgWorkflowAddRequest2 : System.Web.UI.Page
	{
		protected  System.Web.UI.WebControls.Label lblRequestID;
		protected System.Web.UI.WebControls.DropDownList lstRequestType;
		protected System.Web.UI.WebControls.Label lblRequestor;
		protected  System.Web.UI.WebControls.Label hdnRequestorEmail;
		protected System.Web.UI.WebControls.Label lblDepartment;
		protected System.Web.UI.WebControls.Label lblRequestDate;
		protected System.Web.UI.WebControls.DropDownList lstStatus2;
		protected  System.Web.UI.WebControls.TextBox txtSubject;
		protected  System.Web.UI.WebControls.TextBox txtDescription;
		protected System.Web.UI.WebControls.DropDownList lstAssignedTo;
		protected System.Web.UI.WebControls.DropDownList lstPriority;
		protected System.Web.UI.WebControls.DropDownList lstStatus;
		protected System.Web.UI.WebControls.DropDownList lstDepartment;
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
		protected System.Web.UI.WebControls.Button cmdSave;


		/// <summary>
		/// Runs on every request, but the database work happens only on the first GET; postbacks
		/// rely on view state to keep the list contents and label text.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{		
			// Renders an onclick that runs the client function rtoStore() before the button posts
			// back.
			cmdSave.Attributes.Add("onclick","rtoStore()");
			if ( !IsPostBack)
			{
				string mySQL = "";  
				// Character 34 is the double quote, used to emit the empty-string argument of the
				// editor create calls.
				char qte = (char) 34;
				string qt = Convert.ToString(qte);

				MySqlDataReader dr;
				clsDatabaseStuff myDBStuff = new clsDatabaseStuff();
				
				// ToString throws if no UserID value is present in the query string, form, cookies
				// or server variables.
				string uid = Request["UserID"].ToString();
				string userlevel="";
				// The literal userid "admin" skips the level lookup and keeps every control
				// enabled.
				if (uid == "admin") { userlevel = "Power User";}
				else
				{
					// Users without a workflow_users row get no result and fall to "Read Only".
					mySQL = "select fname,lname,userlevel from user_info,workflow_users  where user_info.userid = workflow_users.userid and  user_info.userid = '" + MySqlHelper.EscapeString(uid) + "'";
					
					dr = myDBStuff.FillDataReader(mySQL);
					if (dr.Read()) {userlevel = dr["userlevel"].ToString();}
					else {userlevel = "Read Only";}
		
					// Read Only disables saving and User locks the assignee list. Power User, or
					// any other stored level, leaves both enabled.
					if (userlevel == "Read Only") {cmdSave.Enabled = false;}
					else if (userlevel == "User") {lstAssignedTo.Enabled = false;}
					else if (userlevel == "Power User") {}

					dr.Close(); 
				}	

				litRTB.Text = "var editor1 = new EDITOR(535,'white',70);";
				litRTB.Text += "editor1.create(" + qt + qt + ");";

				litRTBNotes.Text = "var editor2 = new EDITOR(660,'white',332);";
				litRTBNotes.Text += "editor2.create(" + qt + qt + ");";

				// Runs for admin too, so admin also needs a user_info row.
				mySQL = "select concat(user_info.fname,' ',user_info.lname) as name,email from user_info where userid = '" + MySqlHelper.EscapeString(uid) + "'";
				dr = myDBStuff.FillDataReader(mySQL);
				// Read's result is not checked, so a UserID with no user_info row makes the column
				// reads below throw.
				dr.Read(); 
				lblRequestor.Text = dr["name"].ToString();	
				hdnRequestorEmail.Text = dr["email"].ToString();
				dr.Close(); 

				DateTime MyDate = new DateTime();
				lblRequestDate.Text = DateTime.Now.ToString();
				// The input is named reqduedate, which is the form field cmdSave_Click parses as
				// the due date.
				litReqDueDate.Text = "DateInput('reqduedate', true, 'MM-DD-YYYY')";
				
				// Excludes userids containing admin or guest. An empty email becomes a single
				// space, so that person's list value is a space rather than empty.
				mySQL = "select concat(user_info.fname,' ',user_info.lname) as name,CASE WHEN email='' THEN ' ' ELSE email END as email  from user_info,workflow_users where workflow_users.userid not like '%admin%' and workflow_users.userid not like '%guest%'  and user_info.userid = workflow_users.userid";		
				
				dr = myDBStuff.FillDataReader(mySQL);
				lstAssignedTo.DataSource = dr;
				lstAssignedTo.DataValueField = "Email";
				lstAssignedTo.DataTextField = "Name";
				lstAssignedTo.DataBind();
				dr.Close();
				// The blank first entry means unassigned; cmdSave_Click tests for empty text to
				// choose the history rows and the mail recipients.
				lstAssignedTo.Items.Insert(0,"");
	
				
				mySQL = "SELECT RequestType FROM  workflow_RequestType ORDER BY RequestType";		
				
				dr = myDBStuff.FillDataReader(mySQL);
				lstRequestType.DataSource = dr;
				lstRequestType.DataValueField = "RequestType";
				lstRequestType.DataTextField = "RequestType";
				lstRequestType.DataBind();
				dr.Close();
				lstRequestType.Items.Insert(0,"");
	       

				// No blank entry is inserted here, so the first department returned is selected by
				// default.
				mySQL = "select distinct groupdesc from user_group";
			
				dr = myDBStuff.FillDataReader(mySQL);
				lstDepartment.DataSource = dr;
				lstDepartment.DataValueField = "groupdesc";
				lstDepartment.DataTextField = "groupdesc";
				lstDepartment.DataBind();
				dr.Close();

				litAttachments.Text = "<font style='font-family:arial;font-size:11px'>No Attachments have been added. Click below to add files.";
			}

		}
			

		/// <summary>
		/// Wires Load and the Save click through InitializeComponent before the base page
		/// initialises.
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
			this.cmdSave.Click += new EventHandler(this.cmdSave_Click); 
			this.Load += new EventHandler(this.Page_Load);
		}

		/// <summary>
		/// Order matters: the request row must exist and its ID must be read back before the note,
		/// history and attachment rows that reference it.
		/// </summary>
		private void cmdSave_Click(object sender, System.EventArgs e)
		{
			string mySQL;
			MySqlDataReader dr;
			clsDatabaseStuff myDBStuff = new clsDatabaseStuff();
			
			// If the query returns no row, reading CID throws.
			mySQL = "select CID from applications where apptype <> 'External' AND appid = 2";			
			dr = myDBStuff.FillDataReader(mySQL);
			dr.Read();
			string c ="";
			c = dr["CID"].ToString();
			dr.Close();


			// Response.Redirect ends the response, so nothing below runs when the flag is not "Y".
			if (c != "Y") {Response.Redirect("../../Intranet/appinfo_workflow.aspx");}
			// Returns with nothing saved when IsReadOnly reports true for this user.
			if (myDBStuff.IsReadOnly(Request["UserID"])) return;
			char qte = (char) 34;
			string qt = Convert.ToString(qte);
			char qts = (char) 39;
			string qts2 = Convert.ToString(qts);
			
			string uid = Request["UserID"].ToString();
			string rundate = DateTime.Now.ToString();
			
			// Round-tripping through a string drops sub-second precision. The parts are not
			// zero-padded, so month 3, day 5 at 9:07:03 gives "-3-5 9:7:3". The same string is
			// reused in the ID lookup and must match what was stored.
			DateTime RequestDate = Convert.ToDateTime(DateTime.Now.ToString());
			string MyDate = RequestDate.Year.ToString() + "-" + RequestDate.Month.ToString() + "-" + RequestDate.Day.ToString() + " " + RequestDate.Hour + ":" + RequestDate.Minute + ":" + RequestDate.Second;

			// A missing field gives DateTime.MinValue, stored as "1-1-1"; unparseable text throws
			// FormatException.
			DateTime DueDate = Convert.ToDateTime(Request["reqduedate"]);
			string MyDueDate = DueDate.Year.ToString() + "-" + DueDate.Month.ToString() + "-" + DueDate.Day.ToString();

			// Add Request
			mySQL = "INSERT INTO workflow_request(RequestType,Department,Requestor,RequestDate,DeploymentDate,AssignedTo,Priority,Status,";
			mySQL += "Subject,Description,AssignedToEmail,RequestorEmail) VALUES('";
			// Type, department, assignee and priority are stored by display text, while status and
			// the assignee email come from item values.
			mySQL += MySqlHelper.EscapeString(lstRequestType.SelectedItem.Text) + "','" + MySqlHelper.EscapeString(lstDepartment.SelectedItem.Text) + "','" + MySqlHelper.EscapeString(lblRequestor.Text)  + "','";
			mySQL += MyDate + "','" + MyDueDate + "','" + MySqlHelper.EscapeString(lstAssignedTo.SelectedItem.Text) + "','" + MySqlHelper.EscapeString(lstPriority.SelectedItem.Text)  + "','";
			mySQL += MySqlHelper.EscapeString(lstStatus.SelectedItem.Value) + "','" + MySqlHelper.EscapeString(txtSubject.Text)  + "','";
			mySQL += MySqlHelper.EscapeString(Request["richEdit0"].ToString()) + "','" + MySqlHelper.EscapeString(lstAssignedTo.SelectedItem.Value) + "','" + MySqlHelper.EscapeString(hdnRequestorEmail.Text) + "')";		


			// An insert failure is swallowed, so the lookup below then reads an empty result and
			// throws.
			try { myDBStuff.ExecuteSQL(mySQL);}
			catch (Exception myError) {string myErrorMsg = myError.Message;}
			
			// The new ID is found by timestamp to the second plus requestor name. Two saves by the
			// same name in one second both match, and Read takes whichever comes first.
			mySQL = "SELECT REQUESTID FROM workflow_Request WHERE RequestDate = '" + MyDate + "' AND Requestor = '" + MySqlHelper.EscapeString(lblRequestor.Text) + "'";
			dr = myDBStuff.FillDataReader(mySQL);
			dr.Read();
			string ReqRequestID;
			ReqRequestID = dr["RequestID"].ToString();
			dr.Close();
  
			// Add Note
			if (Request["richEdit1"].ToString()!= "")
			{
				mySQL  = "insert into workflow_RequestNotes(RequestID,NoteDate,NoteText,NoteAuthor) values(";
				mySQL += ReqRequestID + ",now(),'";
				mySQL += MySqlHelper.EscapeString(Request["richEdit1"].ToString().Replace(qt,"")) + "','" + MySqlHelper.EscapeString(lblRequestor.Text)  + "')";
			
				myDBStuff.ExecuteSQL(mySQL);
				
				
			}

			mySQL = "INSERT INTO workflow_RequestHistory(RequestID,HistoryDate,Action,ActionResult,User) ";
			mySQL += " VALUES(" + ReqRequestID + ",now(),'Request Created','','" + MySqlHelper.EscapeString(lblRequestor.Text) + "')";
			
			myDBStuff.ExecuteSQL(mySQL);	

			// A second history row records the assignment only when a named assignee was chosen.
			if (lstAssignedTo.SelectedItem.Text != "")
			{
				mySQL = "INSERT INTO workflow_RequestHistory(RequestID,HistoryDate,Action,ActionResult,User) ";
				mySQL += " VALUES(" + ReqRequestID + ",now(),'Assigned To " + MySqlHelper.EscapeString(lstAssignedTo.SelectedItem.Text) + "','','" + MySqlHelper.EscapeString(lblRequestor.Text) + "')"; 
				myDBStuff.ExecuteSQL(mySQL);
			}

			// Tries inputs FileName1 through FileName15. A missing control makes FindControl
			// return null, and the resulting exception is caught below, so that slot is skipped.
			for (int i = 1; i <= 15;i++)
			{
				try
				{	
					HtmlInputFile FileCtrl = (HtmlInputFile)this.Page.FindControl("FileName" + i);
					string contentType =  FileCtrl.PostedFile.ContentType;
			 
					// An input left empty posts an empty file name with content type
					// application/octet-stream and is skipped.
					if(contentType == "application/octet-stream" && FileCtrl.PostedFile.FileName == "")
					{
					}
					else
					{
						// GetFileName drops any client path. Trailing dots and spaces are trimmed
						// before the executable check, and files it flags are skipped.
						string programFileName = System.IO.Path.GetFileName(FileCtrl.PostedFile.FileName).TrimEnd('.', ' ');
						if (clsUploads.IsServerExecutable(programFileName))
							continue;
						// The 32-hex-digit GUID prefix keeps same-named uploads from overwriting
						// each other in Attachments; the prefixed name is what gets stored.
						programFileName = Guid.NewGuid().ToString("N") + "_" + programFileName;
						
						string programFilePath = Server.MapPath("Attachments/"+programFileName);
					
						FileCtrl.PostedFile.SaveAs(programFilePath);
					
						mySQL = "INSERT INTO workflow_RequestAttachments(RequestID,AttachmentFileLoc) VALUES" +
							"('" + ReqRequestID + "','" + MySqlHelper.EscapeString(programFileName)  + "')";
						// If this insert fails, the saved file stays on disk with no row pointing
						// to it.
						try {myDBStuff.ExecuteSQL(mySQL);}
						catch (Exception myError) {string myErrorMsg = myError.Message;}
					}
				}
				catch (Exception myError) 
				{
					string myErrorMsg = myError.Message;
					string myErrorMsg2 = "";
				}
			}

			MailMessage myMessage = new MailMessage();

			if (lstAssignedTo.SelectedItem.Text != "")
			{
				myMessage.Cc = "";	

				// The value is the email bound from the assignee list, so a person without an
				// email yields a single space here.
				string tempAssignedTo = lstAssignedTo.SelectedItem.Value;
		
				myMessage.To = tempAssignedTo;
				myMessage.From = "WorkFlowApp@mail-host.example";
				myMessage.Subject = "New WorkFlow Issue has been created and assigned to " + lstAssignedTo.SelectedItem.Text;
				myMessage.Body = "<font size=2 face=arial>The following WorkFlow issue has been created and assigned to " + lstAssignedTo.SelectedItem.Text + ":" +
					"<br></b></font><br><table width=100% border=0 bgcolor=#f6f6f6 cellspacing=0 cellpadding=3 " +
					"style='font-family:arial;font-size:12px;border-top:1px solid black;border-right:1px solid black;border-left:1px solid black;border-bottom:1px solid black;'>" +
					"<tr><td colspan=2 bgcolor=navy><font color=white size=2 face=arial><b>Request Details</font></b></td></tr>" + 
					"<tr><td style='border-bottom:1px outset;border-right:1px outset' width=70>Subject:</td>" + 
					"<td style='border-bottom:1px outset' width=80%>" + txtSubject.Text + "</td> </tr>" +
					"<tr><td style='border-bottom:1px outset;border-right:1px outset' valign=top style='border-right:1px outset'>Description:</td>" + 
					"<td style='border-bottom:1px outset' >" + Request["richEdit0"].ToString().Replace("'","''") + "</td></tr></table><br><br>";
				
			}
			else
			{

				// With no assignee, every Power User is mailed; the list is comma-joined with a
				// trailing comma.
				mySQL = "select fname,lname,userlevel,email from user_info,workflow_users  where user_info.userid = workflow_users.userid and  userlevel = 'Power User'";
			
				dr = myDBStuff.FillDataReader(mySQL);
				string PowerUsers = "";
				while (dr.Read())
				{
					PowerUsers = PowerUsers + dr["Email"].ToString() + ",";
				}
				dr.Close();				

				
				myMessage.To = PowerUsers;
				myMessage.Cc = "";	
				myMessage.From = "WorkFlowApp@mail-host.example";
				myMessage.Subject = "New WorkFlow Issue has been created and awaiting assignment";
				myMessage.Body = "<font size=2 face=arial>The following WorkFlow issue has been created and is awaiting assignment:" +
					"<br></b></font><br><table width=100% border=0 bgcolor=#f6f6f6 cellspacing=0 cellpadding=3 " +
					"style='font-family:arial;font-size:12px;border-top:1px solid black;border-right:1px solid black;border-left:1px solid black;border-bottom:1px solid black;'>" +
					"<tr><td colspan=2 bgcolor=navy><font color=white size=2 face=arial><b>Request Details</font></b></td></tr>" + 
					"<tr><td style='border-bottom:1px outset;border-right:1px outset' width=30>Subject:</td>" + 
					"<td style='border-bottom:1px outset' width=80%>" + txtSubject.Text + "</td> </tr>" +
					"<tr><td valign=top style='border-right:1px outset'>Description:</td>" + 
					"<td style='border-bottom:1px outset'>" + Request["richEdit0"].ToString().Replace("'","''") + "</td></tr></table><br><br>";
			}
			
			myMessage.BodyFormat =MailFormat.Html; 
			// Mail is handed to an SMTP server on the local host.
			SmtpMail.SmtpServer = "localhost";
			try
			{ 
				
				for(int i = 0; i<1000;i++){}
				// Send failures are swallowed, so the request stays saved even when no mail goes
				// out.
				SmtpMail.Send(myMessage);

			}
			catch(Exception)
			{
			}

			// UrlEncode leaves apostrophes as they are, so they are turned into %27 to keep the
			// single-quoted script string intact.
			Response.Write("<script>opener.document.frames['fr_modAppRequest'].location.href='/Intranet/modAppRequest.aspx?userid=" + Server.UrlEncode(Request["userid"]).Replace("'", "%27") + "';window.close()</script>");
		
		}




	}
}
