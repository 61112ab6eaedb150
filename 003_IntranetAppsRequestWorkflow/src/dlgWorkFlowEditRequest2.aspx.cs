/*
 * Serves a dialog for viewing and editing one workflow request, chosen by the id request value, on
 * behalf of the UserID request value. On first load, Page_Load works out the user's level, fills
 * the type, department and assignee lists, the notes, history and attachment views, and then
 * selects values from the stored request row. Hidden labels keep the original status, assignee and
 * requestor email for the save. cmdSave_Click uploads files, stores a new note and rewrites the
 * request row. It then compares the new choices with those labels to decide which mails and
 * history rows to write, and finally writes a script that reloads the opener's frame and closes
 * the window.
 */
using System;

namespace IntranetApps.RequestWorkflow
{
	public class dlgWorkFlowEditRequest2 : System.Web.UI.Page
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
    /// These labels act as hidden state: Page_Load fills them only on first load, and cmdSave_Click
    /// reads them back on the postback to detect status and assignee changes and to address the
    /// requestor.
    /// </summary>
    protected System.Web.UI.WebControls.Label hdnOrigStatus;
    protected System.Web.UI.WebControls.Label hdnOrigAssignee;
    protected System.Web.UI.WebControls.Label hdnRequestorEmail;
    protected System.Web.UI.WebControls.Label hdnAssignedToEmail;
    protected System.Web.UI.WebControls.Literal litJSDueDates;
    protected System.Web.UI.WebControls.Literal litAttachments;

    /// <summary>
    /// Receives a DateInput script call for the field reqduedate, which cmdSave_Click later reads
    /// from the posted form.
    /// </summary>
    protected System.Web.UI.WebControls.Literal litReqDueDate;
    protected System.Web.UI.WebControls.DataGrid dgStatus;
    protected System.Web.UI.HtmlControls.HtmlInputFile File1;
    protected System.Web.UI.HtmlControls.HtmlInputHidden hdnCount;
    protected System.Web.UI.HtmlControls.HtmlTable AdminStuff;
    protected System.Web.UI.HtmlControls.HtmlTable tblHistoryz;

    /// <summary>
    /// Hold the scripts that create the two EDITOR instances; the save reads the description from
    /// form field richEdit0 and the new note from richEdit1.
    /// </summary>
    protected System.Web.UI.WebControls.Literal litRTB;
    protected System.Web.UI.WebControls.Literal litRTBNotes;

    protected System.Web.UI.WebControls.DataGrid dgNotes;
    protected System.Web.UI.WebControls.Button cmdSave;


		/// <summary>
		/// Maps null to an empty string and otherwise escapes the value with
		/// MySqlHelper.EscapeString, because every SQL statement in this class places values
		/// between single quotes; a value such as O'Neil has its quote escaped instead of ending
		/// the literal.
		/// </summary>
		private static string SqlText(string value)
		{
			if(value == null)
				return "";
			return MySql.Data.MySqlClient.MySqlHelper.EscapeString(value);
		}

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
			string sql="";
            // Character 34 is the double quote, used here to delimit the editor's initial content
            // and to strip quotes from it.
            string XChar = "" + (char)34;
            MySql.Data.MySqlClient.MySqlDataReader dr;
            clsDatabaseStuff db = new clsDatabaseStuff();


            string sqlx="";
            // Makes a click on Save run the client function rtoStore before the postback.
            cmdSave.Attributes.Add("onclick","rtoStore()");
			//************************************
            if (Request["fn"]=="deleteAttachment" && !db.IsReadOnly(Request["UserID"]))
            {
                // Runs on every request, first load or postback, whenever fn is deleteAttachment
                // and IsReadOnly returns false for UserID; it deletes the attachment row whose ID
                // is delID.
                sqlx="delete from workflow_RequestAttachments where AttachmentID = '" + SqlText(Request["delID"]) + "'";
                db.ExecuteSQL(sqlx);
            }
			//************************************
			if(!IsPostBack)
			{
				// UserID must be present, because the ToLower call below throws a
				// NullReferenceException on null.
				string UserID = Request["UserID"];
				string QID = Request["id"];
				
				// PRIVS
				//****************************
				string userlevel="";
				string userName="";
				
				// The literal user admin skips the lookup and becomes Power User, so userName
				// stays empty and no control is disabled.
				if(UserID.ToLower()=="admin")
					userlevel="Power User";
				else
				{
					// Joins user_info and workflow_users; a user missing from either table falls
					// back to Read Only with the name Guest.
					sql = "select fname,lname,userlevel from user_info,workflow_users  where user_info.userid = workflow_users.userid and  user_info.userid = '" + SqlText(UserID) + "'";
					dr = db.FillDataReader(sql);
				
					if(dr.Read())
					{
						userlevel = dr["userlevel"].ToString();
						userName = dr["fname"].ToString() + " " + dr["lname"].ToString();
					}
					else
					{
						userlevel="Read Only";
						userName="Guest";
					}

					// Read Only disables Save and User can save but not reassign, while Power
					// User, or any other level value, leaves the controls as they are.
					if(userlevel=="Read Only")
						cmdSave.Enabled=false;
					else if(userlevel=="User")
					{
						lstAssignedTo.Enabled = false;
					}
					else if(userlevel=="Power User")
					{ 
					}

					dr.Close();			
				}

				
				//*******************************				
				// POPULATE Request type Combo:
				sql = "SELECT RequestType FROM  workflow_RequestType  ORDER BY RequestType";
				dr = db.FillDataReader(sql);
				lstRequestType.DataSource = dr;
				lstRequestType.DataValueField="RequestType";
				lstRequestType.DataTextField="RequestType";
				lstRequestType.DataBind();		
				dr.Close();
                // Inserts a blank entry at index 0 after binding, so the list holds the bound rows
                // plus one.
                lstRequestType.Items.Insert( 0, "");


                //POPULATE Department COMBO:

                sql = "select distinct groupdesc from user_group ";
				dr = db.FillDataReader(sql);
				lstDepartment.DataSource = dr;
				lstDepartment.DataValueField="groupdesc";
				lstDepartment.DataTextField="groupdesc";
				lstDepartment.DataBind();		
				dr.Close();
                //*****************************

                //POPULATE Assigned To Combo:
                sql = "select concat(user_info.fname,' ',user_info.lname) as name,CASE WHEN email='' THEN ' ' ELSE email END as email from user_info,workflow_users where workflow_users.userid not like '%admin%' and workflow_users.userid not like '%guest%' and user_info.userid = workflow_users.userid";

				// Each item shows the full name as text and the email as value, and an empty email
				// becomes a single space; users whose id contains admin or guest are left out, and
				// the save writes the text to AssignedTo and the value to AssignedToEmail.
				dr = db.FillDataReader(sql);
				lstAssignedTo.DataSource = dr;
				lstAssignedTo.DataValueField="Email";
                lstAssignedTo.DataTextField = "Name";
				lstAssignedTo.DataBind();		
				dr.Close();
                // This blank entry means no assignee; cmdSave_Click treats empty text as
                // unassigned.
                lstAssignedTo.Items.Insert( 0, "");
                //*****************************


                //POPULATE Request , Attachments, Notes , status data grids
                sql="SELECT NoteID,NoteDate,NoteText,NoteAuthor  FROM workflow_RequestNotes WHERE RequestID = '" + SqlText(QID) + "' ORDER By NoteDate DESC";
				// Notes and, below, history are bound newest first.
				dr = db.FillDataReader(sql);
				dgNotes.DataSource = dr;
				dgNotes.DataBind();		
				dr.Close();
                //*****************************

                sql="SELECT HistoryID,User,HistoryDate,Action  FROM workflow_RequestHistory WHERE RequestID = '" + SqlText(QID) + "' ORDER By HistoryDate DESC";
				dr = db.FillDataReader(sql);
				dgStatus.DataSource = dr;
				dgStatus.DataBind();		
				dr.Close();
				//*****************************

				sql="SELECT * FROM workflow_RequestAttachments WHERE RequestID = '" + SqlText(QID) + "'";
				dr = db.FillDataReader(sql);


				int ctrctrl=0;

				while(dr.Read())
				{					
					// Appends one table row per attachment: a link to the stored file under
					// Attachments, and a delete icon whose onclick passes the AttachmentID to
					// confirmDeleteAttachment.
					litAttachments.Text += "<tr><td><a target=_blank href='Attachments/" +  dr["attachmentfileloc"].ToString() + "' style='COLOR:blue;TEXT-DECORATION:underline'>"  + dr["attachmentfileloc"].ToString() + "</a></td><td align=center><a href='' style='font-size:9px;color:blue;text-decoration:underline' onclick='confirmDeleteAttachment(" +  dr["attachmentID"].ToString() + ");return false' /><img border=0 src=../../Intranet/graphics/reddelete2.gif></a></td></tr>";
					ctrctrl++;

				}

				
				dr.Close();
				// The literal is still empty when no row was appended, so a no-attachments message
				// takes its place.
				if(litAttachments.Text=="")
					litAttachments.Text = "<font style='font-family:arial;font-size:11px'>No Attachments have been added.";
				//******** GET THE EXISTING RECORD:

				sql="SELECT * FROM workflow_Request WHERE RequestID = '" +  SqlText(QID) + "'";
				dr = db.FillDataReader(sql);
				// The page expects one matching row; with none, the column reads below throw.
				dr.Read();

				hdnOrigStatus.Text = dr["Status"].ToString();
				hdnOrigAssignee.Text = dr["AssignedTo"].ToString();
				hdnRequestorEmail.Text = dr["RequestorEmail"].ToString();
    				lblRequestID.Text = dr["RequestID"].ToString();
				lblRequestor.Text = dr["Requestor"].ToString();
                // A plain User may save only when the stored AssignedTo equals their first and
                // last name joined by a space, as built above.
                if (userlevel == "User" && hdnOrigAssignee.Text != userName)
                    cmdSave.Enabled = false;
		
				// The format {0:d} gives the short date pattern of the current culture.
				lblRequestDate.Text = string.Format("{0:d}",Convert.ToDateTime(dr["RequestDate"]));
				DateTime dtREQDate	= Convert.ToDateTime(dr["DeploymentDate"]);
		
				// Built as month-day-year without zero padding: month 3 and day 7 give 3-7-
				// followed by the year, which DateInput gets as its initial value.
				string REQDUEDATE = dtREQDate.Month.ToString() + "-" + dtREQDate.Day.ToString() + "-" + dtREQDate.Year.ToString();
		
				litReqDueDate.Text = "DateInput('reqduedate', true, 'MM-DD-YYYY','" + REQDUEDATE + "')";


				// select request type
				lstRequestType.SelectedIndex=-1;
				try{
					// FindByText returns null when no item matches, and the empty catch absorbs
					// the resulting exception, so an unknown stored type leaves the list without a
					// selection.
					lstRequestType.Items.FindByText(dr["RequestType"].ToString()).Selected=true;
				}catch(Exception) {}

				lblRequestor.Text = dr["Requestor"].ToString();
				txtSubject.Text = dr["Subject"].ToString();
				
				// The description loses carriage returns and line feeds, has its double quotes
				// turned into single quotes and is JavaScript-encoded, so that it can sit between
				// double quotes as editor1's initial content.
				litRTB.Text = "var editor1 = new EDITOR(535,'white',70);editor1.create(" + XChar + System.Web.HttpUtility.JavaScriptStringEncode(dr["Description"].ToString().Replace("\r","").Replace("\n","").Replace(XChar,"'")) + XChar + ");";
				// The notes editor starts empty; the save stores a note only when richEdit1 is not
				// empty.
				litRTBNotes.Text = "var editor2 = new EDITOR(660,'white',325);editor2.create(" + XChar + XChar + ");";
					

				try{
					lstPriority.Items.FindByText(dr["Priority"].ToString()).Selected=true;
				}catch(Exception) {}
		
				try{
					lstAssignedTo.Items.FindByText(dr["AssignedTo"].ToString()).Selected=true;
				}catch(Exception) {}

				try{
					lstDepartment.Items.FindByText(dr["Department"].ToString()).Selected=true;
				}catch(Exception) {}


				try{
					// Status is matched by value, while the other lists match by text; the save
					// writes this value back to Status.
					lstStatus.Items.FindByValue(dr["Status"].ToString()).Selected=true;
				}catch(Exception) {}		


			}
		}


        #region Web Form Designer generated code
        /// <summary>
        /// InitializeComponent wires the Save click and Page_Load before base.OnInit runs.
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



		/// <summary>
		/// Applies the posted edits in this order: permission checks, status promotion, uploads,
		/// note, record update, then notifications judged against the hidden labels.
		/// </summary>
		private void cmdSave_Click(object sender, System.EventArgs e)
		{

			// GET Notification EMAILS:
			string sql = "";
			clsDatabaseStuff db = new clsDatabaseStuff();
            MySql.Data.MySqlClient.MySqlDataReader dr;

			//************************************
			string userName = Request["UserID"];
			// Returns without writing the closing script when IsReadOnly is true for the posted
			// UserID.
			if (db.IsReadOnly(userName)) return;
			string QID = Request["id"];
			string XChar = "" + (char)34;
			string XChar2 = "" + (char)39;

			string emstat;
			// emstat carries the chosen status text into the status-change comparison and mail.
			emstat = lstStatus.SelectedItem.Text;

			//******************************
			//Get Email address for attachments:
			sql="select concat(user_info.fname,' ',user_info.lname) as name,email from user_info,workflow_users where user_info.userid = workflow_users.userid and workflow_users.userid = '" + SqlText(userName) + "'";
			dr = db.FillDataReader(sql);
			dr.Read();
			string fullname="None";
			string myEmail="none@none.com";
			// If no user row exists, Read returned false and the indexing throws, so fullname
			// becomes Not Found.
			try
			{
			fullname = dr["name"].ToString();
			myEmail = dr["email"].ToString();
			} catch(Exception)
			{
				fullname = "Not Found" ;
				myEmail = "none@none.com";
			}
			dr.Close();
			// Stops before any change when IsUserNotAssignee returns true for this user, request
			// and full name.
			if (db.IsUserNotAssignee(userName, QID, fullname)) return;


            bool assignedSomeone = false;
            if (lstAssignedTo.SelectedItem.Text != "") assignedSomeone = true;

            // Choosing an assignee while the status is Open promotes the status to Assigned, in
            // both emstat and the list, so the update and the requestor mail both see Assigned.
            if ((assignedSomeone) && (lstStatus.SelectedItem.Text == "Open"))
            {
                emstat = "Assigned";
                lstStatus.SelectedIndex = -1;
                lstStatus.Items.FindByText("Assigned").Selected = true;
            }

			//History date:
			string histdte;
			histdte =  DateTime.Now.ToString();


			//*****************************
			// UPLOAD ALL ATTACHMENTS

			int ibx;
			// Looks for controls named FileName1 to FileName15; for a slot that is not on the
			// page, FindControl returns null and the access throws, which the outer catch skips.
			for(ibx=1 ; ibx <= 15 ; ibx++)
			{


				try {
				// Get the HtmlInputFile control.
					System.Web.UI.HtmlControls.HtmlInputFile oFile = (System.Web.UI.HtmlControls.HtmlInputFile) this.Page.FindControl("FileName" + ibx);
             

					// Get the PostedFile object.
					string contentType = oFile.PostedFile.ContentType;
					// An input left empty posts an empty file name with the octet-stream type, and
					// such a slot is left alone.
					if (contentType == "application/octet-stream" && oFile.PostedFile.FileName == "")
					{
					}
					else
					{
						// Keeps only the name part of the posted path and trims trailing dots and
						// spaces before the executable check.
						string fileName = System.IO.Path.GetFileName(oFile.PostedFile.FileName).TrimEnd('.', ' ');
						// Files that clsUploads.IsServerExecutable flags are skipped, with no file
						// saved and no row written.
						if (clsUploads.IsServerExecutable(fileName))
							continue;
						// A 32-hex-digit GUID prefix keeps stored names distinct, so two uploads
						// named report.pdf become two files; the prefixed name goes into
						// AttachmentFileLoc and is the link text on load.
						fileName = Guid.NewGuid().ToString("N") + "_" + fileName;
						string strFilePath = Server.MapPath("Attachments/" + fileName);
                    
						// Save the uploaded file.
						oFile.PostedFile.SaveAs(strFilePath);
						//************CREATE THE REQUEST FOR SUBMISSION OF ATTACHMENT:

						sql="INSERT INTO workflow_RequestAttachments(RequestID,AttachmentFileLoc) VALUES('" + SqlText(QID) + "','" + SqlText(fileName) + "')";	
						// A failed insert is caught and its message dropped, so the file saved
						// above stays without an attachment row.
						try
						{
							db.ExecuteSQL(sql);
						}			
						catch (Exception h)
						{
							string mx = h.Message;
						}
					}

				} 
				catch (Exception e2)
				{
					string ert = e2.Message;
				} 
			}

			//*****************************

	
			// SAVE NOTES:
			if(Request["richEdit1"].ToString() != "")
			{					
				// Removes double quotes from the note before escaping; the date comes from the
				// database's now() and the author is the resolved full name.
				sql="insert into workflow_RequestNotes(RequestID,NoteDate,NoteText,NoteAuthor) values('" + SqlText(QID) + "',now(),'" +  SqlText(Request["richEdit1"].ToString().Replace(XChar,"")) +"','" + SqlText(fullname) +"')";
				db.ExecuteSQL(sql);
			}


			// SAVE THE RECORD:
			DateTime dtREQDate	= Convert.ToDateTime(Request["reqduedate"]);
		
			// Reassembled as year-month-day for DeploymentDate: month 3 and day 7 give the year
			// followed by -3-7.
			string REQDUEDATE = dtREQDate.Year.ToString() + "-" + dtREQDate.Month.ToString() + "-" + dtREQDate.Day.ToString();

			//WHEN DATE
			//*******************************
			sql="UPDATE workflow_request SET RequestType='" + SqlText(lstRequestType.SelectedItem.Text) + "',Department='" + SqlText(lstDepartment.SelectedItem.Text) + "', Requestor='" + SqlText(lblRequestor.Text) + "', DeploymentDate='" + REQDUEDATE + "', AssignedTo='" + SqlText(lstAssignedTo.SelectedItem.Text) + "',"
				+ "Priority='" + SqlText(lstPriority.SelectedItem.Text) + "', Status='" +  SqlText(lstStatus.SelectedItem.Value) + "',Subject='" + SqlText(txtSubject.Text) + "', Description='" + SqlText(Request["richEdit0"].ToString()) + "'," +
				" AssignedToEmail='" + SqlText(lstAssignedTo.SelectedItem.Value) + "',RequestorEmail='" + SqlText(hdnRequestorEmail.Text) + "'"+
				"  WHERE RequestID = '" + SqlText(QID) + "'";
			// Requestor and RequestorEmail are written back from labels, while AssignedTo gets the
			// chosen name and AssignedToEmail its value.
			db.ExecuteSQL(sql);
			//******************************

			//************************
			// NOTIFY Assigned
			//************************

			if(hdnOrigAssignee.Text != lstAssignedTo.SelectedItem.Text )
			{
				// Mails the selected assignee whenever the chosen name differs from the one
				// loaded, including a switch to the blank entry, whose empty value then becomes
				// the recipient.
				System.Web.Mail.MailMessage objMail = new System.Web.Mail.MailMessage();

				objMail.From = "WorkFlowApp@intranet.example";
				String sTo = lstAssignedTo.SelectedItem.Value;
            
				objMail.To = sTo;
				objMail.Cc = "";

				objMail.Subject = "WorkFlow Issue No:" + lblRequestID.Text +" has been assigned.";
				objMail.Body = "<font size=2 face=arial>WorkFlow issue #" + lblRequestID.Text +" has been assigned.</font><br><table width=100% border=0 bgcolor=#f6f6f6 cellspacing=0 cellpadding=3 style='font-family:arial;font-size:12px;border-top:1px solid black;border-right:1px solid black;border-left:1px solid black;border-bottom:1px solid black;'><tr><td colspan=2 bgcolor=navy><font color=white size=2 face=arial><b>Request Details</font></b></td></tr><tr><td style='border-bottom:1px outset;border-right:1px outset' width=70>Subject:</td><td style='border-bottom:1px outset' width=80%>" + txtSubject.Text + "</td> </tr><tr><td valign=top style='border-right:1px outset;border-bottom:1px outset'>Description:</td><td style='border-bottom:1px outset'>" + Request["richEdit0"].ToString().Replace("'", "''") + "</td></tr></table><br><br>";
				System.Web.Mail.SmtpMail.SmtpServer = "localhost";
			
				objMail.BodyFormat = System.Web.Mail.MailFormat.Html;
				// A send failure is swallowed, so the history row below is written whether or not
				// the mail went out.
				try
				{
					int px;
					for(px=0 ; px <1000 ; px++ )
					{}
					System.Web.Mail.SmtpMail.Send(objMail);
				}
				catch(Exception ed) 
				{
				};

				// Send the message.

				//************ RECORD AUTO HISTORY
				sql="INSERT INTO workflow_RequestHistory(RequestID,HistoryDate,Action,ActionResult,User) " +
					" VALUES('" + SqlText(QID) + "',now(),'Assigned To " + SqlText(lstAssignedTo.SelectedItem.Text) +"','','" + SqlText(fullname) +"')";
				// The history action names the new assignee, and the user column gets the saving
				// user's full name.
				db.ExecuteSQL(sql);





			}


			//************************
			// NOTIFY Requestor:
			//************************
		
			if (hdnOrigStatus.Text != emstat)
			{
				// Compares the loaded status with emstat, so an Open-to-Assigned promotion counts
				// as a change and mails the requestor.
				System.Web.Mail.MailMessage objMail = new System.Web.Mail.MailMessage();

				objMail.From = "WorkFlowApp@intranet.example";
				String sTo = hdnRequestorEmail.Text;
            
				objMail.To = sTo;
				objMail.Cc = "";

				objMail.Subject = "WorkFlow Issue No:" + lblRequestID.Text +" has changed status";
				objMail.Body = "<font size=2 face=arial>WorkFlow issue #" + lblRequestID.Text +" has changed status from <b>" + hdnOrigStatus.Text + "</b> to: <b>" + emstat + "<br></b></font><br><table width=100% border=0 bgcolor=#f6f6f6 cellspacing=0 cellpadding=3 style='font-family:arial;font-size:12px;border-top:1px solid black;border-right:1px solid black;border-left:1px solid black;border-bottom:1px solid black;'><tr><td colspan=2 bgcolor=navy><font color=white size=2 face=arial><b>Request Details</font></b></td></tr><tr><td style='border-bottom:1px outset;border-right:1px outset' width=70>Subject:</td><td style='border-bottom:1px outset' width=80%>" + txtSubject.Text + "</td> </tr><tr><td valign=top style='border-bottom:1px outset;border-right:1px outset'>Description:</td><td style='border-bottom:1px outset'>" + Request["richEdit0"].ToString().Replace("'", "''") + "</td></tr></table><br><br>";
				System.Web.Mail.SmtpMail.SmtpServer = "localhost";
			
				objMail.BodyFormat = System.Web.Mail.MailFormat.Html;
				try
				{
					int px;
					for(px=0 ; px <1000 ; px++ )
					{}
					System.Web.Mail.SmtpMail.Send(objMail);
				}
				catch(Exception ed) 
				{};

				// Send the message.


				//************ RECORD AUTO HISTORY
				sql="INSERT INTO workflow_RequestHistory(RequestID,HistoryDate,Action,ActionResult,User) " +
					" VALUES('" + SqlText(QID) + "',now(),'Changed Status To " + SqlText(lstStatus.SelectedItem.Text) +"','','" + SqlText(fullname) +"')";
				// The action text reads the list, which after a promotion shows Assigned.
				db.ExecuteSQL(sql);

			}

			//**************************
			// NOTIFY ALL IF NEW NOTES:
			if(Request["richEdit1"].ToString().Trim() != "")
			{
				System.Web.Mail.MailMessage objMail = new System.Web.Mail.MailMessage();


				objMail.From = "WorkFlowApp@intranet.example";
				// Joins the requestor and assignee addresses with a comma; with no assignee the
				// value is empty and the list ends in a trailing comma.
				String sTo = hdnRequestorEmail.Text +"," + lstAssignedTo.SelectedItem.Value;
            
				objMail.To = sTo;
				objMail.Cc = "";

				objMail.Subject = "A New note has been added for WorkFlow Issue No:" + lblRequestID.Text +".";
				// This body strips double quotes from the description and note and doubles their
				// single quotes.
				objMail.Body = "<br><table width=100% border=0 bgcolor=#f6f6f6 cellspacing=0 cellpadding=3 style='font-family:arial;font-size:12px;border-top:1px solid black;border-right:1px solid black;border-left:1px solid black;border-bottom:1px solid black;'><tr><td colspan=2 bgcolor=navy><font color=white size=2 face=arial><b>Request Details</font></b></td></tr><tr><td style='border-bottom:1px outset;border-right:1px outset' width=70>Subject:</td><td style='border-bottom:1px outset' width=80%>" + txtSubject.Text + "</td> </tr><tr><td valign=top style='border-right:1px outset'>Description:</td><td style='border-bottom:1px outset'>" + Request["richEdit0"].ToString().Replace(XChar2,"''").Replace(XChar,"") + "</td></tr><tr><td valign=top style='border-bottom:1px outset;border-right:1px outset'>New Note:</td><td style='border-bottom:1px outset' style='border-bottom:1px outset'>" + Request["richEdit1"].ToString().Replace(XChar2,"''").Replace(XChar,"") + "</td></tr></table><br><br>";
				System.Web.Mail.SmtpMail.SmtpServer = "localhost";
			
				objMail.BodyFormat = System.Web.Mail.MailFormat.Html;
				try
				{
					int px;
					for(px=0 ; px <1000 ; px++ )
					{}
					System.Web.Mail.SmtpMail.Send(objMail);

				}
				catch(Exception ed) 
				{};
				// Send the message.
		
				
			}


       // Reached only when neither early return fired; reloads the opener's fr_modAppRequest frame
       // with the userid URL-encoded and then JavaScript-encoded, and closes the dialog.
       Response.Write("<script>opener.document.frames['fr_modAppRequest'].location.href='/Intranet/modAppRequest.aspx?userid=" + System.Web.HttpUtility.JavaScriptStringEncode(System.Web.HttpUtility.UrlEncode(Request["userid"])) + "';window.close()</script>");

		}
	}
}
