/*
 * Edits one project record in a popup dialog. On the first load, Page_Load works out the caller's
 * user level, fills the lookup lists, notes, history, team and attachment listings from MySQL, and
 * loads the project row into the controls. It also keeps the original owner, status and requestor
 * email in hidden labels and stores the user level in ViewState. Any request carrying
 * fn=deleteAttachment or fn=deleteTeam first removes that row, unless the user is Read Only.
 * cmdSave_Click stores uploads, team members, a new note and the edited fields, logs owner and
 * status changes, mails the note, then refreshes the opener frame and closes the window.
 */
namespace Intranet
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using MySql.Data.MySqlClient;

	/// <summary>
	///		Summary description for dlgPMEditProject.
	/// </summary>
	public class dlgPMEditProject1 : System.Web.UI.Page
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
		/// These four hidden labels keep values read on the first load; Label.Text persists through
		/// ViewState, so cmdSave_Click can compare the posted choices against them.
		/// </summary>
		protected System.Web.UI.WebControls.Label hdnOrigStatus;
		protected System.Web.UI.WebControls.Label hdnOrigAssignee;
		protected System.Web.UI.WebControls.Label hdnRequestorEmail;
		protected System.Web.UI.WebControls.Label hdnAssignedToEmail;
		protected System.Web.UI.WebControls.Literal litJSDueDates;
		protected System.Web.UI.WebControls.Literal litAttachments;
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
		protected System.Web.UI.WebControls.Label lblProjectStatus;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hdnTab;
		/// <summary>
		/// The posted value is one more than the number of lstTeamN fields to read on save.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlInputHidden hdnTeamCount;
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
		protected System.Web.UI.HtmlControls.HtmlTableRow rwEstimatedTime;
		protected System.Web.UI.WebControls.TextBox txtDependencies;
		protected System.Web.UI.WebControls.TextBox txtCategory;
		protected System.Web.UI.WebControls.Literal litTeam;

		private void Page_Load(object sender, System.EventArgs e)
		{
			string strSQL            = "";
			// A double-quote character, used to wrap the description as a JavaScript string
			// literal in the emitted script.
			string strQuote          = "" + (char)(34);  //"

			MySqlDataReader dr;
			clsDatabaseStuff global = new clsDatabaseStuff();

			// Save runs the client-side rtoStore() before the postback is sent.
			cmdSave.Attributes.Add("onclick","rtoStore()");

			// Both deletes run on every request, postback or not, and before the listings are
			// built, so a deleted row no longer appears. A non-numeric delID becomes NULL, and "=
			// NULL" matches no row.
			if (Request["fn"] == "deleteAttachment" && global.PMUserLevel(Request["UserID"]) != "Read Only")
			{
				strSQL = "delete from pm_projectattachment where AttachmentID = " + SqlNumber(Request["delID"]);
				global.ExecuteSQL(strSQL);
			}

			if (Request["fn"] == "deleteTeam" && global.PMUserLevel(Request["UserID"]) != "Read Only")
			{
				strSQL = "delete from pm_team where TeamID = " + SqlNumber(Request["delID"]);
				global.ExecuteSQL(strSQL);
			}

			if (!IsPostBack)
			{

				string _userid	 = Request["UserID"];
				string _pid		 = Request["id"];
				string _usertype = "";
				string _username = "";

                // The admin user, in any letter case, becomes a Power User without a lookup, and
                // its _username stays empty.
                if (_userid.ToLower() == "admin") _usertype = "Power User";
                else
                {
                    strSQL = "select fname,lname,userlevel from user_info,pm_users  where user_info.userid = pm_users.userid and  user_info.userid = '" + SqlText(_userid) + "'";
					dr = global.FillDataReader(strSQL);
					// A user with no pm_users row falls back to Read Only and the name Guest.
					if (dr.Read())
					{
						_usertype = dr["userlevel"].ToString();
						_username = dr["fname"].ToString() + " " + dr["lname"].ToString();
					}
					else
					{
						_usertype = "Read Only";
						_username = "Guest";
					}
					// Read Only loses Save and the project list, and User loses the project and
					// assignee lists; Power User keeps every control.
					if (_usertype == "Read Only")
					{
						cmdSave.Enabled    = false;
						lstProject.Enabled = false;
					}
					else if (_usertype == "User")
					{
						lstProject.Enabled = false;
						lstAssignedTo.Enabled = false;
					}
					else if (_usertype == "Power User")
					{
					}
					dr.Close();
				}

                // cmdSave_Click does not read this value; it looks the level up again through
                // PMUserLevel.
                ViewState["usertype"] = _usertype;

				strSQL = "SELECT ID as ReqID,RequestType FROM  workflow_RequestType  ORDER BY RequestType";
				dr = global.FillDataReader(strSQL);
				lstRequestType.DataSource = dr;
				lstRequestType.DataValueField = "ReqID";
				lstRequestType.DataTextField = "RequestType";
				lstRequestType.DataBind();
				dr.Close();
				// The blank first item is what remains shown when the stored project type matches
				// no item text.
				lstRequestType.Items.Insert(0,"");

				strSQL = "select clientid,clientname from pm_client order by ClientName";
				dr = global.FillDataReader(strSQL);
				lstDepartment.DataSource = dr;
				lstDepartment.DataValueField = "clientid";
				lstDepartment.DataTextField  = "clientname";
				lstDepartment.DataBind();
				dr.Close();

				// Assignee items carry the email as value and the full name as text; an empty
				// email becomes a single space. Save stores the text as Owner and mails the value.
				strSQL = "select concat(user_info.fname,' ',user_info.lname) as name,CASE WHEN email='' THEN ' ' ELSE email END as email from user_info,pm_users where pm_users.userid not like '%admin%' and pm_users.userid not like '%guest%' and user_info.userid = pm_users.userid";
				dr = global.FillDataReader(strSQL);
				lstAssignedTo.DataSource = dr;
				lstAssignedTo.DataValueField = "Email";
				lstAssignedTo.DataTextField  = "Name";
				lstAssignedTo.DataBind();
				dr.Close();
				lstAssignedTo.Items.Insert(0,"");
				
				strSQL = "SELECT NoteID,NoteDate,NoteText,NoteAuthor  FROM pm_projectNotes WHERE ProjectID = " + SqlNumber(_pid) + " ORDER By NoteDate DESC";
				dr = global.FillDataReader(strSQL);
				dgNotes.DataSource = dr;
				dgNotes.DataBind();
				dr.Close();

				strSQL = "SELECT HistoryID,User,HistoryDate,Action  FROM pm_projectHistory WHERE ProjectID = " + SqlNumber(_pid) + " ORDER By HistoryDate DESC";
				dr = global.FillDataReader(strSQL);
				dgStatus.DataSource = dr;
				dgStatus.DataBind();
				dr.Close();

				strSQL = "SELECT * FROM pm_team WHERE ProjectID = " + SqlNumber(_pid);
				dr = global.FillDataReader(strSQL);
				litTeam.Text = "";
				while (dr.Read())
				{
					// Team names are HTML-encoded, and each row hands its TeamID to the
					// client-side confirmDeleteTeam.
					litTeam.Text = litTeam.Text + "<tr><td>" + HttpUtility.HtmlEncode(dr["Name"].ToString()) + "</td><td align=center><a href='' style='font-size:9px;color:blue;text-decoration:underline' onclick='confirmDeleteTeam(" + dr["TeamID"].ToString() + ");return false' /><img border=0 src=graphics/reddelete2.gif></a></td></tr>";

				}
				dr.Close();

				// With no team rows, a plain message replaces the table rows.
				if (litTeam.Text == "") litTeam.Text = "<font style='font-family:arial;font-size:11px'>No Team Members have been assigned.";


				strSQL = "SELECT * FROM pm_projectattachment WHERE ProjectID = " + SqlNumber(_pid);
				dr = global.FillDataReader(strSQL);
				int cnt=0;
				while (dr.Read())
				{
					// The stored file name is URL-path-encoded for the link target, then
					// HTML-encoded along with the visible text.
					litAttachments.Text=litAttachments.Text + "<tr><td><a target=_blank href='/Intranet/Attachments/" + HttpUtility.HtmlEncode(HttpUtility.UrlPathEncode(dr["attachmentloc"].ToString())) + "' style='COLOR:blue;TEXT-DECORATION:underline'>" + HttpUtility.HtmlEncode(dr["attachmentloc"].ToString()) + "</a></td><td align=center><a href='' style='font-size:9px;color:blue;text-decoration:underline' onclick='confirmDeleteAttachment(" + dr["attachmentID"].ToString() + ");return false' /><img border=0 src=../../Intranet/graphics/reddelete2.gif></a></td></tr>";
					cnt++;
				}
				dr.Close();

				if (litAttachments.Text == "") litAttachments.Text = "<font style='font-family:arial;font-size:11px'>No Attachments have been added.";

				// Reads the single project row; the values copied into the hidden labels are the
				// baseline for the change history written on save.
				strSQL = "SELECT * FROM pm_project WHERE ProjectID = " + SqlNumber(_pid);
				dr = global.FillDataReader(strSQL);
				dr.Read();

				hdnOrigStatus.Text   = dr["Status"].ToString();
				hdnOrigAssignee.Text = dr["Owner"].ToString();
				hdnRequestorEmail.Text = dr["RequestorEmail"].ToString();
				txtCategory.Text = dr["Category"].ToString();

				lblRequestID.Text = dr["ProjectID"].ToString();
				lblRequestor.Text = dr["requestor"].ToString();



				// A User may save only a project whose Owner equals their full name; cmdSave_Click
				// repeats this check on the server.
				if (_usertype == "User" && hdnOrigAssignee.Text != _username) cmdSave.Enabled = false;

				lblRequestDate.Text = String.Format("{0:d}",Convert.ToDateTime(dr["StartDate"]));

				DateTime TheDate = Convert.ToDateTime(dr["DueDate"]);
				// Month and day are not zero-padded, so a single-digit month appears as one digit
				// even though the DateInput format says MM-DD-YYYY.
				string dtgo      = TheDate.Month.ToString() + "-" + TheDate.Day.ToString() + "-" + TheDate.Year.ToString();
				litReqDueDate.Text="DateInput('reqduedate', true, 'MM-DD-YYYY','" + dtgo + "')";


				lstRequestType.SelectedIndex = -1;
				try
				{
					// FindByText returns null when no item matches, so setting Selected throws;
					// the catch leaves the list with nothing selected.
					lstRequestType.Items.FindByText(dr["ProjectType"].ToString()).Selected = true;
				}
				catch(Exception) {}

				txtSubject.Text = dr["ProjectName"].ToString();


				// The description loses CR and LF, has its double quotes turned into single
				// quotes, and is JavaScript-encoded before being quoted into editor1.create.
				litRTB.Text = "var editor1 = new EDITOR(535,'white',160);" +
				"editor1.create(" + strQuote + HttpUtility.JavaScriptStringEncode(dr["Description"].ToString().Replace("\r","").Replace("\n","").Replace(strQuote,"'")) + strQuote + ");";


				// The second editor always starts empty.
				litRTBNotes.Text = "var editor2 = new EDITOR(680,'white',395);" +
				"editor2.create(" + strQuote + strQuote + ");";

				try
				{
					// Owner holds a display name, so it is matched against item text. ClientID and
					// Status below are matched against item values.
					lstAssignedTo.Items.FindByText(dr["Owner"].ToString()).Selected = true;
				}
				catch(Exception) {}
				try
				{
					lstDepartment.Items.FindByValue(dr["ClientID"].ToString()).Selected = true;
				}
				catch(Exception) {}
				try
				{
					lstStatus.Items.FindByValue(dr["Status"].ToString()).Selected = true;
				}
				catch(Exception) {}

					dr.Close();


					// Averages the Status of the workflow requests linked to this project,
					// converted to a signed integer; for example, 50 and 100 give 75, shown as
					// "75%". With no linked rows AVG is NULL, which reads as an empty string, so
					// the editable status list is shown instead.
					strSQL = "select convert(AVG(workflow_request.Status),signed) As Status from workflow_request where projectid  = " + SqlNumber(_pid);
					dr = global.FillDataReader(strSQL);
					dr.Read();

					string strTemp = dr["Status"].ToString();

					dr.Close();

					if (strTemp == "") 
					{
						lstStatus.Visible = true;
						lblProjectStatus.Visible = false;
					}
					else
					{

					lstStatus.Visible = false;
					lblProjectStatus.Visible = true;
					lblProjectStatus.Text = strTemp + "%";

					}

			}



			// Runs on every request, so after a postback the posted hdnTab restores the tab;
			// "Team" calls setTime().
			if (Request["hdnTab"] == "Attachments") litSetTab.Text = "<script>setTabAttachments()</script>";
				else if (Request["hdnTab"] == "Team") litSetTab.Text = "<script>setTime()</script>";

		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs first so the Load and Click handlers are attached before
			// the base initialisation.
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

		private void cmdSave_Click(object sender, System.EventArgs e)
		{
			string strSQL	    = "";
			clsDatabaseStuff global      = new clsDatabaseStuff();
			MySqlDataReader dr;
			// The level is looked up again from UserID in the request; Read Only stops before any
			// upload or write.
			string _usertype = global.PMUserLevel(Request["UserID"]);
			if (_usertype == "Read Only") return;

			string	_userid		= Request["UserID"];
			string	_pid		= Request["id"];
			string strquote     = "" + (char)(34);  //"
			// Single and double quote characters, which are stripped from the note and altered in
			// the mail body.
			string strSquote    = "" + (char)(39);  //'
			string strXquote    = "" + (char)(34);  //"

			string _username    = "None";
			string _useremail   = "none@none.com";

			strSQL = "select concat(user_info.fname,' ',user_info.lname) as name,email from user_info  where userid = '" + SqlText(_userid) +"'";

			dr = global.FillDataReader(strSQL);
			dr.Read();

			// If no user row exists, Read returned false and the column access throws, so the name
			// becomes "Not Found".
			try
			{
				_username  = dr["name"].ToString();
			    _useremail = dr["email"].ToString();
			}
			catch (Exception)
			{
				_username="Not Found";
				_useremail="none@none.com";
			}
			dr.Close();
			// a User saves only a project he owns, as the page enables Save for its owner alone
			if (_usertype == "User")
			{
				// Owner is compared with the full name, matching how Save stores Owner from the
				// assignee item text.
				dr = global.FillDataReader("select Owner from pm_project where ProjectID = @ProjectID", new MySqlParameter("@ProjectID", _pid));
				bool isOwner = dr.Read() && dr["Owner"].ToString() == _username;
				dr.Close();
				if (!isOwner) return;
			}

			string currentdate = DateTime.Now.ToString();

			int i;
			// Tries inputs FileName1 to FileName15; a missing control gives null, and the
			// resulting exception is caught, so that slot is skipped.
			for (i=1;i<=15;i++)
			{
				try
				{
					HtmlInputFile t;

					t = (HtmlInputFile)this.Page.FindControl("FileName" + i);           
					string ctype = t.PostedFile.ContentType;

					// An input left empty posts a blank file name with the octet-stream content
					// type.
					if (ctype == "application/octet-stream" && t.PostedFile.FileName == "")
					{
						//If a file does not exist then just ignore it.
					}
					else
					{

						// The client path is reduced to a bare name, with trailing dots and spaces
						// removed, before the executable check; names it flags are skipped.
						string filename = System.IO.Path.GetFileName(t.PostedFile.FileName).TrimEnd('.', ' ');
						if(clsUploads.IsServerExecutable(filename))
						{
							continue;
						}
						// A 32-hex-digit GUID prefix plus an underscore keeps uploads with the
						// same name from overwriting each other; the listing shows this full
						// stored name.
						filename = Guid.NewGuid().ToString("N") + "_" + filename;

						string filePath = Server.MapPath("Attachments/" + filename);

						t.PostedFile.SaveAs(filePath);

						// If the insert fails, the saved file stays on disk with no attachment
						// row.
						strSQL = "INSERT INTO pm_projectAttachment(ProjectID,AttachmentLoc) VALUES('" + SqlText(_pid) + "','" + SqlText(filename)  + "')";
						try{global.ExecuteSQL(strSQL);}
						catch (Exception e1)
						{
							string e2 = e1.Message;
						}
					}
				}
				catch (Exception ex)
				{
					string strError = ex.Message;
				}
			} 

				// For example, a count of 4 reads lstTeam1 to lstTeam3, while 1 or less reads
				// none. A non-numeric count throws FormatException.
				for (int x=1;x<=Convert.ToInt16(hdnTeamCount.Value)-1;x++)
				{
					if (Request["lstTeam" + x] != null && Request["lstTeam" + x] != "")
					{
						strSQL = "Insert into pm_team(ProjectID,Name) Values(" + SqlNumber(_pid) + ",'" + SqlText(Request["lstTeam" + x]) + "')";
						// Insert failures for single team members are ignored, and the loop goes
						// on.
						try {global.ExecuteSQL(strSQL);}
						catch (Exception) {}
					}
				}


			   // The note is stored with its quote characters removed and the current user as
			   // author.
			   if (Request["richEdit1"].ToString() != "")
				{
				strSQL = "insert into pm_projectnotes(ProjectID,NoteDate,NoteText,NoteAuthor) values(" + SqlNumber(_pid) + ",now(),'" + SqlText(Request["richEdit1"].ToString().Replace(strSquote,"").Replace(strXquote,"")) + "','" + SqlText(_username) +  "')";
				global.ExecuteSQL(strSQL);
				}

				// The posted date is parsed with the server culture and rewritten as
				// year-month-day for MySQL.
				DateTime DueDate = Convert.ToDateTime(Request["reqduedate"]);
				string dtString = DueDate.Year.ToString() + "-" + DueDate.Month.ToString() + "-" + DueDate.Day.ToString();


				// One UPDATE writes every edited field. ProjectType and Owner are stored as item
				// text, ClientID and Status as item values, and single quotes are stripped from
				// the category, name and description.
				strSQL = "UPDATE pm_project SET Category='" + SqlText(txtCategory.Text.Replace("'",""))  + "',ProjectType='" + SqlText(lstRequestType.SelectedItem.Text) + 
				         "',ClientID=" + SqlNumber(lstDepartment.SelectedItem.Value) + ", Owner='" + SqlText(lstAssignedTo.SelectedItem.Text) + "'," +
				         "DueDate='" + dtString  + "', Status='" + SqlText(lstStatus.SelectedItem.Value) + "',ProjectName='" + SqlText(txtSubject.Text.Replace("'","")) +       
				         "', Description='" + SqlText(Request["richEdit0"].ToString().Replace("'","")) + "', RequestorEmail='" + SqlText(hdnRequestorEmail.Text) + "'" + 
						  "  WHERE ProjectID = " + SqlNumber(_pid);
				global.ExecuteSQL(strSQL);

				// A history row is added only when the chosen owner's name differs from the one
				// loaded on the first request.
				if (hdnOrigAssignee.Text != lstAssignedTo.SelectedItem.Text)
				{
					strSQL="INSERT INTO pm_projecthistory(ProjectID,HistoryDate,Action,ActionResult,User) " +
							" VALUES(" + SqlNumber(_pid) + ",now(),'Assigned To " + SqlText(lstAssignedTo.SelectedItem.Text) + "','','" + SqlText(_username) + "')";
					global.ExecuteSQL(strSQL);
				}

				// The chosen status text loses its "%" before the comparison. For example, a
				// stored "50" and chosen text "50%" compare equal, so no row is written.
				if (hdnOrigStatus.Text != lstStatus.SelectedItem.Text.Replace("%",""))
				{
				strSQL="INSERT INTO pm_projecthistory(ProjectID,HistoryDate,Action,ActionResult,User) " +
						" VALUES(" + SqlNumber(_pid) + ",now(),'Changed Status To " + SqlText(lstStatus.SelectedItem.Text) + "','','" + SqlText(_username) + "')";
			

				global.ExecuteSQL(strSQL);
				}


			// The mail test trims the note while the insert test does not, so a whitespace-only
			// note is stored but not mailed.
			if (Request["richEdit1"].ToString().Trim() != "")
			{
				System.Web.Mail.MailMessage oMsg = new System.Web.Mail.MailMessage();
				oMsg.From = "projects@dashboard.example";
				// Recipients are the requestor email and the chosen assignee's email value; the
				// blank assignee item adds an empty address.
				string to = hdnRequestorEmail.Text + "," + lstAssignedTo.SelectedItem.Value;
				oMsg.To = to;
				oMsg.Cc = "";        
				oMsg.Subject = "A New note has been added for WorkFlow Issue No:" + lblRequestID.Text + ".";
						// In the body, single quotes are doubled and double quotes removed from
						// the description and note.
						oMsg.Body = "<br>" + 
					"<table width=100% border=0 bgcolor=#f6f6f6 cellspacing=0 cellpadding=3 style='font-family:arial;font-size:12px;border-top:1px solid black;border-right:1px solid black;border-left:1px solid black;border-bottom:1px solid black;'>" + 
					"<tr><td colspan=2 bgcolor=navy><font color=white size=2 face=arial><b>Request Details</font></b></td></tr>" + 
					"<tr><td style='border-bottom:1px outset;border-right:1px outset' width=70>Subject:</td><td style='border-bottom:1px outset' width=80%>" +  txtSubject.Text + "</td> </tr>" +  
					"<tr><td valign=top style='border-right:1px outset'>Description:</td><td style='border-bottom:1px outset'>" +  Request["richEdit0"].ToString().Replace(strSquote,"''").Replace(strXquote,"") + "</td></tr>" +
					"<tr><td valign=top style='border-bottom:1px outset;border-right:1px outset'>New Note:</td><td style='border-bottom:1px outset' >" +  Request["richEdit1"].ToString().Replace(strSquote,"''").Replace(strXquote,"") + "</td></tr>" +
					"</table><br><br>";  


						

				// Mail goes through a local SMTP server, and send failures are ignored, so the
				// save still completes.
				System.Web.Mail.SmtpMail.SmtpServer = "localhost";
				oMsg.BodyFormat = System.Web.Mail.MailFormat.Html;
				try
				{
					System.Web.Mail.SmtpMail.Send(oMsg);
				}
				catch (Exception) {}
			}

			// Reloads the opener's project frame for the same user, then closes this popup.
			Response.Write("<script>opener.document.frames['fr_modPMClients'].location.href='modPMClients.aspx?userid=" + HttpUtility.UrlEncode(Request["userid"]) + "';window.close()</script>");
		}

		/// <summary>
		/// Builds option HTML of the users' full names, with a blank option first. It is cached in
		/// ViewState after the first call, so later calls on the same page skip the query.
		/// </summary>
		protected string GetAvailableTeamMembers()
		{
			if (ViewState["AvailableTeamMembers"]==null)
			{
				string strSQL            = "";
				string strQuote          = "" + (char)(34);  //"

				MySqlDataReader dr;
				clsDatabaseStuff global = new clsDatabaseStuff();


					strSQL = "select concat(user_info.fname,' ',user_info.lname) as name,CASE WHEN email='' THEN ' ' ELSE email END as email from user_info,pm_users where pm_users.userid not like '%admin%' and pm_users.userid not like '%guest%' and user_info.userid = pm_users.userid";

									
					dr = global.FillDataReader(strSQL);

					string strOptions = "<option></option>";
					

					while (dr.Read())
					{
						strOptions = strOptions + "<option value='" + dr["name"].ToString() + "'>" + dr["name"].ToString() + "</option>";
					}
					dr.Close();

					ViewState.Add("AvailableTeamMembers",strOptions);

					return ViewState["AvailableTeamMembers"].ToString();
			}
			else return ViewState["AvailableTeamMembers"].ToString();
		}

		/// <summary>
		/// Null becomes an empty string; any other value is escaped by MySqlHelper.EscapeString for
		/// use inside a single-quoted literal that the caller supplies.
		/// </summary>
		private static string SqlText(string value)
		{
			if (value == null) return "";
			return MySqlHelper.EscapeString(value);
		}

		/// <summary>
		/// Accepts only what long.TryParse accepts, so " 42" gives "42", while "4.5", "12a", empty
		/// or null give the SQL keyword NULL.
		/// </summary>
		private static string SqlNumber(string value)
		{
			long number;
			if (long.TryParse(value, out number)) return number.ToString();
			return "NULL";
		}
	
	}
}
