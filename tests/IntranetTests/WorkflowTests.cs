/*
 * Drives the RequestWorkflow pages through a Browser as Power User, User and Read Only workflow
 * users, and checks the outcome mostly in the workflow tables through Db. The helpers seed state
 * directly: License writes the app's CID, WorkflowUser adds a user with an email and a level,
 * NewType adds a request type with optional date labels, and RequestId finds a request by its
 * unique subject. MailWith polls the directory the SMTP receiver writes to. The licence value is
 * shared by every test that uses AppID 2, so the licence test writes Y back in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace IntranetTests
{
	// The request workflow app (/IntranetApps/RequestWorkflow) as the portal's modAppRequest module opens it.
	public class WorkflowTests
	{
		const string App = "/IntranetApps/RequestWorkflow/";

		// The licensed state of the workflow app (applications.CID, AppID 2), written by the test's own setup.
		static void License(string cid)
		{
			// Tests that need the app usable call this with "Y" first. Only the licence test
			// writes "0".
			Db.Exec("update applications set CID=@p0 where AppID=2 and AppType='workflow'", cid);
		}

		// A user with a workflow user level; returns the user id (the name shown is "<id> Test").
		static string WorkflowUser(string level)
		{
			string id = Db.NewUser("pw", "wf");
			Db.Exec("update user_info set Email=@p1 where UserID=@p0", id, id + "@example.test");
			Db.Exec("insert into workflow_users(UserID, UserLevel) values(@p0, @p1)", id, level);
			return id;
		}

		static string NewType(params string[] dateLabels)
		{
			string type = Db.Unique("type");
			Db.Exec("insert into workflow_requesttype(RequestType) values(@p0)", type);
			foreach (string label in dateLabels)
				Db.Exec("insert into workflow_dates(RequestTypeID, DateDesc) select ID, @p1 from workflow_requesttype where RequestType=@p0", type, label);
			return type;
		}

		static int RequestId(string subject)
		{
			// Subjects are made unique with Db.Unique, so the lookup by subject finds the one
			// request the test created.
			return Convert.ToInt32(Db.Scalar("select RequestID from workflow_request where Subject=@p0", subject));
		}

		// The mail the SMTP receiver wrote to .run/mail/ that holds the text.
		static bool MailWith(string text)
		{
			string dir = AppDomain.CurrentDomain.BaseDirectory;
			while (!Directory.Exists(Path.Combine(dir, ".run"))) dir = Path.GetDirectoryName(dir.TrimEnd('/'));
			// Checks up to 20 times, with the 100 ms sleep in the loop's increment after each
			// miss, so a mail has about two seconds to appear before false is returned.
			for (int i = 0; i < 20; i++, Thread.Sleep(100))
				if (Directory.GetFiles(Path.Combine(dir, ".run", "mail")).Any(f => File.ReadAllText(f).Contains(text)))
					return true;
			return false;
		}

		[Fact]
		public void RequestAddedListsWithTypeAndStatusAndAnEditWritesStatusHistoryAndNote()
		{
			License("Y");
			string requestor = WorkflowUser("Power User"), owner = WorkflowUser("User"), editor = WorkflowUser("Power User");
			string type = NewType(), subject = Db.Unique("printer ", 32);
			var b = new Browser();
			Assert.Contains(App + "default.aspx?UserID=" + requestor, b.Get("/Intranet/modAppRequest.aspx?vw=1&userid=" + requestor));

			b.Get(App + "addrequest.aspx?UserID=" + requestor);
			// The attachment is sent as application/octet-stream. The response must name
			// fr_modAppRequest, and reqduedate is posted in MM-dd-yyyy form.
			Assert.Contains("fr_modAppRequest", b.UploadAs("application/octet-stream", "FileName1", "log.zip", new byte[] { 80, 75 }, "lstRequestType", type, "lstAssignedTo", owner + "@example.test", "txtSubject", subject,
				"reqduedate", "06-30-2030", "richEdit0", "paper jam", "richEdit1", "first note", "cmdSave", "Save"));
			Assert.True(MailWith(subject), "the owner is mailed");
			string list = b.Get(App + "default.aspx?UserID=" + requestor);
			// Subject, type and Open must appear in that order on the list, with anything allowed
			// between the type cell and the status cell.
			Assert.Matches(subject + "</td><td>" + type + "</td>.*<td>Open</td>", list);

			int id = RequestId(subject);
			// The count is compared as a long. The like pattern matches a stored location that
			// ends in the uploaded file name.
			Assert.Equal(1L, Db.Scalar("select count(*) from workflow_requestattachments where RequestID=@p0 and AttachmentFileLoc like '%log.zip'", id));
			b.Get(App + "dlgWorkFlowEditRequest2.aspx?id=" + id + "&userid=" + editor);
			// Status 50 is expected to be stored as "50", logged in history as "Changed Status To
			// 50%", and shown as 50% on the list. The history and note are credited to the
			// editor's display name, which is the id followed by " Test".
			b.Post("lstStatus", "50", "reqduedate", "06-30-2030", "richEdit0", "paper jam", "richEdit1", "second note", "cmdSave", "Save");
			Assert.Equal("50", Db.Scalar("select Status from workflow_request where RequestID=@p0", id));
			Assert.Equal(editor + " Test", Db.Scalar("select User from workflow_requesthistory where RequestID=@p0 and Action='Changed Status To 50%'", id));
			Assert.Equal(editor + " Test", Db.Scalar("select NoteAuthor from workflow_requestnotes where RequestID=@p0 and NoteText='second note'", id));
			Assert.Contains("50%", b.Get(App + "default.aspx?UserID=" + requestor));
		}

		[Fact]
		public void RequestWithProjectAndImportantDateListsOnDefaultSHWF()
		{
			License("Y");
			string user = WorkflowUser("Power User");
			string type = NewType("Kickoff"), project = Db.Unique("proj"), subject = Db.Unique("sh ", 32);
			Db.Exec("insert into pm_project(ProjectName) values(@p0)", project);
			string projectId = Db.Scalar("select ProjectID from pm_project where ProjectName=@p0", project).ToString();
			var b = new Browser();
			Assert.Contains("defaultSHWF.aspx?UserID=" + user, b.Get("/Intranet/modSHAppRequest.aspx?vw=1&userid=" + user));

			b.Get(App + "dlgSHWorkflowAddRequestb.aspx?UserID=" + user);
			Assert.Contains("fr_modSHAppRequest", b.Post("lstProject", projectId, "lstRequestType", type, "txtSubject", subject,
				"reqduedate", "08-01-2030", "richEdit0", "desc", "richEdit1", "", "cmdSave", "Save"));
			int id = RequestId(subject);

			// the important dates are the admin's to set; a Power User's later save keeps them
			b.Get(App + "dlgSHWorkflowEditRequest.aspx?id=" + id + "&userid=admin");
			// datelabel_1 carries the value for the type's single date label, Kickoff, and is
			// posted as the admin user.
			b.Post("datelabel_1", "09-01-2030", "reqduedate", "08-01-2030", "richEdit0", "desc", "richEdit1", "", "cmdSave", "Save");
			b.Get(App + "dlgSHWorkflowEditRequest.aspx?id=" + id + "&userid=" + user);
			b.Post("lstStatus", "25", "reqduedate", "08-01-2030", "richEdit0", "desc", "richEdit1", "", "cmdSave", "Save");
			// The date saved as 09-01-2030 must still be shown after the Power User's save,
			// written without leading zeros as 9-1-2030.
			Assert.Contains("<b>9-1-2030", b.Get(App + "dlgSHWorkflowEditRequest.aspx?id=" + id + "&userid=" + user));

			// The SH list must show the id, project, subject and type in that order, then 25% from
			// the Power User's status change.
			Assert.Matches("<td>" + id + "</td><td>" + project + "</td><td>" + subject + "</td><td>" + type + "</td>.*<td>25%</td>",
				b.Get(App + "defaultSHWF.aspx?UserID=" + user));
		}

		[Fact]
		public void RequestTypeWithDateLabelsIsOfferedOnTheAddPageAndADuplicateIsRefused()
		{
			string user = WorkflowUser("Power User"), type = Db.Unique("type");
			var b = new Browser();
			b.Get(App + "dlgSHWorkflowAdminAddType.aspx?userid=" + user);
			Assert.Contains("Request Type added!", b.Post("txtRequestType", type, "txtDateLabel1", "Kickoff", "txtDateLabel2", "Go live", "cmdSave", "Save"));
			// The two labels posted give exactly two workflow_dates rows for the new type.
			Assert.Equal(2L, Db.Scalar("select count(*) from workflow_dates d join workflow_requesttype t on t.ID=d.RequestTypeID where t.RequestType=@p0", type));
			Assert.Contains("<option value=\"" + type + "\">", b.Get(App + "addrequest.aspx?UserID=" + user));

			b.Get(App + "dlgSHWorkflowAdminAddType.aspx?userid=" + user);
			Assert.Contains("Request Type already exists!", b.Post("txtRequestType", type, "txtDateLabel1", "Other", "cmdSave", "Save"));
			// The duplicate's extra label is not stored, so the count stays at 2.
			Assert.Equal(2L, Db.Scalar("select count(*) from workflow_dates d join workflow_requesttype t on t.ID=d.RequestTypeID where t.RequestType=@p0", type));
		}

		// The Delete links of the request lists and of the request types window are a Power User's.
		[Fact]
		public void OnlyAPowerUserDeletesARequestOrARequestType()
		{
			string user = WorkflowUser("User"), power = WorkflowUser("Power User"), type = NewType(), subject = Db.Unique("del ", 32);
			// The request is inserted directly, so the delete links can be tested without going
			// through an add page.
			Db.Exec("insert into workflow_request(Subject, RequestDate, DeploymentDate) values(@p0, now(), now())", subject);
			int id = RequestId(subject);
			object typeId = Db.Scalar("select ID from workflow_requesttype where RequestType=@p0", type);
			var b = new Browser();
			// The plain User's links go first and must leave both rows in place. The Power User
			// then uses the other pair of list and admin pages, so all four links are exercised.
			b.Get(App + "defaultSHWF.aspx?fn=deleteRequest&ID=" + id + "&UserID=" + user);
			b.Get(App + "dlgSHWorkflowAdmin.aspx?fn=delete&ID=" + typeId + "&UserID=" + user);
			Assert.Equal(1L, Db.Scalar("select count(*) from workflow_request where RequestID=@p0", id));
			Assert.Equal(1L, Db.Scalar("select count(*) from workflow_requesttype where ID=@p0", typeId));
			b.Get(App + "default.aspx?fn=deleteRequest&ID=" + id + "&UserID=" + power);
			b.Get(App + "dlgWorkflowAdmin.aspx?fn=delete&ID=" + typeId + "&UserID=" + power);
			Assert.Equal(0L, Db.Scalar("select count(*) from workflow_request where RequestID=@p0", id));
			Assert.Equal(0L, Db.Scalar("select count(*) from workflow_requesttype where ID=@p0", typeId));
		}

		// A Read Only user's Save, disabled on every add and edit page, and his delete links there change nothing.
		[Fact]
		public void AReadOnlyUsersSavesAndDeleteLinksChangeNothing()
		{
			License("Y");
			string ro = WorkflowUser("Read Only"), type = NewType(), subject = Db.Unique("ro ", 32);
			var b = new Browser();
			// The same form is posted to every add page. Because the subject is unique, one null
			// lookup in each table shows that no page saved it.
			foreach (string page in new[] { "addrequest.aspx", "dlgSHWorkflowAddRequest.aspx", "dlgSHWorkflowAddRequestb.aspx", "dlgSHWorkflowAddProject.aspx" })
			{
				b.Get(App + page + "?UserID=" + ro);
				b.Post("lstRequestType", type, "txtSubject", subject, "reqduedate", "06-30-2030", "richEdit0", "x", "richEdit1", "", "cmdSave", "Save");
			}
			Assert.Null(Db.Scalar("select RequestID from workflow_request where Subject=@p0", subject));
			Assert.Null(Db.Scalar("select RequestID from workflow_request_project where Subject=@p0", subject));

			Db.Exec("insert into workflow_request(Subject, RequestDate, DeploymentDate, Status) values(@p0, now(), now(), 'Open')", subject);
			int id = RequestId(subject);
			Db.Exec("insert into workflow_requestattachments(RequestID, AttachmentFileLoc) values(@p0, 'a.txt')", id);
			// The pm_task_attachment row uses the request id as its TaskID, so the SH edit page's
			// delete link reaches it through the same id.
			Db.Exec("insert into pm_task_attachment(TaskID, AttachmentLoc) values(@p0, 'a.txt')", id);
			b.Get(App + "dlgWorkFlowEditRequest2.aspx?fn=deleteAttachment&delID=" + Db.Scalar("select AttachmentID from workflow_requestattachments where RequestID=@p0", id) + "&id=" + id + "&userid=" + ro);
			b.Post("lstStatus", "50", "reqduedate", "06-30-2030", "richEdit0", "x", "richEdit1", "", "cmdSave", "Save");
			b.Get(App + "dlgSHWorkflowEditRequest.aspx?fn=deleteAttachment&delID=" + Db.Scalar("select AttachmentID from pm_task_attachment where TaskID=@p0", id) + "&id=" + id + "&userid=" + ro);
			b.Post("lstStatus", "25", "reqduedate", "06-30-2030", "richEdit0", "x", "richEdit1", "", "cmdSave", "Save");
			Assert.Equal("Open", Db.Scalar("select Status from workflow_request where RequestID=@p0", id));
			Assert.Equal(1L, Db.Scalar("select count(*) from workflow_requestattachments where RequestID=@p0", id));
			Assert.Equal(1L, Db.Scalar("select count(*) from pm_task_attachment where TaskID=@p0", id));

			// the edit pages disable Save for a User who is not the request's assignee, too
			string user = WorkflowUser("User");
			// With no assignee, both of the User's saves must leave the status at Open. Once
			// AssignedTo holds the user's display name, the saves go through and the later one,
			// 25, is what remains.
			foreach (string assignee in new[] { "", user + " Test" })
			{
				Db.Exec("update workflow_request set AssignedTo=@p1 where RequestID=@p0", id, assignee);
				b.Get(App + "dlgWorkFlowEditRequest2.aspx?id=" + id + "&userid=" + user);
				b.Post("lstStatus", "50", "reqduedate", "06-30-2030", "richEdit0", "x", "richEdit1", "", "cmdSave", "Save");
				b.Get(App + "dlgSHWorkflowEditRequest.aspx?id=" + id + "&userid=" + user);
				b.Post("lstStatus", "25", "reqduedate", "06-30-2030", "richEdit0", "x", "richEdit1", "", "cmdSave", "Save");
				Assert.Equal(assignee == "" ? "Open" : "25", Db.Scalar("select Status from workflow_request where RequestID=@p0", id));
			}
		}

		[Fact]
		public void AddingARequestWithoutTheLicenceLeadsToTheLicencePage()
		{
			string user = WorkflowUser("Power User"), type = NewType(), subject = Db.Unique("nolicence ", 32);
			License("0");
			// The finally block writes Y back, so a failed assertion does not leave the shared app
			// unlicensed for other tests.
			try
			{
				var b = new Browser(false);
				b.Get(App + "addrequest.aspx?UserID=" + user);
				b.Post("lstRequestType", type, "txtSubject", subject, "reqduedate", "06-30-2030", "richEdit0", "x", "richEdit1", "", "cmdSave", "Save");
				// Instead of storing the request, the save ends on the Intranet's workflow licence
				// page.
				Assert.EndsWith("/Intranet/appinfo_workflow.aspx", b.Url.ToString());
				Assert.Null(Db.Scalar("select RequestID from workflow_request where Subject=@p0", subject));
			}
			finally { License("Y"); }
		}
	}
}
