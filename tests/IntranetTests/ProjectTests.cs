/*
 * Exercises the project management pages: clients, projects, tasks, deliverables, attachments,
 * project type templates, the scorecards and key metrics. xUnit runs the constructor before each
 * test, so every test starts with the licence activated and the pm application marked licensed.
 * Tests make PM users with PmUser, and make clients, projects and tasks straight in the database
 * with Project and Task. The project string "project~client~id" is split on ~ and joined again
 * with task data to build the ids the dialogs take. Results are read back through Browser and Db,
 * and the mail the site sent is searched with MailWith.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace IntranetTests
{
	// Project management: each module as the workspace frames it (<PortalName>.aspx?vw=&userid=, the task and
	// deliverable lists as modPMClients links to them), each dialog as OpenDialogWin opens it (dlg<Name>.aspx?vw=&userid=&id=&fn=).
	public class ProjectTests
	{
		const string P = "/Intranet/";

		public ProjectTests()
		{
			Db.Activate();
			Db.Exec("update applications set CID='Y' where AppType='pm'");	// the licensed PM application
		}

		// A user of the PM application at the level; his name is "<id> Test", his mail <id>@example.test.
		static string PmUser(string level)
		{
			// The id starts with pm. The level is stored in pm_users exactly as given; the tests
			// use Power User, User and Read Only.
			string id = Db.NewUser("pw", "pm");
			Db.Exec("update user_info set Email=@p1 where UserID=@p0", id, id + "@example.test");
			Db.Exec("insert into pm_users(UserID, UserLevel) values(@p0, @p1)", id, level);
			return id;
		}

		static string Dialog(string name, string user, string id = "undefined")
		{
			// id is URL-encoded because it joins names with ~ and those names may hold spaces or
			// &.
			return P + "dlg" + name + ".aspx?vw=1&userid=" + user + "&id=" + HttpUtility.UrlEncode(id) + "&fn=undefined";
		}

		// A client and a project of the test's own: "project~client~projectid". The task dialogs need a task type to exist.
		static string Project(string type = "")
		{
			// insert ignore keeps a duplicate key from failing the test when the General type is
			// already stored.
			Db.Exec("insert ignore into workflow_requesttype(RequestType) values('General')");
			string client = "Client " + Db.Unique(), project = "Project " + Db.Unique();
			Db.Exec("insert into pm_client(ClientName) values(@p0)", client);
			// The project takes its client's ClientID by looking up the client's name, and it runs
			// from ten days ago to ten days from now. type is empty unless a test gives one.
			Db.Exec("insert into pm_project(ProjectName, ClientID, ProjectType, StartDate, DueDate) select @p0, ClientID, @p2, now() - interval 10 day, now() + interval 10 day from pm_client where ClientName=@p1", project, client, type);
			// A result looks like "Project 1a2b3c4d~Client 5e6f7a8b~17".
			return project + "~" + client + "~" + Db.Scalar("select ProjectID from pm_project where ProjectName=@p0", project);
		}

		static string Task(string project, string owner, string estimate = null)
		{
			string task = "Task " + Db.Unique();
			// The task gets status 0 and a due date five days from now. owner goes into
			// AssignedTo, where an empty string means no assignee, and estimate goes into
			// TimeEstimate, which is null by default.
			Db.Exec("insert into workflow_request(ProjectID, Subject, Status, AssignedTo, RequestDate, DeploymentDate, TimeEstimate) values(@p0, @p1, '0', @p2, now(), now() + interval 5 day, @p3)",
				project.Split('~')[2], task, owner, estimate);
			return task;
		}

		/// <summary>
		/// Throws when no task has that subject, because Scalar then returns null.
		/// </summary>
		static string TaskId(string task) { return Db.Scalar("select RequestID from workflow_request where Subject=@p0", task).ToString(); }

		static string Tasks(Browser b, string user, string project)
		{
			var p = project.Split('~');
			// Opens the project's task list the way modPMClients links to it: the client and
			// project names encoded, the id as it is.
			return b.Get(P + "modPMTasks.aspx?userid=" + user + "&ClientName=" + HttpUtility.UrlEncode(p[1]) + "&ProjectName=" + HttpUtility.UrlEncode(p[0]) + "&ProjectID=" + p[2]);
		}

		// Saves the task through dlgPMEditTask (the date picker's and editors' fields as the browser posts them).
		static string EditTask(Browser b, string user, string project, string task, params string[] fields)
		{
			b.Get(Dialog("PMEditTask", user, project + "~" + TaskId(task)));
			// The fixed fields come first and the test's fields after them, so PostTo's overlay
			// lets a test replace any of them, for example richEdit0.
			return b.Post(new[] { "reqduedate", "12-20-2030", "richEdit0", "", "richEdit1", "", "cmdSave", "Save" }.Concat(fields).ToArray());
		}

		static bool MailWith(string text)
		{
			// Walks up from the test binaries' folder to the first folder that holds .run, then
			// searches every file in its mail folder for the text.
			string dir = AppDomain.CurrentDomain.BaseDirectory;
			while (!Directory.Exists(Path.Combine(dir, ".run"))) dir = Path.GetDirectoryName(dir.TrimEnd('/'));
			return Directory.GetFiles(Path.Combine(dir, ".run", "mail")).Any(f => File.ReadAllText(f).Contains(text));
		}

		[Fact]
		public void ClientAndProjectAddedListInClientsAndTheApproversAreMailed()
		{
			// The client's name contains &, so the listing must HTML-encode it in the heading and
			// URL-encode it in the link.
			string pu = PmUser("Power User"), client = "Client & Co " + Db.Unique(), project = "Project " + Db.Unique();
			var b = new Browser();
			b.Get(Dialog("AddClient_z", pu));
			Assert.Contains("fr_modPMClients", b.Post("txtClientName", client, "txtNotes", "new", "cmdSave", "Save"));
			string cid = Db.Scalar("select ClientID from pm_client where ClientName=@p0", client).ToString();
			b.Get(Dialog("PMAddProject", pu));
			// A two-byte .zip file is sent as application/octet-stream. richEdit0 holds
			// backslashes that are checked again further down.
			b.UploadAs("application/octet-stream", "FileName1", "plan.zip", new byte[] { 80, 75 }, "txtSubject", project, "lstDepartment", cid, "lstAssignedTo", pu + "@example.test", "reqduedate", "03-15-2030", "richEdit0", @"the site at \\web\new", "richEdit1", "", "cmdSave", "Save");
			string html = b.Get(P + "modPMClients.aspx?vw=1&userid=" + pu);
			Assert.Contains("<b>" + HttpUtility.HtmlEncode(client) + "</b>", html);
			Assert.Contains("ClientName=" + HttpUtility.UrlEncode(client) + "&amp;ProjectName=" + HttpUtility.UrlEncode(project), html);
			// The new project's mail is checked by its subject line and by the approver address it
			// was sent to.
			Assert.True(MailWith("Subject: " + project + "_New WorkFlow Project has been created"));
			Assert.True(MailWith("approver1@workflow.example"));
			// Each backslash typed in richEdit0 comes back doubled inside the editor's JavaScript
			// string, so the text keeps its backslashes when the script reads it.
			Assert.Contains(@"editor1.create(""the site at \\\\web\\new"");", b.Get(Dialog("PMEditProject", pu, Db.Scalar("select ProjectID from pm_project where ProjectName=@p0", project).ToString())));
			// archives that the browser sends as a generic binary stream are attached, on the new project and on its edit
			b.UploadAs("application/octet-stream", "FileName1", "more.zip", new byte[] { 80, 75 }, "reqduedate", "03-15-2030", "richEdit0", "", "richEdit1", "", "cmdSave", "Save");
			// The upload just before this posts the edit dialog that was loaded above, so the
			// project now has the archive added at creation and the one added on edit.
			Assert.Equal(2L, Db.Scalar("select count(*) from pm_projectattachment a join pm_project p on p.ProjectID=a.ProjectID where ProjectName=@p0 and AttachmentLoc like '%.zip'", project));
		}

		[Fact]
		public void ClientWithoutProjectsListsInClientsWhereItIsEditedAndDeletedAndEveryProjectStillLists()
		{
			string pu = PmUser("Power User"), client = "Client " + Db.Unique(), project = Project();
			var b = new Browser();
			b.Get(Dialog("AddClient_z", pu));
			b.Post("txtClientName", client, "txtNotes", "new", "cmdSave", "Save");
			string cid = Db.Scalar("select ClientID from pm_client where ClientName=@p0", client).ToString();
			// a project whose client was deleted
			Db.Exec("delete from pm_client where ClientName=@p0", project.Split('~')[1]);
			string html = b.Get(P + "modPMClients.aspx?vw=1&userid=" + pu);
			// The new client's delete link must be followed by a row reading No Projects have been
			// added, and the lookahead keeps the match from crossing a </tr>.
			Assert.Matches("confirmDeleteClient\\(" + cid + "\\)[^<]*<img[^>]*></a></td></tr><tr[^>]*>(?:(?!</tr>).)*No Projects have been added", html);
			// The project whose client row was deleted is still listed.
			Assert.Contains("ProjectName=" + HttpUtility.UrlEncode(project.Split('~')[0]), html);

			b.Get(Dialog("PMEditClient", pu, cid));
			b.Post("txtClientName", client + " Ltd", "cmdSave", "Save");
			Assert.Contains("<b>" + client + " Ltd</b>", b.Get(P + "modPMClients.aspx?vw=1&userid=" + pu));
			// The module's fn=deleteClient link removes the client, so its bold heading is gone
			// from the page it returns.
			Assert.DoesNotContain("<b>" + client, b.Get(P + "modPMClients.aspx?fn=deleteClient&ID=" + cid + "&userid=" + pu));
		}

		[Fact]
		public void AReadOnlyUsersDeleteLinksInTheProjectDialogLeaveTheAttachmentAndTeamMember()
		{
			string ro = PmUser("Read Only"), pu = PmUser("Power User"), pid = Project().Split('~')[2];
			Db.Exec("insert into pm_projectattachment(ProjectID, AttachmentLoc) values(@p0, 'plan.txt')", pid);
			Db.Exec("insert into pm_team(ProjectID, Name) values(@p0, 'Bo Team')", pid);
			var b = new Browser();
			foreach (string user in new[] { ro, pu })
			{
				// the dialog's reloadWith(fn, id, tab) after the confirm
				b.Get(P + "dlgPMEditProject.aspx?fn=deleteAttachment&delID=" + Db.Scalar("select max(AttachmentID) from pm_projectattachment where ProjectID=@p0", pid) + "&hdnTab=Attachments&id=" + pid + "&userid=" + user);
				b.Get(P + "dlgPMEditProject.aspx?fn=deleteTeam&delID=" + Db.Scalar("select max(TeamID) from pm_team where ProjectID=@p0", pid) + "&hdnTab=Team&id=" + pid + "&userid=" + user);
				// The Read Only user goes first and must leave both rows; the Power User's
				// identical links then remove them.
				Assert.Equal(user == ro ? 1L : 0L, Db.Scalar("select count(*) from pm_projectattachment where ProjectID=@p0", pid));
				Assert.Equal(user == ro ? 1L : 0L, Db.Scalar("select count(*) from pm_team where ProjectID=@p0", pid));
			}
		}

		// A Read Only user's Save and delete links in the task and project dialogs change nothing, as their disabled Save says;
		// the attachments dialog's upload is a Power User's.
		[Fact]
		public void AReadOnlyUsersSavesAndDeleteLinksInTheTaskAndProjectDialogsChangeNothing()
		{
			// The task is made without an assignee.
			string ro = PmUser("Read Only"), user = PmUser("User"), project = Project(), task = Task(project, ""), id = TaskId(task), added = "Task " + Db.Unique();
			var p = project.Split('~');
			Db.Exec("insert into pm_task_attachment(TaskID, AttachmentLoc) values(@p0, 'a.txt')", id);
			// The attachments dialog's id has the form project~client~task~T~projectid~~taskid.
			string att = Db.Scalar("select AttachmentID from pm_task_attachment where TaskID=@p0", id).ToString(), attachments = p[0] + "~" + p[1] + "~" + task + "~T~" + p[2] + "~~" + id;
			var b = new Browser();
			// The edit dialog's delete link passes fnDel and delID, while the attachments dialog's
			// link passes fn and AttachmentID; both are tried as the Read Only user.
			b.Get(P + "dlgPMEditTask.aspx?fnDel=deleteAttachment&delID=" + att + "&hdnTab=Attachments&id=" + HttpUtility.UrlEncode(project + "~" + id) + "&userid=" + ro);
			b.Get(P + "dlgPMAttachments.aspx?fn=deleteAttachment&AttachmentID=" + att + "&id=" + HttpUtility.UrlEncode(attachments) + "&UserID=" + ro);
			Assert.Equal(1L, Db.Scalar("select count(*) from pm_task_attachment where TaskID=@p0", id));
			EditTask(b, ro, project, task, "lstStatus", "20");
			// Status 20 posted by the Read Only user must leave the task at 0.
			Assert.Equal("0", Db.Scalar("select Status from workflow_request where RequestID=@p0", id));
			b.Get(Dialog("PMAddTask", ro, project));
			b.Post("txtSubject", added, "lstStatus", "20", "reqduedate", "01-20-2030", "richEdit0", "", "richEdit1", "", "cmdSave", "Save");
			b.Get(Dialog("PMAddProject", ro));
			b.Post("txtSubject", added, "reqduedate", "03-15-2030", "richEdit0", "", "richEdit1", "", "cmdSave", "Save");
			// Neither the task nor the project named by added was created.
			Assert.Null(Db.Scalar("select RequestID from workflow_request where Subject=@p0", added));
			Assert.Null(Db.Scalar("select ProjectID from pm_project where ProjectName=@p0", added));
			// and a User's Save, which the dialogs disable unless he is the task's assignee or the project's owner
			foreach (string who in new[] { ro, user })
			{
				// Both the Read Only user and the plain User, who is not yet the project's owner,
				// try to set the project's Category.
				b.Get(Dialog("PMEditProject", who, p[2]));
				b.Post("txtCategory", added, "reqduedate", "03-15-2030", "richEdit0", "", "richEdit1", "", "cmdSave", "Save");
			}
			EditTask(b, user, project, task, "lstStatus", "20");
			Assert.Null(Db.Scalar("select ProjectID from pm_project where Category=@p0", added));
			// The task has no assignee, so the User's status change does not take either.
			Assert.Equal("0", Db.Scalar("select Status from workflow_request where RequestID=@p0", id));
			// Owner is set to the User's display name, <id> Test; after that, his task save and
			// project save both go through.
			Db.Exec("update pm_project set Owner=@p1 where ProjectID=@p0", p[2], user + " Test");
			EditTask(b, user, project, task, "lstStatus", "20");
			b.Get(Dialog("PMEditProject", user, p[2]));
			b.Post("txtCategory", added, "reqduedate", "03-15-2030", "richEdit0", "", "richEdit1", "", "cmdSave", "Save");
			Assert.Equal("20", Db.Scalar("select Status from workflow_request where RequestID=@p0", id));
			Assert.NotNull(Db.Scalar("select ProjectID from pm_project where Category=@p0", added));
			b.Get(Dialog("PMAttachments", user, attachments));
			b.Upload("FileName1", added + ".txt", new byte[] { 104, 105 }, "cmdSave", "Save");
			// The deliverable attachments dialog's id has the form
			// project~client~task~taskid~projectid~D~taskid.
			b.Get(Dialog("PMAttachmentsD", user, p[0] + "~" + p[1] + "~" + task + "~" + id + "~" + p[2] + "~D~" + id));
			b.Upload("FileName1", added + ".txt", new byte[] { 104, 105 }, "cmdSave", "Save");
			// The User's uploads in both attachment dialogs add nothing: one task attachment
			// remains, the one seeded above, and none is stored under that DeliverableID.
			Assert.Equal(1L, Db.Scalar("select count(*) from pm_task_attachment where TaskID=@p0", id));
			Assert.Equal(0L, Db.Scalar("select count(*) from pm_deliverable_attachment where DeliverableID=@p0", id));
		}

		[Fact]
		public void TaskAndDeliverableAddedListInTheirModules()
		{
			string pu = PmUser("Power User"), project = Project(), task = "Task " + Db.Unique(), deliverable = "Deliverable " + Db.Unique();
			var b = new Browser();
			b.Get(Dialog("PMAddTask", pu, project));
			b.Post("txtSubject", task, "lstAssignedTo", pu + "@example.test", "lstStatus", "20", "reqduedate", "01-20-2030", "richEdit0", "", "richEdit1", "", "cmdSave", "Save");
			Assert.Contains(">" + task + "</td>", Tasks(b, pu, project));
			var p = project.Split('~');
			// The deliverable dialog's id has the form project~client~task~projectid~taskid.
			b.Get(Dialog("PMAddDeliverable", pu, p[0] + "~" + p[1] + "~" + task + "~" + p[2] + "~" + TaskId(task)));
			b.Post("txtDeliverableDesc", deliverable, "startdate", "01-02-2030", "duedate", "01-10-2030", "lstOwner", pu + " Test", "cmdSave", "Save");
			string html = b.Get(P + "modPMDeliverables.aspx?userid=" + pu + "&ProjectID=" + p[2] + "&TaskName=" + task + "&TaskID=" + TaskId(task));
			// Dates typed as MM-dd-yyyy are listed as MM/dd/yyyy, followed by the owner's display
			// name.
			Assert.Contains(">" + deliverable + "</td><td>01/02/2030</td><td>01/10/2030</td><td>" + pu + " Test</td>", html);
		}

		[Fact]
		public void CompletingTasksMovesThemOutOfMyTasksAndIntoTheScorecards()
		{
			string pu = PmUser("Power User"), project = Project(), name = project.Split('~')[0];
			// Two tasks assigned to the Power User's display name, with estimates of 4 and 2
			// hours; the third task has no dates and no assignee, and My Tasks still lists it.
			string first = Task(project, pu + " Test", "4"), second = Task(project, pu + " Test", "2");
			Db.Exec("insert into workflow_request(ProjectID, Subject, Status) values(@p0, @p1, '0')", project.Split('~')[2], "undated " + first);
			var b = new Browser();
			Assert.Contains(">undated " + first + "</a>", b.Get(P + "modPMMyTasks.aspx?vw=1&userid=" + pu));
			Assert.Contains(">" + first + "</a>", b.Html);
			// Completing the first task with 6 hours spent against 4 estimated takes it out of My
			// Tasks while the second stays.
			EditTask(b, pu, project, first, "lstStatus", "100", "txtTimeSpent", "6", "txtEstimate", "4");
			string html = b.Get(P + "modPMMyTasks.aspx?vw=1&userid=" + pu);
			Assert.DoesNotContain(">" + first + "</a>", html);
			Assert.Contains(">" + second + "</a>", html);
			html = b.Get(P + "modPMScorecard.aspx?vw=1&userid=" + pu);
			// 33% matches one completed task out of the project's three.
			Assert.Matches(">" + name + "</td>\\s*<td[^>]*>[^<]*</td>\\s*<td[^>]*>\\d+%</td>\\s*<td[^>]*>33%</td>", html);
			EditTask(b, pu, project, second, "lstStatus", "100", "txtTimeSpent", "5", "txtEstimate", "2");
			// the project's row: estimated 4+2, actual 6+5, variance 11-6
			html = Regex.Replace(b.Get(P + "modPMTimeScorecard.aspx?vw=1&userid=" + pu), "<[^>]*>|&nbsp;|\\s+", " ");
			// Tags, &nbsp; and runs of whitespace become spaces before matching, so the row reads
			// as Project: name 6 11 5.
			Assert.Matches("Project: +" + name + " +6 +11 +5 ", html);
		}

		[Fact]
		public void AttachmentUploadedOnATaskListsAndOpensInBothTaskDialogs()
		{
			string pu = PmUser("Power User"), project = Project(), task = Task(project, ""), file = "att" + Db.Unique() + ".txt";
			var p = project.Split('~');
			var b = new Browser();
			b.Get(Dialog("PMAttachments", pu, p[0] + "~" + p[1] + "~" + task + "~T~" + p[2] + "~~" + TaskId(task)));
			b.Upload("FileName1", file, new byte[] { 104, 105 }, "cmdSave", "Save");
			// The file is linked with a single-quoted href. listed is relative to /Intranet/,
			// while inTask is resolved against the edit dialog's address, which is Url when it is
			// fetched.
			string listed = Regex.Match(b.Get(Dialog("PMAttachments", pu, p[0] + "~" + p[1] + "~" + task + "~T~" + p[2] + "~~" + TaskId(task))), "href='([^']*" + file + ")'").Groups[1].Value;
			string inTask = Regex.Match(b.Get(Dialog("PMEditTask", pu, project + "~" + TaskId(task))), "href='([^']*" + file + ")'").Groups[1].Value;
			// Both links return the uploaded content.
			Assert.Equal("hi", b.Get(P + listed));
			Assert.Equal("hi", b.Get(inTask));
			// Deletes the uploaded file from the site's Attachments folder, which is found by
			// cutting the test directory's path at its first occurrence of tests.
			File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory.Split(new[] { "tests" }, StringSplitOptions.None)[0], "001_Intranet", "src", "Attachments", file));
		}

		[Fact]
		public void TemplateAddsItsTasksToANewProject()
		{
			string pu = PmUser("Power User"), type = "Type " + Db.Unique(), project = "Project " + Db.Unique(), t = Db.Unique();
			var b = new Browser();
			b.Get(Dialog("PTemplates", pu));
			b.Post("cmdAdd", "Add Project Type");
			// hdnCount gives how many numbered txt fields the page reads, so two steps are saved
			// with the new type.
			b.Post("txtRequestType", type, "hdnCount", "2", "txt1", "design " + t, "txt2", "build " + t, "cmdSave", "Save");
			string typeId = Db.Scalar("select ID from workflow_requesttype where RequestType=@p0", type).ToString();
			b.Get(P + "dlgPMTemplatesEdit.aspx?id=" + typeId + "&userid=" + pu);
			// The edit raises the count to 3 and adds a third step. On save the page returns to
			// dlgPTemplates, which lists the type.
			b.Post("hdnCount", "3", "txt3", "launch " + t, "cmdSave", "Save");
			Assert.Contains("dlgPTemplates.aspx", b.Url.ToString());
			Assert.Contains(">" + type + "</td>", b.Html);
			b.Get(P + "dlgPMTemplatesAdd.aspx?userid=" + pu);
			// Adding a type whose name is already stored is refused with a message.
			Assert.Contains("Project Type already exists!", b.Post("txtRequestType", type, "hdnCount", "1", "txt1", "x", "cmdSave", "Save"));
			// Takes the client of a fresh project so the new project has a client to belong to.
			string cid = Db.Scalar("select ClientID from pm_project where ProjectID=@p0", Project().Split('~')[2]).ToString();
			b.Get(Dialog("PMAddProject", pu));
			b.Post("txtSubject", project, "lstRequestType", typeId, "lstDepartment", cid, "reqduedate", "03-15-2030", "richEdit0", "", "richEdit1", "", "cmdSave", "Save");
			// Tasks only uses the project's name and id, so c just fills the client slot.
			string html = Tasks(b, pu, project + "~c~" + Db.Scalar("select ProjectID from pm_project where ProjectName=@p0", project));
			foreach (string task in new[] { "design ", "build ", "launch " })
				Assert.Contains(">" + task + t + "</td>", html);
		}

		[Fact]
		public void KeyMetricsCountTheTasksOnEveryLoad()
		{
			string pu = PmUser("Power User"), project = Project(), other = Project();
			var p = project.Split('~');
			Task(project, "");
			// a task completed under each of the two complete statuses, and another client's project of the same name and category
			foreach (string status in new[] { "100", "Complete" })
				Db.Exec("insert into workflow_request(ProjectID, Subject, Status, DeploymentDate, CompleteDate) values(@p0, 'done', @p1, now() + interval 5 day, now())", p[2], status);
			// Both projects get the first project's name and the category Web, so their rows can
			// only be told apart by the client heading above each.
			Db.Exec("update pm_project set ProjectName=@p1, Category='Web' where ProjectID in (@p0, @p2)", p[2], p[0], other.Split('~')[2]);
			Task(other, "");
			var b = new Browser();
			// Three loads must give the same counts each time.
			for (int i = 0; i < 3; i++)
			{
				// For the first client: 3 tasks; 2 completed, under 100 and under Complete; 2 on
				// time; 0 late; and 1 nearing due, the open task due in five days. The lookahead
				// that refuses Client keeps each match inside one client's block.
				string html = b.Get(P + "modSHPMKeyMetrics.aspx?vw=1&userid=" + pu);
				// tasks, completed, on time, late, nearing due
				Assert.Matches(p[1] + "</b>(?:(?!Client )[\\s\\S])*>" + p[0] + "</td>\\s*<td[^>]*>3</td>\\s*<td[^>]*>2</td>\\s*<td[^>]*>2</td>\\s*<td[^>]*><font[^>]*>0</td>\\s*<td[^>]*><font[^>]*><b>1</td>", html);
				// The other client's project with the same name counts only its own task.
				Assert.Matches(other.Split('~')[1] + "</b>(?:(?!Client )[\\s\\S])*>" + p[0] + "</td>\\s*<td[^>]*>1</td>\\s*<td[^>]*>0</td>", html);
			}
		}

		[Fact]
		public void UserCannotCompleteHisTaskWithoutHours()
		{
			string user = PmUser("User"), project = Project(), task = Task(project, user + " Test");
			// a project whose name holds an ampersand, which the page's return to the dialog keeps
			Db.Exec("update pm_project set ProjectName=concat('R&D ', ProjectName) where ProjectID=@p0", project.Split('~')[2]);
			// The project string is updated to the new name so the dialog ids built from it match.
			project = "R&D " + project;
			var b = new Browser();
			// A User who marks his own task 100 without hours spent gets this warning and the
			// status stays at 0.
			Assert.Contains("Please enter your hours spent on task before marking Complete!", EditTask(b, user, project, task, "lstStatus", "100"));
			// The page's way back to the dialog carries the project name with its & URL-encoded in
			// id.
			Assert.Contains("location.href='dlgPMEditTask.aspx?id=" + HttpUtility.UrlEncode(project + "~" + TaskId(task)) + "&userid=", b.Html);
			Assert.Equal("0", Db.Scalar("select Status from workflow_request where Subject=@p0", task));
			// With 3 hours the same save completes the task. richEdit0's backslashes come back
			// doubled in the editor script, and a note row is written with the user's display name
			// as its author.
			EditTask(b, user, project, task, "lstStatus", "100", "txtTimeSpent", "3", "richEdit1", "done", "richEdit0", @"logs in C:\temp\new");
			Assert.Equal("100", Db.Scalar("select Status from workflow_request where Subject=@p0", task));
			Assert.Contains(@"editor1.create(""logs in C:\\temp\\new"");", b.Get(Dialog("PMEditTask", user, project + "~" + TaskId(task))));
			Assert.Equal(user + " Test", Db.Scalar("select NoteAuthor from workflow_requestnotes where RequestID=@p0", TaskId(task)));
		}
	}
}
