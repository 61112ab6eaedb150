/*
 * Drives the admin pages through Browser sessions and checks the results in two places: the
 * portal's pages, and database rows read back with Scalar. Most tests make their own user, group,
 * tab or name, so runs do not match each other's data. Tests that change shared settings, the
 * licence count, tabs or an external app undo the change in a finally block. TopBar returns the
 * top frame that a freshly logged-in user sees, and several tests use it to check what that user
 * is shown.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace IntranetTests
{
	// The admin site (/IntranetAdmin): settings, licence and security, users and groups, tabs, external apps, SQL.
	public class AdminTests
	{
		/// <summary>
		/// Prefix for the admin page addresses used below.
		/// </summary>
		const string Admin = "/IntranetAdmin/";
		/// <summary>
		/// Fixed query string of key, colours and admin user id. The settings, security, html
		/// editor and tabs security pages are opened with it.
		/// </summary>
		const string Keys = "Key=k&Colors=336699~&UserID=admin";

		// The top bar (fr_top) that a user sees after logging in.
		static string TopBar(string user, string password)
		{
			// Each call starts a new Browser, so every top bar is read in a fresh session for that
			// user. The fr_top source found in the login frameset is relative to /Intranet/.
			var b = new Browser();
			return b.Get("/Intranet/" + Browser.FrameSrc(b.Login(user, password), "fr_top"));
		}

		/// <summary>
		/// Counts every account except Admin and guest. The licence tests hand this count to
		/// Activate and then expect adding users to be refused.
		/// </summary>
		static int Users()
		{
			return Convert.ToInt32(Db.Scalar("select count(*) from user_info where UserID != 'Admin' and UserID != 'guest'"));
		}

		[Fact]
		public void SettingsShowOnTheLoginPageAndTheTopBar()
		{
			Db.Activate();
			string name = Db.Unique("Company "), user = Db.NewUser("pw");
			var b = new Browser();
			try
			{
				b.Get(Admin + "settings.aspx?" + Keys);
				// The checkbox is posted as __EVENTTARGET, as its autopostback would send it, so
				// the page has handled the tick before the file is uploaded.
				b.Post("__EVENTTARGET", "chkCustomLogo", "chkCustomLogo", "on");
				byte[] gif = Convert.FromBase64String("R0lGODlhAQABAIAAAAAAAP///yH5BAEAAAAALAAAAAABAAEAAAIBRAA7");
				// The upload is expected to answer with the temporary logotmp.gif name. After
				// Save, the same bytes are expected at Logo/logo.gif.
				Assert.Contains("logotmp.gif", b.UploadTo(Admin + "settings.aspx?" + Keys, "image/gif", "FileName", "upload", gif, "cmdChangeLogo", "Upload"));
				Assert.Contains("message.aspx?status=y", b.Post("CompanyName", name, "TagLine", "Tag " + name, "cmdSave", "Save"));

				// The tag line must show on the login page, which is read from a Browser without a
				// session.
				Assert.Contains("Tag " + name, new Browser().Get("/Intranet/login.aspx"));
				string top = TopBar(user, "pw");
				Assert.Contains(name, top);
				Assert.Contains("src='/Intranet/Logo/logo.gif'", top);
				// Compares the served logo byte for byte with the uploaded data, not only checking
				// that an img tag points at it.
				Assert.Equal(gif, new Browser().Bytes("/Intranet/Logo/logo.gif"));
			}
			finally
			{
				// untick the custom logo (its file is removed) and put the seed's names back
				b.Get(Admin + "settings.aspx?" + Keys);
				// An unticked checkbox sends no field. So the checked attribute is removed from
				// the held HTML before the form is posted again.
				b.Html = b.Html.Replace("name=\"chkCustomLogo\" checked=\"checked\"", "name=\"chkCustomLogo\"");
				b.Post("CompanyName", "My Company", "TagLine", "Company Intranet", "cmdSave", "Save");
			}
		}

		[Fact]
		public void SecuritySavesAdminRightsAndRejectsAWrongKey()
		{
			Db.Activate();
			string user = Db.NewUser();
			var b = new Browser();
			string url = Admin + "security.aspx?" + Keys;
			b.Get(url);
			// Choosing the employee is an autopostback on lstEmployee. It is posted to url so that
			// the save after it applies to that user.
			b.PostTo(url, "__EVENTTARGET", "lstEmployee", "lstEmployee", user);
			// hdnTab selects the AdminAccess tab. Ticking only chkCharts is expected to store
			// PortalID 10 for the user in admin_security.
			b.PostTo(url, "hdnTab", "AdminAccess", "chkCharts", "on", "cmdSave", "Save");
			Assert.Equal(10, Convert.ToInt32(Db.Scalar("select PortalID from admin_security where UserID=@p0", user)));

			// The key is read before the bad one is posted, so the check afterwards shows the
			// stored key is unchanged.
			object key = Db.Scalar("select LKey from intranet");
			Assert.Contains("Please enter a valid Key!", b.PostTo(url, "hdnTab", "DataAccess", "txtKey", "not a key", "cmdSave", "Save"));
			Assert.Equal(key, Db.Scalar("select LKey from intranet"));
		}

		[Fact]
		public void UserAddedOnUsersAddLogsInAndAGroupChangeShowsOnUserEdit()
		{
			Db.Activate();
			string user = Db.Unique("u"), group = Db.Unique("g");
			var b = new Browser();
			b.Get(Admin + "users_add.aspx");
			// Save must return a page linking to user_edit for the new id. The closing quote in
			// the match stops a longer id with the same start from passing.
			Assert.Contains("user_edit.aspx?UserID=" + user + "\"", b.Post("txtUserID", user, "txtFName", "New", "txtLName", "User", "cmdSave", "Save"));

			var login = new Browser();
			// No password was set on users_add, so the first login, with any typed text, is
			// expected to show the password form.
			Assert.Contains("cmdSavePWD", login.Login(user, "typed"));
			// Saving a password there must lead on to the frameset whose top frame is
			// intranet_top.aspx.
			Assert.Contains("intranet_top.aspx", Browser.FrameSrc(login.Post("txtPassword", "first", "cmdSavePWD", "Save"), "fr_top"));
			// a user added with Active unticked is saved inactive
			string idle = Db.Unique("u");
			b.Get(Admin + "users_add.aspx");
			b.Post("txtUserID", idle, "chkActive", "", "cmdSave", "Save");
			Assert.Equal("N", Db.Scalar("select Active from user_info where UserID=@p0", idle));

			b.Get(Admin + "groups_add.aspx");
			b.Post("txtDepartment", group, "cmdSave", "Save");
			// The new group's id is found in user_group by its unique description.
			string id = Db.Scalar("select GroupID from user_group where GroupDesc=@p0", group).ToString();
			b.Get(Admin + "user_edit.aspx?UserID=" + user);
			b.Post("lstDepartment", id, "cmdSave", "Save");
			b.Get(Admin + "group_edit.aspx?GroupID=" + id);
			// The group is renamed after the user joins it. The user_edit list must then show the
			// new name on the user's selected option, which fails if the list still carried the
			// old name.
			b.Post("txtDepartment", group + "x", "cmdSave", "Save");
			Assert.Contains("selected=\"selected\" value=\"" + id + "\">" + group + "x<", b.Get(Admin + "user_edit.aspx?UserID=" + user));
		}

		[Fact]
		public void UserEditGivesItsConnectionsBackAndARenamedPmUserStaysInPm()
		{
			string user = Db.NewUser(), renamed = Db.Unique("r");
			// Gives the user a pm_users row, so the rename below has a level to carry across.
			Db.Exec("insert into pm_users(UserID, UserLevel) values(@p0, 'Power User')", user);
			var b = new Browser();
			// Reads the MySQL server's global Threads_connected. The count includes connections
			// from anything else running, which is why the check below allows a margin.
			Func<int> threads = () => Convert.ToInt32(Db.Scalar("select variable_value from information_schema.global_status where variable_name='Threads_connected'"));
			b.Get(Admin + "user_edit.aspx?UserID=" + user);
			int before = threads();
			for (int i = 0; i < 10; i++) b.Get(Admin + "user_edit.aspx?UserID=" + user);
			// Ten reloads must add fewer than five connections. A page that kept one connection
			// per load would add about ten.
			Assert.True(threads() - before < 5, "user_edit kept its connections");

			// Renaming through the same form is expected to move the pm_users row, keeping Power
			// User under the new id.
			b.Post("txtUserID", renamed, "cmdSave", "Save");
			Assert.Equal("Power User", Db.Scalar("select UserLevel from pm_users where UserID=@p0", renamed));
		}

		[Fact]
		public void MoreUsersThanTheLicenceAllowsLeadToTheLicencePageWhichRejectsAWrongKey()
		{
			// Activate is given the current user count. After that, users_add is expected to
			// redirect to license.aspx.
			Db.Activate(Users());
			try
			{
				var b = new Browser();
				b.Get(Admin + "users_add.aspx");
				Assert.Contains("license.aspx", b.Url.ToString());
				Assert.Contains("Please enter a valid Key!", b.PostTo(Admin + "license.aspx?fn=newkey", "txtKey", "not a key"));
				// After the wrong key is refused, LKey must still equal the count given to
				// Activate.
				Assert.Equal(Users().ToString(), Db.Scalar("select LKey from intranet"));
			}
			finally { Db.Activate(); }
		}

		[Fact]
		public void ImportAddsTheUsersOfAFileUpToTheLicence()
		{
			// The group name is unique, so the join below can only match the group this import
			// creates or finds.
			string a = Db.Unique("i"), c = Db.Unique("i"), d = Db.Unique("i"), group = Db.Unique("g");
			var b = new Browser();
			b.Get(Admin + "users_import.aspx");
			Db.Activate();
			// Two lines of seven comma-separated fields, with the group name last. The second
			// user's group is checked through user_group.
			string csv = a + ",Ann,Imp,Boss,a@x,1," + group + "\n" + c + ",Cy,Imp,Clerk,c@x,2," + group + "\n";
			// The reply reports how many lines were added, and both must have been taken.
			Assert.Contains("added: 2", b.UploadTo(Admin + "users_import.aspx?fn=import", "text/plain", "FileName", "upload", Encoding.ASCII.GetBytes(csv)));
			Assert.Equal(group, Db.Scalar("select GroupDesc from user_info join user_group on user_group.GroupID=user_info.GroupID where UserID=@p0", c));

			Db.Activate(Users());
			try
			{
				// With the licence at the current count, even a one-line import is expected to be
				// refused with a message about the licence.
				string html = b.UploadTo(Admin + "users_import.aspx?fn=import", "text/plain", "FileName", "upload", Encoding.ASCII.GetBytes(d + ",Di,Imp,T,d@x,3," + group + "\n"));
				Assert.Contains("your license allows", html);
				// The refused user must not be written to user_info.
				Assert.Null(Db.Scalar("select UserID from user_info where UserID=@p0", d));
			}
			finally { Db.Activate(); }
		}

		[Fact]
		public void ATabWithHtmlContentShowsInTheTopBarAndTabSecurityHidesIt()
		{
			Db.Activate();
			string tab = Db.Unique("Tab"), marker = Db.Unique("content "), allowed = Db.NewUser("pw"), other = Db.NewUser("pw");
			try
			{
				var b = new Browser();
				// tabdesc and tabname in the address name the tab the editor saves. elm1 carries
				// its HTML body.
				b.Get(Admin + "html_editor.aspx?" + Keys + "&tabdesc=" + tab + "&tabname=" + tab);
				b.Post("elm1", "<p>" + marker + "</p>", "cmdSave", "Save");
				string top = TopBar(other, "pw");
				// The top bar's setTab call for this tab holds the page address the tab opens.
				// That page is then fetched without a session to find the marker.
				string page = Regex.Match(top, "setTab\\('Tab_" + tab + "','([^']*)'").Groups[1].Value;
				Assert.Contains(marker, new Browser().Get(page));

				string url = Admin + "tabs_security.aspx?TabID=Tab_" + tab + "&" + Keys;
				b.Get(url);
				// Finds the access-grid row whose hidden field holds ~t~ and the allowed user's
				// id. Its number names that row's checkbox and changed flag.
				string n = Regex.Match(b.Html, "name=\"hdnSetAccess(\\d+)\" value=\"~t~" + allowed + "\"").Groups[1].Value;
				// Restricted access with only that row ticked and flagged Y must show the tab to
				// that user and hide it from the other.
				b.PostTo(url, "Access", "rdRestricted", "SetAccess" + n, "on", "hdnSetAccessChanged" + n, "Y", "cmdSave", "Save");
				Assert.Contains("Tab_" + tab, TopBar(allowed, "pw"));
				Assert.DoesNotContain("Tab_" + tab, TopBar(other, "pw"));
			}
			finally
			{
				// Deletes the row whose TabID is the test tab's id times 1000, then the tab
				// itself. The inner select sits in a derived table because MySQL refuses a delete
				// that selects straight from its own table.
				Db.Exec("delete from intranet_tabs where TabID = (select TabID from (select TabID from intranet_tabs where TabName=@p0) t) * 1000", tab);
				Db.Exec("delete from intranet_tabs where TabName=@p0", tab);
				// Walks up from the test's base directory until the folder holding 001_Intranet is
				// found, then deletes the HTML file the editor wrote under TabContent.
				string dir = AppDomain.CurrentDomain.BaseDirectory;
				while (!System.IO.Directory.Exists(dir + "/001_Intranet")) dir = System.IO.Path.GetDirectoryName(dir.TrimEnd('/'));
				System.IO.File.Delete(dir + "/001_Intranet/src/TabContent/" + tab + ".html");
			}
		}

		[Fact]
		public void TabAddedThroughTabsAddTabShowsInTheTopBarItReloads()
		{
			Db.Activate();
			string tab = Db.Unique("Tab"), user = Db.NewUser("pw");
			try
			{
				var b = new Browser();
				// The keys are the query string of the user's top frame after login. They are
				// reused so that tabs2 accepts the requests.
				string keys = Browser.FrameSrc(b.Login(user, "pw"), "fr_top").Split('?')[1];
				// two deletes in the window, one after the other, keep its keys for Add tab and its Save
				Db.Exec("insert into intranet_tabs (TabName, TabDesc) values (concat(@p0, 'del'), 'a'), (concat(@p0, 'del'), 'b')", tab);
				b.Get(Admin + "tabs2.aspx?" + keys);
				// Each delete link is taken from the HTML the previous request returned, and its
				// &amp; entities are decoded before it is followed.
				foreach (object id in new[] { Db.Scalar("select min(TabID) from intranet_tabs where TabName=concat(@p0, 'del')", tab), Db.Scalar("select max(TabID) from intranet_tabs where TabName=concat(@p0, 'del')", tab) })
					b.Get(System.Web.HttpUtility.HtmlDecode(Regex.Match(b.Html, "href='(tabs2.aspx\\?fn=delete&amp;TabID=" + id + "&amp;[^']*)'").Groups[1].Value));
				// Both rows must be gone, so neither delete may have been refused.
				Assert.Equal(0L, Convert.ToInt64(Db.Scalar("select count(*) from intranet_tabs where TabName=concat(@p0, 'del')", tab)));
				b.Post("cmdAdd", "Add tab");
				string html = b.Post("txtTabLabel", tab, "txtTabLink", "TabContent/none.html", "cmdSave", "Save");
				// Save answers with script that reloads fr_top. That address is followed to read
				// the top bar the user would get.
				string top = b.Get(Regex.Match(html, "fr_top.document.location.href='([^']*)'").Groups[1].Value);
				Assert.DoesNotContain("Invalid Request!", top);
				// settabs=off hides the views row only: the tab strip stands before it
				Assert.InRange(top.IndexOf("id='Tab_" + tab + "'"), 0, top.IndexOf("id=\"tblViewsRow\""));
			}
			finally { Db.Exec("delete from intranet_tabs where TabName in (@p0, concat(@p0, 'del'))", tab); }
		}

		[Fact]
		public void AnExternalAppsAddressIsFramedByItsModule()
		{
			// A unique path under the test site's stubs, so the module's frame can only match this
			// run's address.
			string url = Browser.Site + "/stubs/" + Db.Unique("app");
			var b = new Browser();
			try
			{
				// External app 10 is edited in place, and chkClear empties it again in finally.
				b.Get(Admin + "external_apps_edit.aspx?ID=10");
				b.Post("txtName", "Test app", "txtDesc", "d", "txtURL", url, "cmdSave", "Save");
				Assert.Contains("external_apps.aspx?fn=updated", b.Url.ToString());
				// modApp10 is read without a session for userid admin and must hold the stored
				// address.
				Assert.Contains(url, new Browser().Get("/Intranet/modApp10.aspx?userid=admin"));
			}
			finally
			{
				b.Get(Admin + "external_apps_edit.aspx?ID=10");
				b.Post("chkClear", "on", "cmdSave", "Save");
			}
		}

		[Fact]
		public void AppsAccessSetsAUsersLevelForTheWorkflow()
		{
			string user = Db.NewUser();
			var b = new Browser();
			string url = Admin + "apps_access.aspx?ID=2&UserID=admin";
			b.Get(url);
			string n = Regex.Match(b.Html, "name=\"hdnSetAccess(\\d+)\" value=\"" + user + "\"").Groups[1].Value;
			// Picking the IsAdmin radio on the user's row and flagging it changed must store Power
			// User in workflow_users.
			b.PostTo(url, "r" + n, "IsAdmin", "hdnSetAccessChanged" + n, "Y", "cmdSave", "Save");
			Assert.Equal("Power User", Db.Scalar("select UserLevel from workflow_users where UserID=@p0", user));
		}

		[Fact]
		public void AdminQueryShowsTheRowsOfASelect()
		{
			string user = Db.NewUser();
			var b = new Browser();
			b.Get(Admin + "admin_query.aspx");
			// The query selects the user's unique id, so a table cell holding it shows the query
			// ran and its rows were drawn as cells.
			Assert.Contains("<td>" + user + "</td>", b.Post("txtSQL", "SELECT UserID FROM user_info WHERE UserID='" + user + "'", "cmdAdd", "Run"));
		}
	}
}
