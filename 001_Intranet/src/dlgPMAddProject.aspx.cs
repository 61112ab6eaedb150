/*
 * Runs a pop-up form for creating a project. On the first request Page_Load sets which controls
 * are enabled from the caller's level and fills the requestor, date and pick lists from MySQL. On
 * postback cmdSave_Click first checks a project cap and the caller's level. It then inserts the
 * project, reads back its new ID and uses that ID for notes, history, attachments, team rows and
 * generated tasks, then sends a notification mail and refreshes the opener.
 * GetAvailableTeamMembers builds HTML option tags for team pickers and caches them in ViewState.
 * Every database call goes through clsDatabaseStuff.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MySql.Data;
using MySql.Data.MySqlClient;

using System.Web.Mail;
using System.IO;


namespace Intranet
{
	public class dlgPMAddProject : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label lblRequestID;
		protected System.Web.UI.WebControls.DropDownList lstRequestType;
		/// <summary>
		/// lblRequestor and hdnRequestorEmail are filled only on the first request; the save
		/// handler reads them back on postback, so their values depend on view state being kept.
		/// </summary>
		protected System.Web.UI.WebControls.Label lblRequestor;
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
		protected System.Web.UI.WebControls.TextBox txtCategory;
		protected System.Web.UI.WebControls.Label hdnOrigStatus;
		protected System.Web.UI.WebControls.Label hdnOrigAssignee;
		protected System.Web.UI.WebControls.Label hdnRequestorEmail;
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
		protected System.Web.UI.WebControls.Literal litTeam;
		protected System.Web.UI.WebControls.Label lblDatesTaskDesc;
		protected System.Web.UI.WebControls.Label lblDatesAssignedTo;
		/// <summary>
		/// Posted count read by the save handler, which looks at lstTeam1 up to lstTeam(count minus
		/// one).
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlInputHidden hdnTeamCount;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Added on every load, first request or postback, so the button always calls the
			// client function rtoStore before posting.
			cmdSave.Attributes.Add("onclick","rtoStore()");
	
			// Setup runs only on the first request; on postback the lists and labels keep their
			// contents through view state.
			if(!IsPostBack)
			{
				String myStr="";
                char Quote =(char)34;
				MySqlDataReader myDR;
				clsDatabaseStuff myClass = new clsDatabaseStuff();
                String UserID = Request["UserID"].ToString();
				String UserGroup = "";
				String GroupDesc = "";
			
				//Check User Level
				if(UserID=="admin")
					UserGroup = "Power User";
				else
				{
					// The literal user ID admin skips this lookup and counts as Power User; a
					// missing UserID parameter makes the ToString call above throw. Other users
					// need matching rows in user_info, pm_users and user_group.
					myStr = "select fname,lname,userlevel,groupdesc from user_info,pm_users ,user_group " +
                        " where user_group.groupid = user_info.groupid and " +
                        " user_info.userid = pm_users.userid and " +
						" user_info.userid = '" + MySqlHelper.EscapeString(UserID) + "'";
					myDR = myClass.FillDataReader(myStr);
					// No joined row means Read Only, which disables saving and project choice.
					// User keeps saving but cannot change assignee or project. Power User and any
					// other level leave every control enabled.
					if(myDR.Read())
                    {
                        UserGroup = myDR["userlevel"].ToString();
                        GroupDesc = myDR["groupdesc"].ToString();
                    }
					else
						UserGroup = "Read Only";

					if(UserGroup=="Read Only")
					{
						cmdSave.Enabled = false;
						lstProject.Enabled=false;
					}
					else if(UserGroup=="User")
					{
						lstAssignedTo.Enabled=false;
						lstProject.Enabled=false;
					}
					else if(UserGroup=="Power User")
					{
							
					}
					myDR.Close();	
				}
				litRTB.Text = "var editor1 = new EDITOR(535,'white',110);" +
					"editor1.create(" + Quote + Quote + ");";
				litRTBNotes.Text = "var editor2 = new EDITOR(705,'white',296);" +
					"editor2.create(" + Quote + Quote + ");";
			
				// Runs for admin too; Read is not checked, so a user ID with no user_info row
				// makes the field access throw.
				myStr = "select concat(user_info.fname,' ',user_info.lname) as name,email from user_info where userid = '" + MySqlHelper.EscapeString(UserID) + "'";
				myDR = myClass.FillDataReader(myStr);
				myDR.Read();
				lblRequestor.Text = myDR["name"].ToString();
				hdnRequestorEmail.Text = myDR["email"].ToString();
				myDR.Close();


				// Display only; the save handler takes its own timestamp.
				lblRequestDate.Text=DateTime.Now.ToString();

				// Script call that builds the reqduedate field in MM-DD-YYYY form; the save
				// handler parses its posted value with Convert.ToDateTime.
				litReqDueDate.Text = "DateInput('reqduedate', true, 'MM-DD-YYYY')";
			
				// Lists every pm_users member whose ID contains neither admin nor guest. An empty
				// email comes back as a single space, so each bound item gets a non-empty value
				// (email) beside its text (full name); a blank first item is then inserted.
				myStr="select concat(user_info.fname,' ',user_info.lname) as name,CASE WHEN email='' THEN ' ' ELSE email END as email  from user_info,pm_users " +
					" where pm_users.userid not like '%admin%' and pm_users.userid not like '%guest%'  and user_info.userid = pm_users.userid";
				myDR = myClass.FillDataReader(myStr);
				lstAssignedTo.DataSource=myDR;
				lstAssignedTo.DataValueField="Email";
				lstAssignedTo.DataTextField="Name";
				lstAssignedTo.DataBind();
				myDR.Close();
				lstAssignedTo.Items.Insert(0,"");


				// Request types are keyed by ID here: the save handler stores the type's text in
				// pm_project and uses its ID to pick task templates.
				myStr="SELECT ID,RequestType FROM  workflow_RequestType ORDER BY RequestType";
				myDR = myClass.FillDataReader(myStr);
				lstRequestType.DataSource=myDR;
				lstRequestType.DataValueField="ID";
				lstRequestType.DataTextField="RequestType";
				lstRequestType.DataBind();
				myDR.Close();
				lstRequestType.Items.Insert(0,"");

				myStr="SELECT Projectname,ProjectID FROM  pm_project ORDER BY ProjectName";
				myDR = myClass.FillDataReader(myStr);
				lstProject.DataSource=myDR;
				lstProject.DataValueField="ProjectID";
				lstProject.DataTextField="Projectname";
				lstProject.DataBind();
				myDR.Close();
				lstProject.Items.Insert(0,"");

				myStr="select clientid,clientname from pm_client order by ClientName";
				myDR = myClass.FillDataReader(myStr);
				lstDepartment.DataSource = myDR;
				lstDepartment.DataTextField = "clientname";
				lstDepartment.DataValueField = "clientid";
				lstDepartment.DataBind();
				myDR.Close();
				// Preselects the department whose name equals the user's group description.
				// FindByText returns null when none matches (e.g. for admin, whose GroupDesc stays
				// empty), and the resulting exception is swallowed, leaving no department
				// explicitly selected.
				try
				{
					lstDepartment.Items.FindByText(GroupDesc).Selected=true;
				}
				catch (Exception )
				{
				}
				
				litAttachments.Text = "<font style='font-family:arial;font-size:11px'>No Attachments have been added. Click below to add files.";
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
			cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void cmdSave_Click(object sender, System.EventArgs e)
		{

			string myStr;
			MySqlDataReader myDR; 
			
			clsDatabaseStuff myClass = new clsDatabaseStuff();
            String Quote = (Char)34 + "";
            String Apos = (Char)39 + "";
			//START USER CHECK
			myStr = "select cid from applications where apptype='pm'";
			myDR = myClass.FillDataReader(myStr);
			myDR.Read();
			String DisableProject = myDR["cid"].ToString();
			myDR.Close();
			
			myStr="select count(*) as cnt from pm_project";
			myDR = myClass.FillDataReader(myStr);
			myDR.Read();
			String UserCount = myDR["cnt"].ToString();
			myDR.Close();
			if( DisableProject == "0" && Convert.ToUInt16(UserCount) >= 3 )
			{
				Response.Redirect("appinfo_pm.aspx");
			}
			//END USER CHECK
			if (myClass.PMUserLevel(Request["UserID"]) == "Read Only") return;

			// Callers that PMUserLevel reports as Read Only return above without saving.
			String UserID = Request["UserID"].ToString();
			String mySTr = DateTime.Now.ToString();
			DateTime myDate = Convert.ToDateTime(DateTime.Now.ToString());
			
			// StartDate has no zero padding (minute 3 and second 8 give ':3:8'). The same string
			// later finds the inserted row and becomes each generated task's RequestDate, so those
			// uses must share this exact value.
			String StartDate = myDate.Year.ToString() +"-" + myDate.Month.ToString() + 
				"-" + myDate.Day.ToString() + " " + myDate.Hour +
				":" + myDate.Minute + ":" + myDate.Second;
			

			// An empty or unparsable reqduedate throws before any insert; only the date part is
			// kept.
			DateTime RequestDate = Convert.ToDateTime(Request["reqduedate"]);
			String DueDate = RequestDate.Year.ToString() +"-" + RequestDate.Month.ToString() + 
				"-" + RequestDate.Day.ToString();
			
			// ProjectID goes in as null. Priority 'Normal', Status '0' and AssignedToEmail 'NONE'
			// are fixed, and Owner holds the chosen assignee's name, not its email. Apostrophes
			// are removed from category, subject and description before escaping.
			myStr = "INSERT INTO pm_project(Category,ProjectID,ProjectType,clientid,Requestor,Owner,StartDate,DueDate,Priority,Status,Projectname,Description,AssignedToEmail,RequestorEmail) VALUES('" +
				MySqlHelper.EscapeString(txtCategory.Text.Replace("'","")) +  "',null,'" + MySqlHelper.EscapeString(lstRequestType.SelectedItem.Text) +  "','" + MySqlHelper.EscapeString(lstDepartment.SelectedItem.Value) +  "','" +
				MySqlHelper.EscapeString(lblRequestor.Text) + "','" + MySqlHelper.EscapeString(lstAssignedTo.SelectedItem.Text) + "','" + StartDate + "','" + DueDate + "','Normal','0'," +
				"'" + MySqlHelper.EscapeString(txtSubject.Text.Replace("'","")) + "','" +
				MySqlHelper.EscapeString(Request["richEdit0"].ToString().Replace("'","")) + "','NONE','" +
				MySqlHelper.EscapeString(hdnRequestorEmail.Text) + "')";
		
			
		
			// A failed insert is swallowed, so the read-back below runs anyway.
			try
			{
				myClass.ExecuteSQL(myStr);
			}
			catch (Exception ex)
			{
				String ErrorDescription = ex.Message;
			}
			

			
			//Get Project ID & Send Email
			myStr="SELECT ProjectID FROM pm_project WHERE StartDate = '" + StartDate + "' AND Requestor = '" 
				+ MySqlHelper.EscapeString(lblRequestor.Text) + "'";
			// The new ID is found by StartDate and requestor name. If no row matches, Read returns
			// false and the indexer throws. Saves by the same requestor within one second match
			// several rows, and the first one read is used.
			myDR = myClass.FillDataReader(myStr);
			myDR.Read();
			String projectid = myDR[0].ToString();
			myDR.Close();

			// A note row is written only when the posted richEdit1 text is non-empty; double
			// quotes are stripped from it.
			if(Request["richEdit1"].ToString() != "")
			{
				myStr = "insert into pm_ProjectNotes(ProjectID,NoteDate,NoteText,NoteAuthor) values(" + 
					projectid + ",now(),'" +
					MySqlHelper.EscapeString(Request["richEdit1"].ToString().Replace(@Quote,"")) 
					+ "','" + MySqlHelper.EscapeString(lblRequestor.Text) + "')";   
				myClass.ExecuteSQL(myStr);
			}
			
			myStr = "INSERT INTO pm_projecthistory(ProjectID,HistoryDate,Action,ActionResult,User)  VALUES(" +
					projectid + ",now(),'Project Submitted','','" + MySqlHelper.EscapeString(lblRequestor.Text) + "')";
			myClass.ExecuteSQL(myStr);
			
			//Save Attachments
			for(int i=1;i<=15;i++)
			{
				// Checks up to 15 inputs named FileName1 to FileName15. A slot with content type
				// application/octet-stream and an empty file name is skipped. Any exception,
				// including a missing control, skips only that slot.
				try
				{
					HtmlInputFile myFile = (HtmlInputFile) this.Page.FindControl("FileName" + i);
					string myMIME = myFile.PostedFile.ContentType;
					if(myMIME=="application/octet-stream" && myFile.PostedFile.FileName == "")
					{
						continue;
					}
					// Keeps only the file-name part and trims trailing dots and spaces before
					// clsUploads.IsServerExecutable judges it; names it flags are not saved.
					string ShortName = Path.GetFileName(myFile.PostedFile.FileName).TrimEnd('.', ' ');
					if(clsUploads.IsServerExecutable(ShortName))
					{
						continue;
					}
					// The stored name is 32 hex digits from a new GUID, an underscore and the
					// original name, so each upload gets its own file under Attachments. Only that
					// stored name goes into pm_projectattachment.
					ShortName = Guid.NewGuid().ToString("N") + "_" + ShortName;
					string FullName = Server.MapPath("Attachments/" + ShortName);
					myFile.PostedFile.SaveAs(FullName);
					
					myStr = "INSERT INTO pm_projectattachment(ProjectID,AttachmentLoc) VALUES('" +
						projectid + "','" + MySqlHelper.EscapeString(ShortName) + "')";
					try
					{
						myClass.ExecuteSQL(myStr);
					}
					catch (Exception ex)
					{
						string myError = ex.Message;
					}
				}
				catch (Exception ex)
				{
					string sError = ex.Message;
					string sError2 = "";
				}
			}

			// The loop stops at hdnTeamCount minus one: a count of 4 reads lstTeam1 to lstTeam3.
			// Blank or missing entries are skipped and failed inserts ignored; a non-numeric count
			// throws.
			for(int i=1;i<=Convert.ToInt16(hdnTeamCount.Value)-1;i++)
				if(Request["lstTeam" + i] != null && Request["lstTeam" + i] != "")
				{
					myStr = "Insert into pm_team(ProjectID,Name) Values("+
						projectid+",'" + MySqlHelper.EscapeString(Request["lstTeam" + i]) + "')";
					try
					{
						myClass.ExecuteSQL(myStr);
					}
					catch(Exception ex)
					{
					}
				}

			// Tasks are copied from pm_projecttasks rows whose projectid equals the request type's
			// ID ('0' when no type is chosen). Each becomes a workflow_request with the task
			// description as subject, status '0', priority Normal and the project's StartDate.
			String ProjectType = "0";
			if(lstRequestType.SelectedItem.Text != "")
				ProjectType = lstRequestType.SelectedItem.Value;
			myStr = "select taskdesc from pm_projecttasks where projectid = '" + MySqlHelper.EscapeString(ProjectType) + "'"; 
			myDR = myClass.FillDataReader(myStr);	
			while(myDR.Read())
			{
				myStr = "INSERT INTO workflow_request(ProjectID,RequestType,RequestDate,DeploymentDate,Status,Subject,Description,AssignedTo,Priority,Requestor) VALUES(" +
					projectid + ",'" + MySqlHelper.EscapeString(lstRequestType.SelectedItem.Text) +  "','" + 
					StartDate + "',null,'0','" +  MySqlHelper.EscapeString(myDR["taskdesc"].ToString()) + "','',''," +
					"'Normal','" +  MySqlHelper.EscapeString(lblRequestor.Text) + "')";
				myClass.ExecuteSQL(myStr);
			}	
			myDR.Close();
			
		
			// The mail goes to fixed addresses through an SMTP server on localhost. The HTML body
			// embeds the subject and the description, with apostrophes in the description doubled;
			// send errors are ignored.
			MailMessage myMail;

			myMail=new MailMessage();   
			
			

			myMail.To="approver1@workflow.example,approver2@workflow.example";
			myMail.Cc="";
			myMail.From = "WorkFlowApp@workflow.example";
			myMail.Subject = txtSubject.Text.Replace("'","") + 
				"_New WorkFlow Project has been created and awaiting approval";
			myMail.Body ="<font size=2 face=arial>The following WorkFlow project has " +
				"been created and is awaiting approval:<br></b></font><br>" +
				"<table width=100% border=0 bgcolor=#f6f6f6 cellspacing=0 cellpadding=3 " +
				"style='font-family:arial;font-size:12px;border-top:1px solid black;" +
				"border-right:1px solid black;border-left:1px solid black;border-bottom:1px " +
				"solid black;'><tr><td colspan=2 bgcolor=navy><font color=white size=2 face=arial>" +
				"<b>Request Details</font></b></td></tr><tr><td style='border-bottom:1px outset;" +
				"border-right:1px outset' width=30>Subject:</td><td style='border-bottom:1px outset' width=80%>" +
				txtSubject.Text + "</td> </tr><tr><td valign=top style='border-right:1px outset'>" +
				"Description:</td><td style='border-bottom:1px outset'>" + Request["richEdit0"].ToString().Replace("'","''") + "</td></tr></table><br><br>";
			myMail.BodyFormat = MailFormat.Html;
			SmtpMail.SmtpServer = "localhost";
			try
			{
		  		for (int k = 0; k < 1000; k++){ }
				SmtpMail.Send(myMail);
			}
			catch (Exception )
			{
			}
			// Reloads the fr_modPMClients frame in the opening window with modPMClients.aspx and
			// closes this pop-up; the user ID is URL-encoded before it goes into the script.
			Response.Write(@"<script>opener.document.frames['fr_modPMClients'].location.href='modPMClients.aspx?userid=" + HttpUtility.UrlEncode(Request["userid"]) + "';window.close()</script>");
		}

		/// <summary>
		/// Returns HTML option tags for each eligible user, with a blank option first and the full
		/// name as both value and text. If ViewState has no copy yet, the list is queried and
		/// stored there; after that, including on postbacks, the stored string is returned.
		/// </summary>
		protected string GetAvailableTeamMembers()
		{
			if( this.ViewState["AvailableTeamMembers"] == null )
			{

				string myStr="";
				MySqlDataReader myDR;
				clsDatabaseStuff myClass = new clsDatabaseStuff();
			

				myStr="select concat(user_info.fname,' ',user_info.lname) as name,CASE WHEN email='' THEN ' ' ELSE email END as email from user_info,pm_users"+
					" where pm_users.userid not like '%admin%' and pm_users.userid not like '%guest%' and user_info.userid = pm_users.userid";
				myDR = myClass.FillDataReader(myStr);
				string mStr="<option></option>";
				while(myDR.Read())
				{
					mStr += "<option value='" + myDR["name"].ToString() + "'>" + 
						myDR["name"] + "</option>";
				}
				

				myDR.Close();
				this.ViewState["AvailableTeamMembers"] = mStr;
				return this.ViewState["AvailableTeamMembers"].ToString();
			}
			else
				return this.ViewState["AvailableTeamMembers"].ToString();

		}



	}


}
