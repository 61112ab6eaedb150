/*
 * Backs a popup page that shows one workflow request, picked by the "id" query value, and saves
 * edits to it. On first load, Page_Load finds the caller's user level and keeps it in ViewState.
 * It then fills the lookup lists, notes, history, attachments and important dates, and loads the
 * request row to preselect list items and record the original status and assignee. cmdSave_Click
 * reads that level and those original values back on postback, then stores uploads, a new note,
 * the request row and dates. It adds history rows and sends mail when the assignee, status or
 * notes change, then has the opener reload and closes the window.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MySql.Data.MySqlClient;

namespace IntranetApps.RequestWorkflow
{
	/// <summary>
	/// Summary description for dlgSHWorkFlowEditRequest.
	/// </summary>
	public class dlgSHWorkFlowEditRequestb : System.Web.UI.Page
	{
	

		/// <summary>
		/// Server controls bound by id from the page markup; the same names are used as form field
		/// names by the client scripts this page emits.
		/// </summary>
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
		/// These labels keep their text across the postback through view state, so cmdSave_Click
		/// compares the edited values against what was loaded on first display.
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
		protected System.Web.UI.HtmlControls.HtmlTableRow rwEstimatedTime;
		protected System.Web.UI.WebControls.TextBox txtDependencies;
	

		/// <summary>
		/// Returns "" for null so callers can drop the result straight into a quoted SQL literal;
		/// otherwise MySqlHelper escapes quotes and backslashes. Callers still add the surrounding
		/// single quotes themselves.
		/// </summary>
		private static string SqlEscape(string value)
		{
			if (value==null)
				return "";
			return MySql.Data.MySqlClient.MySqlHelper.EscapeString(value);
		}

		/// <summary>
		/// Runs on every request, but list filling and record loading happen only on the first
		/// load; later postbacks keep control state through view state. Only the attachment delete
		/// and the tab selection also run on postbacks.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			string localSQL="";
			// Character 34 is the double quote, used to wrap the description inside a JavaScript
			// string literal below.
			string DoubleQuote=""+Convert.ToChar(34);
			MySql.Data.MySqlClient.MySqlDataReader dr;
			MySql.Data.MySqlClient.MySqlDataReader dr2;

			clsDatabaseStuff cds = new clsDatabaseStuff();

			// The client function rtoStore runs before the save button posts back; cmdSave_Click
			// reads the editor contents from the richEdit0 and richEdit1 form fields.
			cmdSave.Attributes.Add("onclick","rtoStore()");
			// Reset on every request and shown again only in the first-load branch for admin or
			// Power User, so the estimate row appears only for those levels.
			rwEstimatedTime.Visible=false;

			// Runs before the first-load check, so a delete requested through fn=deleteAttachment
			// is done before the attachment list below is read. It is skipped when IsReadOnly
			// reports the user as read-only. Only the database row is removed here.
			if (Request["fn"]=="deleteAttachment" && !cds.IsReadOnly(Request["UserID"]))
			{
				localSQL="delete from pm_task_attachment where AttachmentID = '" + SqlEscape(Request["delID"]) + "'";
				cds.ExecuteSQL(localSQL);
			}


			// Put user code to initialize the page here
			if (!IsPostBack)
			{
				string userid=Request["UserID"];
				string currentID=Request["id"];
				string utype="";
				string uname="";

				// Any casing of "admin" gets Power User without a database lookup; uname stays
				// empty in that case.
				if (userid.ToLower()=="admin")
				{
					utype="Power User";
					rwEstimatedTime.Visible=true;

				}
				else
				{
					// A user with no matching row in both user_info and workflow_users becomes a
					// read-only Guest.
					localSQL="select fname,lname,userlevel from user_info,workflow_users  where user_info.userid = workflow_users.userid and  user_info.userid = '" + SqlEscape(userid) + "'";
					dr = cds.FillDataReader(localSQL);
					if (dr.Read())
					{
						utype=dr["userlevel"].ToString();
						uname=dr["fname"].ToString() + " " + dr["lname"].ToString();						
					}
					else
					{
						utype="Read Only";
						uname="Guest";
					}

					// Read Only cannot save or change the project; User cannot change the project
					// or reassign; Power User also sees the estimate row. Any other level string
					// gets no restriction here.
					if (utype=="Read Only")
					{
						cmdSave.Enabled=false;
						lstProject.Enabled=false;
					}
					else if (utype=="User")
					{
						lstProject.Enabled=false;
						lstAssignedTo.Enabled=false;
					}
					else if (utype=="Power User")
						rwEstimatedTime.Visible=true;

					dr.Close();


				}
				
				// cmdSave_Click depends on this value for its time check, date saving and estimate
				// saving.
				ViewState["usertype"]=utype;
 
				//Get the Combos for requestType
				localSQL="SELECT ID as ReqID,RequestType FROM  workflow_RequestType  ORDER BY RequestType";
				dr=cds.FillDataReader(localSQL);
				lstRequestType.DataSource = dr;
				lstRequestType.DataValueField="ReqID";
				lstRequestType.DataTextField="RequestType";
				lstRequestType.DataBind();
				dr.Close();

				//Get the Combos for Departments
				localSQL="select distinct groupdesc from user_group ";
				dr=cds.FillDataReader(localSQL);

				lstDepartment.DataSource = dr;
				lstDepartment.DataValueField="groupdesc";
				lstDepartment.DataTextField="groupdesc";
				lstDepartment.DataBind();
				dr.Close();


				//Get the Combos for Projects
				localSQL="SELECT Projectname,ProjectID FROM  pm_project ORDER BY ProjectName";
				dr=cds.FillDataReader(localSQL);
				lstProject.DataSource = dr;
				lstProject.DataValueField="ProjectID";
				lstProject.DataTextField="Projectname";
				lstProject.DataBind();
				dr.Close();
				// The blank first entry means "no project"; save turns blank text into SQL null.
				lstProject.Items.Insert(0,"");

				//Get the Combos for Employees
                localSQL = @"
                    SELECT 
                        concat(user_info.fname,' ',user_info.lname) as name,
                        CASE WHEN email='' THEN ' ' ELSE email 
                    END as email
                    from user_info,workflow_users where workflow_users.userid not like 
                        '%admin%' and workflow_users.userid not like '%guest%' 
                        and user_info.userid = workflow_users.userid
                ";
				dr=cds.FillDataReader(localSQL);
				lstAssignedTo.DataSource = dr;
				lstAssignedTo.DataValueField="Email";
				lstAssignedTo.DataTextField="Name";
				lstAssignedTo.DataBind();
				dr.Close();
				// A blank entry lets a request stay unassigned; save treats blank text as not
				// assigned.
				lstAssignedTo.Items.Insert(0,"");

				//Get the Notes
				localSQL="SELECT NoteID,NoteDate,NoteText,NoteAuthor  FROM workflow_RequestNotes WHERE RequestID = '"+SqlEscape(currentID)+"' ORDER By NoteDate DESC";
				dr=cds.FillDataReader(localSQL);
				dgNotes.DataSource = dr;
				dgNotes.DataBind();
				dr.Close();

				//Get the History
				localSQL="SELECT HistoryID,User,HistoryDate,Action  FROM workflow_RequestHistory WHERE RequestID = '"+SqlEscape(currentID)+"' ORDER By HistoryDate DESC";
				dr=cds.FillDataReader(localSQL);
				dgStatus.DataSource = dr;
				dgStatus.DataBind();
				dr.Close();

				//Get the Attachments
				localSQL="SELECT * FROM pm_task_attachment WHERE TaskID = '" + SqlEscape(currentID) + "'";
				dr=cds.FillDataReader(localSQL);

                int counttest = 0;

				while(dr.Read())
                {
                    counttest++;
					litAttachments.Text = litAttachments.Text + "<tr><td><a target=_blank href='Attachments/" + dr["attachmentloc"].ToString() + "' style='COLOR:blue;TEXT-DECORATION:underline'>" + dr["attachmentloc"].ToString() + "</a></td><td align=center><a href='' style='font-size:9px;color:blue;text-decoration:underline' onclick='confirmDeleteAttachment(" + dr["attachmentID"].ToString() + ");return false' /><img border=0 src=../../Intranet/graphics/reddelete2.gif></a></td></tr>";
                }

				dr.Close();
				// Text is still empty only when the reader returned no rows.
				if (litAttachments.Text=="")
					litAttachments.Text="<font style='font-family:arial;font-size:11px'>No Attachments have been added.";

				// dr stays on this row for the rest of the branch; after the important-dates query
				// it is read again for the subject, description, priority, assignee, department
				// and status.
				localSQL="SELECT * FROM workflow_Request WHERE RequestID = '"+SqlEscape(currentID)+"'";
				dr=cds.FillDataReader(localSQL);
				dr.Read();

				hdnOrigStatus.Text=dr["Status"].ToString();
				hdnOrigAssignee.Text=dr["AssignedTo"].ToString();
				hdnRequestorEmail.Text=dr["RequestorEmail"].ToString();
				lblTimeAssignedTo.Text=dr["AssignedTo"].ToString();
				lblTimeTaskDesc.Text=dr["Subject"].ToString();
				lblDatesAssignedTo.Text=dr["AssignedTo"].ToString();
				lblDatesTaskDesc.Text=dr["Subject"].ToString();

				lblRequestID.Text=dr["RequestID"].ToString();
				lblRequestor.Text=dr["Requestor"].ToString();
				txtEstimate.Text=dr["TimeEstimate"].ToString();
				txtTimeSpent.Text=dr["Time"].ToString();

				txtDependencies.Text=dr["Dependencies"].ToString();

				//SET PROJECT
				if (utype=="User" && hdnOrigAssignee.Text != uname)
					cmdSave.Enabled=false;

				// FindByValue returns null when no item matches, so the property access throws and
				// the empty catch leaves the default selection. Every later try/catch around
				// FindBy calls uses the same pattern.
				try
				{
					lstProject.Items.FindByValue(dr["ProjectID"].ToString()).Selected=true;
				}
				catch(Exception)
				{
				}



				// The short date pattern follows the server's current culture.
				lblRequestDate.Text=String.Format("{0:d}",Convert.ToDateTime(dr["RequestDate"]));
				DateTime jsDeployDate=Convert.ToDateTime(dr["DeploymentDate"]);
				// Built as month-day-year without zero padding and passed to the client DateInput
				// picker named reqduedate. Save reads that field back as the deployment date.
				string jsDepDate=jsDeployDate.Month + "-" + jsDeployDate.Day + "-" + jsDeployDate.Year;
				litReqDueDate.Text="DateInput('reqduedate', true, 'MM-DD-YYYY','" + jsDepDate + "')";
				// Clearing first avoids two selected items when FindByText marks the stored type.
				lstRequestType.SelectedIndex =-1;


				try
				{
					lstRequestType.Items.FindByText(dr["RequestType"].ToString()).Selected=true;
				}
				catch(Exception)
				{
				}
	



				//IMPORTANT DATES
				localSQL="select datedesc,dateentryvalue,workflow_dates.id "
					+" from workflow_dates left join workflow_date_entry ON workflow_dates.id = workflow_date_entry.datelabelid "
					+ "and requestid='" + SqlEscape(currentID) + "'  where requesttypeid = " 
					+ lstRequestType.SelectedItem.Value;
				// The left join returns every date label for the request type, even with no entry
				// for this request. For those rows dateentryvalue is DB null, its ToString is "",
				// Convert.ToDateTime throws, and the catch branch renders an unset row.
				dr2=cds.FillDataReader(localSQL);

				litImportantDates.Text="";
				litJSDates.Text="";
				// Rows are numbered from 1; the names datelabel_N and hdnDateLabelIDN are read
				// back by cmdSave_Click with the same numbers.
				int jj=0;

				// Only admin gets editable date pickers with Clear buttons; everyone else sees the
				// dates as read-only text.
				if (userid.ToLower()=="admin")
				{
					while (dr2.Read())
					{
						try
						{
							jj=jj + 1;
							// Throws for an unset date, which moves this row to the catch branch.
							DateTime dt=Convert.ToDateTime(dr2["dateentryvalue"].ToString());
							string dt2=dt.Month + "-" + dt.Day + "-" + dt.Year;

							litImportantDates.Text= litImportantDates.Text 
								+ "<tr><td valign=top><font size=+1>" 
								+ dr2["datedesc"].ToString()
								+  ":&nbsp;</td><td valign=middle><span style='position:relative;top:-2px'><script>DateInput('datelabel_" 
								+  jj + "', true, 'MM-DD-YYYY','" + dt2 + "')</script>" + "&nbsp;</span></td><td  valign=abstop><span style='z-index:-1;'><input type=submit class=button1  style='width:45' onclick='clearDate(" + jj + ");return false' value='Clear'></span></td></tr>" + "<input type=hidden name=hdnDateLabelID" + jj
								+ " value=" + dr2["id"].ToString() + ">";
						}
						catch(Exception )
						{
							litImportantDates.Text= litImportantDates.Text 
								+ "<tr><td  valign=top><font size=+1>" 
								+ dr2["datedesc"].ToString()
								+  ":&nbsp;</td><td  valign=middle><span style='position:relative;top:-2px'><script>DateInput('datelabel_" 
								+  jj + "', true, 'MM-DD-YYYY')</script>" + "&nbsp;</span></td><td  valign=top><span style='z-index:-1;'><input type=submit class=button1 style='width:45' onclick='clearDate(" + jj + ");return false' value='Clear'></span></td></tr>" + "<input type=hidden name=hdnDateLabelID" + jj
								+ " value=" + dr2["id"].ToString() + ">";

							// For an unset date the picker is cleared on the client: the month and
							// day selects are deselected and the year and value fields emptied, so
							// it does not show a default date.
							litJSDates.Text= litJSDates.Text + "<script>document.Form1.datelabel_"
								+  jj + "_Month_ID.selectedIndex=-1;document.Form1.datelabel_"
								+  jj + "_Day_ID.selectedIndex=-1;document.Form1.datelabel_"
								+  jj + "_Year_ID.value='';document.Form1.datelabel_"
								+  jj + ".value=''</script>";
						}

						// Set only inside this admin loop, so DateCount exists only when at least
						// one date row was rendered. cmdSave_Click uses it to know how many
						// datelabel fields to read.
						ViewState["DateCount"]=jj;
						


					}
					if (jj==0)
						litImportantDates.Text="<b>No Important Dates for this request!</b>";
				}
				else
				{
					while (dr2.Read())
					{
						try
						{
							jj=jj + 1;
							DateTime dt=Convert.ToDateTime(dr2["dateentryvalue"].ToString());
							string dt2=dt.Month + "-" + dt.Day + "-" + dt.Year;

							litImportantDates.Text= litImportantDates.Text 
								+ "<tr><td valign=top><font size=+1>" 
								+ dr2["datedesc"].ToString()
								+  ":&nbsp;&nbsp;&nbsp;</td><td valign=middle><font size=+1><b>" 
								+ dt2 + "&nbsp;</b></td><td  valign=top></td></tr>" ;
						}
						catch(Exception )
						{
							litImportantDates.Text= litImportantDates.Text 
								+ "<tr><td  valign=top><font size=+1>" 
								+ dr2["datedesc"].ToString()
								+ ":&nbsp;&nbsp;&nbsp;</td><td  valign=middle><font size=+1>Not Set" + "&nbsp;</td><td  valign=top></td></tr>" ;
						}
					}

				}
				// Closes dr2 only; dr is still needed for the request fields below.
				dr2.Close();


				lblRequestor.Text=dr["Requestor"].ToString();
				txtSubject.Text =dr["Subject"].ToString();
				// The description is placed inside a double-quoted JavaScript argument. Line
				// breaks are removed and double quotes become single quotes before
				// JavaScriptStringEncode escapes the rest.
				litRTB.Text="var editor1 = new EDITOR(535,'white',70);"
					+ "editor1.create("
					+ DoubleQuote
					+ HttpUtility.JavaScriptStringEncode(dr["Description"].ToString().Replace("\r","").Replace("\n","").Replace(DoubleQuote,"'"))
					+ DoubleQuote
					+ ");";
					
				// The notes editor always starts empty; a new note is typed here and saved as a
				// separate row.
				litRTBNotes.Text="var editor2 = new EDITOR(680,'white',395);"
					+ "editor2.create("
					+ DoubleQuote
					+ DoubleQuote
					+ ");";

				//PRIORITY
				try
				{
					lstPriority.Items.FindByText(dr["Priority"].ToString()).Selected=true;
				}
				catch(Exception)
				{
				}

				//ASSIGNED TO
				try
				{
					lstAssignedTo.Items.FindByText(dr["AssignedTo"].ToString()).Selected=true;
				}
				catch(Exception)
				{
				}
				
				//DEPARTMENT
				try
				{
					lstDepartment.Items.FindByText(dr["Department"].ToString()).Selected=true;
				}
				catch(Exception)
				{
				}


				// A Time tab request preselects Complete instead of the stored status. This is the
				// case when the save check sends a User back to enter hours.
				if (Request["hdnTab"]=="Time")
				{
					try
					{
						lstStatus.Items.FindByValue("Complete").Selected=true;
					}
					catch(Exception)
					{
					}
				}
				else
				{
					try
					{
						lstStatus.Items.FindByValue(dr["Status"].ToString()).Selected=true;
					}
					catch(Exception)
					{
					}
				}
			}

			// Runs on every request and emits a client call that switches to the requested tab.
			if (Request["hdnTab"]=="Attachments")
				litSetTab.Text="<script>setTabAttachments()</script>";
			else if (Request["hdnTab"]=="Time")
				litSetTab.Text="<script>setTime()</script>";



		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent attaches the Load and Click handlers before base.OnInit, so they are
		/// in place for this request's events.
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
		/// Saves the whole form. It stops at once for read-only users and for callers that
		/// IsUserNotAssignee rejects, and ends the response for a User closing a task without
		/// hours. The order of steps matters: status adjustment, uploads, note, request UPDATE,
		/// dates, estimate, then change mails and history.
		/// </summary>
		private void cmdSave_Click(object sender, System.EventArgs e)
		{
			string localSQL="";
			clsDatabaseStuff cds = new clsDatabaseStuff();
			MySql.Data.MySqlClient.MySqlDataReader dr;
			string userid=Request["UserID"];
			// Returns before anything is written when IsReadOnly reports the user as read-only.
			if (cds.IsReadOnly(userid)) return;
			string currentID=Request["id"];
			string DoubleQuote=""+Convert.ToChar(34);
			string SingleQuote="'";
			string DoubleQuote2=""+Convert.ToChar(34);



			// For the User level, choosing Complete or 100% needs non-zero hours. Otherwise an
			// alert script reloads the page on the Time tab, and Response.End stops all saving.
			if (ViewState["usertype"].ToString()=="User")
				if (lstStatus.SelectedItem.Text=="Complete" || lstStatus.SelectedItem.Text=="100%")
					if (txtTimeSpent.Text.Trim()=="" || txtTimeSpent.Text=="0" || txtTimeSpent.Text=="0.0" )
					{
						Response.Write("<script>alert('Please enter your hours spent on task before marking Complete!');location.href='dlgSHWorkflowEditRequest.aspx?id=" + Server.UrlEncode(Request["id"]) + "&userid=" + Server.UrlEncode(Request["userid"]) + "&hdnTab=Time'</script>");
						Response.End();
					}					




			// Taken before the Open-to-Assigned change below, which may replace it; the status
			// mail compares against this variable.
			string newstatus="";
			newstatus=lstStatus.SelectedItem.Text;
			
			//GET USER NAME
			string UserName="None";
			string UserEmail="none@none.com";
			// If no row is found, reading a column throws and the catch uses "Not Found" as the
			// name. UserName becomes the note author and history user.
			localSQL="select concat(user_info.fname,' ',user_info.lname) as name,email from user_info,workflow_users where user_info.userid = workflow_users.userid and workflow_users.userid = '" + SqlEscape(userid) + "'";
			dr=cds.FillDataReader(localSQL);
			dr.Read();
			try
			{
				UserName=dr["name"].ToString();
				UserEmail=dr["email"].ToString();
 			}
			catch(Exception)
			{
				UserName="Not Found";
				UserEmail="none@none.com";
			}

			dr.Close();
			// Returns without saving when IsUserNotAssignee returns true for this user, request
			// and name.
			if (cds.IsUserNotAssignee(userid, currentID, UserName)) return;

			//'Mark as Assigned if assigned 
			bool isAssigned=false;
			if (lstAssignedTo.SelectedItem.Text != "")
				isAssigned=true;

			// An assigned request left at Open is saved as Assigned. The list selection is changed
			// too, because the UPDATE stores the selected item's value.
			if (isAssigned && lstStatus.SelectedItem.Text=="Open")
			{
				newstatus="Assigned";
				lstStatus.SelectedIndex =-1;
				lstStatus.Items.FindByText("Assigned").Selected=true;
			}



			string theNow=DateTime.Now.ToString();
			HtmlInputFile currentFile;

			string mimetype;

			//ADD ATTACHMENTS
			for (int j=1;j<=15;j++)
			{
				// Looks up inputs FileName1 to FileName15. A missing control makes FindControl
				// return null, and the catch lets the loop go on to the next number.
				try
				{
					currentFile= (HtmlInputFile) Page.FindControl("FileName" + j);
					mimetype=currentFile.PostedFile.ContentType;

					// An empty file input posts with an octet-stream type and an empty file name,
					// so it is skipped.
					if (mimetype=="application/octet-stream" && currentFile.PostedFile.FileName == "")
					{
					
					}
					else
					{
						// GetFileName drops any client path, and trailing dots and spaces are
						// trimmed. Names that clsUploads.IsServerExecutable flags are skipped
						// without saving.
						string strFilename=System.IO.Path.GetFileName(currentFile.PostedFile.FileName).TrimEnd('.',' ');
						if(clsUploads.IsServerExecutable(strFilename))
							continue;
						// A 32-digit GUID prefix plus underscore keeps uploads with the same name
						// apart. The prefixed name is what gets stored and later linked.
						strFilename=Guid.NewGuid().ToString("N") + "_" + strFilename;
						string scanpath = Server.MapPath("Attachments/" + strFilename );
       
						currentFile.PostedFile.SaveAs(scanpath);
			

						// A failed insert is swallowed, so the file stays on disk without a
						// database row.
						localSQL="INSERT INTO pm_task_Attachment(TaskID,AttachmentLoc) VALUES('" + SqlEscape(currentID) + "','" + SqlEscape(strFilename) + "')";
						try
						{

							cds.ExecuteSQL(localSQL);
						}
						catch(Exception exa)
						{
							string test = exa.Message;
						
						}

					}

				}
				catch (Exception ex)
				{
					string xx=ex.Message;
				}
			}


			//NOTES
			if (Request["richEdit1"].ToString() !="")
			{
				// Inserted only when the notes editor posted text, with the server's now() as the
				// date and UserName as author. Double quotes are stripped before escaping.
				localSQL="insert into workflow_RequestNotes(RequestID,NoteDate,NoteText,NoteAuthor) values('" + SqlEscape(currentID) + "',now(),'" 
				+ SqlEscape(Request["richEdit1"].ToString().Replace(DoubleQuote2,""))
				+ "','" + SqlEscape(UserName) + "')";
				cds.ExecuteSQL(localSQL);
			}

			//Get Completion Date for Task
			string cdate="";
			DateTime dt = System.DateTime.Now;

			// A status value of 100 or text Complete sets CompleteDate to today as year-month-day
			// without padding. Any other status leaves cdate null so the UPDATE clears
			// CompleteDate.
			if (lstStatus.SelectedItem.Value=="100" ||  lstStatus.SelectedItem.Text=="Complete")
			{
				cdate=dt.Year.ToString() + "-" + dt.Month.ToString() 
					+ "-" + dt.Day.ToString();
			}
			else
				cdate=null;


			// Parses the reqduedate picker value with the server culture and rewrites it as
			// year-month-day for MySQL.
			DateTime xdate = System.Convert.ToDateTime(Request["reqduedate"]);
			string DueDateFixed=xdate.Year.ToString() + "-" + xdate.Month.ToString() 
				+ "-" + xdate.Day.ToString();




			string pid="";
			// The blank project entry becomes an unquoted SQL null; otherwise the project id is
			// placed unquoted.
			if (lstProject.SelectedItem.Text=="")
				pid="null";
			else
				pid=lstProject.SelectedItem.Value;


			// The two UPDATEs differ only in CompleteDate. Status stores the list value while
			// assignee, type, department and priority store display text. Dependencies loses its
			// single quotes before escaping.
			if  (cdate == null)
			{

				localSQL="UPDATE workflow_request SET CompleteDate = null,Dependencies='" + SqlEscape(txtDependencies.Text.Replace("'","")) + "',ProjectID = "
					+ pid + ", RequestType='"
					+ SqlEscape(lstRequestType.SelectedItem.Text) + "',Department='" 
					+ SqlEscape(lstDepartment.SelectedItem.Text) + "', Requestor='" +  SqlEscape(lblRequestor.Text) 
					+ "', DeploymentDate='" + DueDateFixed + "', AssignedTo='"
					+ SqlEscape(lstAssignedTo.SelectedItem.Text) + "',Priority='"
					+ SqlEscape(lstPriority.SelectedItem.Text) + "', Status='"
					+ SqlEscape(lstStatus.SelectedItem.Value)+ "',Time='" + SqlEscape(txtTimeSpent.Text) + "',Subject='" + SqlEscape(txtSubject.Text) 
					+ "', Description='" + SqlEscape(Request["richEdit0"].ToString()) + "', AssignedToEmail='" + SqlEscape(lstAssignedTo.SelectedItem.Value) + "',RequestorEmail='" + SqlEscape(hdnRequestorEmail.Text)
					+ "'  WHERE RequestID = '" + SqlEscape(currentID) + "'";
			}
			else
			{
			
				localSQL="UPDATE workflow_request SET CompleteDate = '" + cdate + "',Dependencies='" + SqlEscape(txtDependencies.Text.Replace("'","")) + "',ProjectID = "
					+ pid + ", RequestType='"
					+ SqlEscape(lstRequestType.SelectedItem.Text) + "',Department='" 
					+ SqlEscape(lstDepartment.SelectedItem.Text) + "', Requestor='" +  SqlEscape(lblRequestor.Text) 
					+ "', DeploymentDate='" + DueDateFixed + "', AssignedTo='"
					+ SqlEscape(lstAssignedTo.SelectedItem.Text) + "',Priority='"
					+ SqlEscape(lstPriority.SelectedItem.Text) + "', Status='"
					+ SqlEscape(lstStatus.SelectedItem.Value)+ "',Time='" + SqlEscape(txtTimeSpent.Text) + "',Subject='" + SqlEscape(txtSubject.Text) 
					+ "', Description='" + SqlEscape(Request["richEdit0"].ToString()) + "', AssignedToEmail='" + SqlEscape(lstAssignedTo.SelectedItem.Value) + "',RequestorEmail='" + SqlEscape(hdnRequestorEmail.Text)
					+ "'  WHERE RequestID = '" + SqlEscape(currentID) + "'";
			}

			cds.ExecuteSQL(localSQL);



			// Runs only for Power User when the admin date pickers were rendered. All stored
			// entries are deleted, then each non-blank picker is inserted again, so a cleared date
			// ends up removed.
			if (ViewState["usertype"].ToString()=="Power User" && ViewState["DateCount"]!=null)
			{
				//IMPORTANT DATES
				localSQL="delete from workflow_date_entry where requestid = '" + SqlEscape(currentID) + "'";
				cds.ExecuteSQL(localSQL);

				if (ViewState["DateCount"]!=null)
				{

					// Loops over the same numbers 1 to DateCount used when the pickers were
					// rendered.
					for (int g=1 ; g<= Convert.ToInt16(ViewState["DateCount"].ToString()); g++)
					{
						if (Request["datelabel_" + g]!="")
						{
							DateTime dtt=Convert.ToDateTime(Request["datelabel_" + g]);
							// Year-month-day without padding, the same form used for the other
							// dates stored here.
							string dt2=dtt.Year + "-" + dtt.Month + "-" + dtt.Day;
							localSQL="insert into workflow_date_entry(RequestID,DateLabelID,DateEntryValue)  values('" 
								+ SqlEscape(currentID) + "','" + SqlEscape(Request["hdnDateLabelID" + g]) + "','" + dt2 + "')";
							cds.ExecuteSQL(localSQL);

						}
					}
				}
			}



			// Only Power User can change the estimate, so it is written by its own UPDATE.
			if (ViewState["usertype"].ToString()=="Power User")
			{
				localSQL="update workflow_request set timeestimate = '" + SqlEscape(txtEstimate.Text) + "' where requestid = '" + SqlEscape(currentID) + "'";
				cds.ExecuteSQL(localSQL);

			}


			//If the Assigned employee is different
			if (hdnOrigAssignee.Text != lstAssignedTo.SelectedItem.Text)
			{
				// Runs when the selected assignee name differs from the one loaded. Mail goes to
				// the selected item's value, the assignee's email.
				System.Web.Mail.MailMessage myMail = new System.Web.Mail.MailMessage();
				myMail.From = "WorkFlowApp@workflow.example";
				string mailsend= lstAssignedTo.SelectedItem.Value;

				myMail.To = mailsend;
				myMail.Cc = "";
				// Single quotes are removed from the subject, while the description in the body
				// has them doubled.
				myMail.Subject = txtSubject.Text.Replace("'","") + "_WorkFlow Issue No:" + lblRequestID.Text + " has been assigned.";
				myMail.Body="<font size=2 face=arial>WorkFlow issue #" + lblRequestID.Text + " has been assigned.</font>"
					+ "<br><table width=100% border=0 bgcolor=#f6f6f6 cellspacing=0 cellpadding=3 "
					+ "style='font-family:arial;font-size:12px;border-top:1px solid black;border-right:1px solid black;border-left:1px solid black;border-bottom:1px solid black;'><tr>"
					+ "<td colspan=2 bgcolor=navy><font color=white size=2 face=arial><b>Request Details</font></b></td></tr>"
					+ "<tr><td style='border-bottom:1px outset;border-right:1px outset' width=70>Subject:</td><td style='border-bottom:1px outset' width=80%>"
					+ txtSubject.Text + "</td> </tr><tr><td valign=top style='border-right:1px outset;border-bottom:1px outset'>Description:</td><td style='border-bottom:1px outset'>"
					+ Request["richEdit0"].ToString().Replace("'","''")
					+ "</td></tr></table><br><br>";

				// Uses an SMTP server on the same host with an HTML body.
				System.Web.Mail.SmtpMail.SmtpServer = "localhost";
				myMail.BodyFormat = System.Web.Mail.MailFormat.Html;
				// Send failures are swallowed, so the history row below is still written.
				try
				{					
					for (int i_snd=0; i_snd<1000; i_snd++) 
					{												
					}
					System.Web.Mail.SmtpMail.Send(myMail);  
				}
				catch (Exception){}
				
				//Update Histroy		
				localSQL="INSERT INTO workflow_RequestHistory(RequestID,HistoryDate,Action,ActionResult,User)"
					+ "  VALUES('" 
					+ SqlEscape(currentID) + "',now(),'Assigned To "
					+ SqlEscape(lstAssignedTo.SelectedItem.Text) + "','','" + SqlEscape(UserName) + "')";
				// Records "Assigned To" plus the new name, with the saving user.
				cds.ExecuteSQL(localSQL);



			}


			//If the Status has changed
			if (hdnOrigStatus.Text != newstatus)
			{
				// Compares the stored original status with newstatus, which is list text possibly
				// changed to Assigned. The mail goes to the requestor's email.
				System.Web.Mail.MailMessage myMail = new System.Web.Mail.MailMessage();
				myMail.From = "WorkFlowApp@workflow.example";
				string mailsend= hdnRequestorEmail.Text;

				myMail.To = mailsend;
				myMail.Cc = "";
				myMail.Subject = txtSubject.Text.Replace("'","") + "_WorkFlow Issue No:" + lblRequestID.Text + " has changed status";
				myMail.Body="<font size=2 face=arial>WorkFlow issue #" + lblRequestID.Text + " has changed status from <b>" 
					+ hdnOrigStatus.Text + "</b> to: <b>" + newstatus + "<br></b></font>"
					+ "<br><table width=100% border=0 bgcolor=#f6f6f6 cellspacing=0 cellpadding=3 "
					+ "style='font-family:arial;font-size:12px;border-top:1px solid black;border-right:1px solid black;border-left:1px solid black;border-bottom:1px solid black;'><tr>"
					+ "<td colspan=2 bgcolor=navy><font color=white size=2 face=arial><b>Request Details</font></b></td></tr>"
					+ "<tr><td style='border-bottom:1px outset;border-right:1px outset' width=70>Subject:</td><td style='border-bottom:1px outset' width=80%>"
					+ txtSubject.Text + "</td> </tr><tr><td valign=top style='border-bottom:1px outset;border-right:1px outset'>Description:</td><td style='border-bottom:1px outset'>"
					+ Request["richEdit0"].ToString().Replace("'","''")
					+ "</td></tr></table><br><br>";

				System.Web.Mail.SmtpMail.SmtpServer = "localhost";
				myMail.BodyFormat = System.Web.Mail.MailFormat.Html;
				try
				{					
					for (int i_snd=0; i_snd<1000; i_snd++) 
					{												
					}
					System.Web.Mail.SmtpMail.Send(myMail);  
				}
				catch (Exception){}


				//Update Histroy				
				localSQL="INSERT INTO workflow_RequestHistory(RequestID,HistoryDate,Action,ActionResult,User)"
					+ "  VALUES('" 
					+ SqlEscape(currentID) + "',now(),'Changed Status To "
					+ SqlEscape(lstStatus.SelectedItem.Text) + "','','" + SqlEscape(UserName) + "')";
				// The history row uses the status text, not the stored value.
				cds.ExecuteSQL(localSQL);

			}

			//if there is a new note, then send a note!
			if (Request["richEdit1"].ToString().Trim() !="")
			{
				// Mails both the requestor and the assignee, comma separated. This test trims, so
				// a note of only whitespace is stored above but sends no mail.
				System.Web.Mail.MailMessage myMail = new System.Web.Mail.MailMessage();
				myMail.From = "WorkFlowApp@workflow.example";
				string mailsend= hdnRequestorEmail.Text + "," + lstAssignedTo.SelectedItem.Value;

				myMail.To = mailsend;
				myMail.Cc = "";
				myMail.Subject = "A New note has been added for WorkFlow Issue No:" + lblRequestID.Text + ".";
				myMail.Body="<br><table width=100% border=0 bgcolor=#f6f6f6 cellspacing=0 cellpadding=3 "
					+ "style='font-family:arial;font-size:12px;border-top:1px solid black;border-right:1px solid black;border-left:1px solid black;border-bottom:1px solid black;'><tr>"
					+ "<td colspan=2 bgcolor=navy><font color=white size=2 face=arial><b>Request Details</font></b></td></tr>"
					+ "<tr><td style='border-bottom:1px outset;border-right:1px outset' width=70>Subject:</td><td style='border-bottom:1px outset' width=80%>"
					+ txtSubject.Text + "</td> </tr><tr><td valign=top style='border-right:1px outset'>Description:</td><td style='border-bottom:1px outset'>"
					+ Request["richEdit0"].ToString().Replace(SingleQuote,"''").Replace(DoubleQuote2,"")
					+ "</td></tr><tr><td valign=top style='border-bottom:1px outset;border-right:1px outset'>New Note:</td><td style='border-bottom:1px outset' style='border-bottom:1px outset'>"
					+ Request["richEdit1"].ToString().Replace(SingleQuote,"''").Replace(DoubleQuote2,"")
					+ "</td></tr></table><br><br>";

				System.Web.Mail.SmtpMail.SmtpServer = "localhost";
				myMail.BodyFormat = System.Web.Mail.MailFormat.Html;
				try
				{					
					for (int i_snd=0; i_snd<1000; i_snd++) 
					{												
					}
					System.Web.Mail.SmtpMail.Send(myMail);  
				}
				catch (Exception){}
			}


			// fn picks which opener page reloads: the project task list, the task list, or by
			// default the request frame. The popup then closes.
			if (Request["fn"] == "PM")
			{
				Response.Write("<script>opener.location.href='/Intranet/modSHPMTasks.aspx?userid=" + Server.UrlEncode(Request["userid"]) + "&ClientName=" + Server.UrlEncode(Request["ClientName"]) + "&ProjectName=" + Server.UrlEncode(Request["Projectname"]) + "&ProjectID=" + Server.UrlEncode(Request["ProjectID"]) + "';window.close()</script>");
			} 
			else if (Request["fn"] == "Tasks")
			{
				Response.Write("<script>opener.location.href='/Intranet/modSHTasks.aspx?userid=" + Server.UrlEncode(Request["userid"])  + "';window.close()</script>");
			}
			else
			{
				// Reloads the fr_modSHAppRequest frame inside the opener, passing the user id back
				// URL-encoded.
				Response.Write("<script>opener.document.frames['fr_modSHAppRequest'].location.href='/Intranet/modSHAppRequest.aspx?userid=" + Server.UrlEncode(Request["userid"])  + "';window.close()</script>");
			}

		}


	}
}
