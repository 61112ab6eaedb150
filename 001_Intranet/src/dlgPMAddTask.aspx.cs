/*
 * Runs a pop-up form that adds a task, as a workflow_request row, to an existing project. The id
 * query parameter carries client ID, client name and project ID joined by '~', and Page_Load and
 * cmdSave_Click split it the same way. Page_Load, on the first request only, sets which controls
 * are enabled from the caller's level and fills the requestor, project type and pick lists.
 * cmdSave_Click inserts the request and reads back its RequestID. It uses that ID for note,
 * history and attachment rows, then refreshes the opener's task list through a script built with
 * JsUrl.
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
	public class dlgPMAddTask : System.Web.UI.Page
	{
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
		protected System.Web.UI.WebControls.Label lblProjectType;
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
			cmdSave.Attributes.Add("onclick","rtoStore()");
	
			if(!IsPostBack)
			{
				String myStr="";
                char Quote =(Char)34;
				MySqlDataReader myDR;
				clsDatabaseStuff myClass = new clsDatabaseStuff();

				// id must hold at least three '~'-separated parts: '7~Sales~42' gives client ID 7,
				// client name Sales and project ID 42. Fewer parts make the index access throw.
				String ID = Request["id"].ToString();
				String[] IDs = ID.Split('~');
				String Clientid = IDs[0];
				String ClientName = IDs[1];
				String ProjectID = IDs[2];
				String UserID = Request["UserID"].ToString();
                String UserGroup = "";
				

				//Check User Level
				
				if(UserID=="admin")
					UserGroup = "Power User";
				else
				{
					// Same level rules as the project form: admin is Power User and no pm_users
					// row means Read Only. Read Only disables saving and project choice, and User
					// locks assignee and project.
					myStr = "select fname,lname,userlevel from user_info,pm_users " +
						" where user_info.userid = pm_users.userid and " +
						" user_info.userid = '" + MySqlHelper.EscapeString(UserID) + "'";
					myDR = myClass.FillDataReader(myStr);
					if(myDR.Read())
						UserGroup = myDR["userlevel"].ToString();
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


				litRTB.Text = "var editor1 = new EDITOR(535,'white',170);" +
					"editor1.create(" + Quote + Quote + ");";
				litRTBNotes.Text = "var editor2 = new EDITOR(660,'white',362);" +
					"editor2.create(" + Quote + Quote + ");";
			
				// Read is not checked, so a user ID without a user_info row makes the field access
				// throw.
				myStr = "select concat(user_info.fname,' ',user_info.lname) as name,email from user_info where userid = '" + MySqlHelper.EscapeString(UserID) + "'";
				myDR = myClass.FillDataReader(myStr);
				myDR.Read();
				lblRequestor.Text = myDR["name"].ToString();
				hdnRequestorEmail.Text = myDR["email"].ToString();
				myDR.Close();


				lblRequestDate.Text=DateTime.Now.ToString();

				litReqDueDate.Text = "DateInput('reqduedate', true, 'MM-DD-YYYY')";
			

				// Shows the project's stored type; an unknown project ID makes the field access
				// throw the same way.
				myStr="select projecttype from pm_project where projectid = '" + MySqlHelper.EscapeString(ProjectID) + "'";
				myDR = myClass.FillDataReader(myStr);
				myDR.Read();
				lblProjectType.Text = myDR["projecttype"].ToString();
				myDR.Close();


				// Same eligible-user list as the project form: value is the email (a space when
				// empty), text the full name.
				myStr="select concat(user_info.fname,' ',user_info.lname) as name,CASE WHEN email='' THEN ' ' ELSE email END as email  from user_info,pm_users " +
					" where pm_users.userid not like '%admin%' and pm_users.userid not like '%guest%'  and user_info.userid = pm_users.userid";
				
				myDR = myClass.FillDataReader(myStr);
				lstAssignedTo.DataSource=myDR;
				lstAssignedTo.DataValueField="Email";
				lstAssignedTo.DataTextField="Name";
				lstAssignedTo.DataBind();
				myDR.Close();
				lstAssignedTo.Items.Insert(0,"");


				// Unlike the project form, this list uses the type text as its value.
				myStr="SELECT RequestType FROM  workflow_RequestType ORDER BY RequestType";
				myDR = myClass.FillDataReader(myStr);
				lstRequestType.DataSource=myDR;
				lstRequestType.DataValueField="RequestType";
				lstRequestType.DataTextField="RequestType";
				lstRequestType.DataBind();
				myDR.Close();
				lstRequestType.Items.Insert(0,"");

			
				litAttachments.Text = "<font style='font-family:arial;font-size:11px'>" +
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
			// Callers that PMUserLevel reports as Read Only return without saving; this form has
			// no project-count check.
			if (myClass.PMUserLevel(Request["UserID"]) == "Read Only") return;

			String ID = Request["id"].ToString();
            String[] IDs = ID.Split('~');
            String Clientid = IDs[0];
            String ClientName = IDs[1];
            String ProjectID = IDs[2];
            String UserID = Request["UserID"].ToString();	
			String mySTr = DateTime.Now.ToString();
			DateTime myDate = Convert.ToDateTime(DateTime.Now.ToString());
			// RequestDate has no zero padding (hour 9 and minute 3 give ' 9:3'). It is both stored
			// and used below to find the new row, so both uses must share this string.
			String RequestDate = myDate.Year.ToString() +"-" + myDate.Month.ToString() + 
				"-" + myDate.Day.ToString() + " " + myDate.Hour +
				":" + myDate.Minute + ":" + myDate.Second;
			
			
			// An empty or unparsable reqduedate throws before anything is saved; only its date
			// part is stored as DeploymentDate.
			DateTime DeployDate = Convert.ToDateTime(Request["reqduedate"]);
			String ReqDueDate = DeployDate.Year.ToString() +"-" + DeployDate.Month.ToString() + 
				"-" + DeployDate.Day.ToString();


			// AssignedTo takes the chosen item's text (name) and AssignedToEmail its value (email,
			// or a space). Status stores the status list's value, while Priority stores the
			// priority text.
			myStr = "INSERT INTO workflow_request(ProjectID,RequestType,Requestor,RequestDate,DeploymentDate,AssignedTo,Priority,Status,Subject,Description,AssignedToEmail,RequestorEmail) VALUES('" +
				MySqlHelper.EscapeString(ProjectID) +  "','" + MySqlHelper.EscapeString(lstRequestType.SelectedItem.Text) +  "','" + MySqlHelper.EscapeString(lblRequestor.Text) + "','" + RequestDate + "','" + ReqDueDate + "',"+
				"'" + MySqlHelper.EscapeString(lstAssignedTo.SelectedItem.Text) + "','" + MySqlHelper.EscapeString(lstPriority.SelectedItem.Text) + "','" + MySqlHelper.EscapeString(lstStatus.SelectedItem.Value) + "'," +
				"'" + MySqlHelper.EscapeString(txtSubject.Text.Replace("'","")) + "','" + MySqlHelper.EscapeString(Request["richEdit0"].ToString().Replace("'","")) + "','" + MySqlHelper.EscapeString(lstAssignedTo.SelectedItem.Value) +
				"','" + MySqlHelper.EscapeString(hdnRequestorEmail.Text) + "')";
		
			// Insert failures are swallowed, so the lookup below still runs.
			try
			{
				myClass.ExecuteSQL(myStr);
			}
			catch (Exception ex)
			{
				String ErrorDescription = ex.Message;
			}
			
			// The new RequestID is found by RequestDate and requestor name. No match makes the
			// read throw, and several matches by one requestor in the same second give whichever
			// row comes first.
			myStr = "SELECT REQUESTID FROM workflow_Request WHERE RequestDate = '" + RequestDate + "' AND Requestor = '" +
				MySqlHelper.EscapeString(lblRequestor.Text) + "'";
			myDR = myClass.FillDataReader(myStr);
			myDR.Read();
			String RequestID = myDR["RequestID"].ToString();
			myDR.Close();

			if(Request["richEdit1"].ToString() != "")
			{
			myStr = "insert into workflow_RequestNotes(RequestID,NoteDate,NoteText,NoteAuthor) values(" + 
				RequestID + ",now(),'" +
				MySqlHelper.EscapeString(Request["richEdit1"].ToString().Replace(@Quote,"")) 
				+ "','" + MySqlHelper.EscapeString(lblRequestor.Text) + "')";   
			myClass.ExecuteSQL(myStr);
			}
			
			myStr = "INSERT INTO workflow_RequestHistory(RequestID,HistoryDate,Action,ActionResult,User)  VALUES(" +
				RequestID + ",now(),'Request Created','','" + MySqlHelper.EscapeString(lblRequestor.Text) + "')";
			myClass.ExecuteSQL(myStr);
			
			// A second history row records the assignee only when one was chosen; the blank first
			// item has empty text.
			if(lstAssignedTo.SelectedItem.Text != "")
			{
				myStr = "INSERT INTO workflow_RequestHistory(RequestID,HistoryDate,Action,ActionResult,User)  VALUES(" +
					RequestID + ",now(),'Assigned To " + MySqlHelper.EscapeString(lstAssignedTo.SelectedItem.Text) + 
					"','','" + MySqlHelper.EscapeString(lblRequestor.Text) + "')";
				myClass.ExecuteSQL(myStr);
			}

			//Save Attachments
			for(int i=1;i<=15;i++)
			{
				// Same 15-slot loop as the project form, except the executable check sees the name
				// only up to its first colon. The stored name is prefixed with RequestID and an
				// underscore, and rows go to pm_task_Attachment keyed by TaskID.
				try
				{
					HtmlInputFile myFile = (HtmlInputFile) this.Page.FindControl("FileName" + i);
					string myMIME = myFile.PostedFile.ContentType;
					if(myMIME=="application/octet-stream" && myFile.PostedFile.FileName == "")
					{
						continue;
					}
					string ShortName = Path.GetFileName(myFile.PostedFile.FileName);
					if(clsUploads.IsServerExecutable(ShortName.Split(':')[0]))
					{
						continue;
					}
					ShortName = RequestID + "_" + ShortName;
					string FullName = Server.MapPath("Attachments/" + ShortName);
					myFile.PostedFile.SaveAs(FullName);
					
					myStr = "INSERT INTO pm_task_Attachment(TaskID,AttachmentLoc) VALUES('" +
						RequestID + "','" + MySqlHelper.EscapeString(ShortName) + "')";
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
				}
			}
			// Reloads the fr_modPMClients frame in the opener with modPMTasks.aspx, passing
			// Clientid as the ProjectName parameter, then closes the pop-up; each value goes
			// through JsUrl.
			Response.Write("<script>opener.document.frames['fr_modPMClients'].location.href='modPMTasks.aspx?userid=" + JsUrl(Request["userid"]) + 
			               "&ClientName=" + JsUrl(ClientName) + 
			               "&ProjectName=" + JsUrl(Clientid) + 
			               "&ProjectID=" + JsUrl(ProjectID) + 
			               "';window.close()</script>");

		}

		/// <summary>
		/// URL-encodes a value for use inside the single-quoted script string. Null becomes empty,
		/// and apostrophes, which Server.UrlEncode leaves as they are, become %27, so it's turns
		/// into it%27s.
		/// </summary>
		private string JsUrl(string s)
		{
			return Server.UrlEncode(s == null ? "" : s).Replace("'", "%27");
		}
		
		


	}


}
