/*
 * Checks the logged-in frameset: the top bar's tabs and views, the workspace that frames a view's
 * modules, the view dialogs, and set_mod's layout saves. Each test inserts its own view rows under
 * a random id from NewViewID. It logs in through LoggedIn, which hands back the frameset's fr_top
 * and fr_main addresses. Rows added to shared tables, such as intranet_tabs or the admin's
 * user_portals, are deleted in finally.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace IntranetTests
{
	public class DashboardTests
	{
		/// <summary>
		/// Shared by NewViewID. Next(10000) gives 0 to 9999, so ids run from 20000 to 29999.
		/// </summary>
		static readonly Random Rnd = new Random();

		// a view id of the test's own (the pages read it as a 16-bit number)
		static int NewViewID() { return 20000 + Rnd.Next(10000); }

		/// <summary>
		/// Logs in with password pw, so only users made with that password can be used. Both frame
		/// sources are made absolute under /Intranet/.
		/// </summary>
		static Browser LoggedIn(string user, out string top, out string main)
		{
			var b = new Browser();
			string frames = b.Login(user, "pw");
			top = "/Intranet/" + Browser.FrameSrc(frames, "fr_top");
			main = "/Intranet/" + Browser.FrameSrc(frames, "fr_main");
			return b;
		}

		[Fact]
		public void TopBarShowsTabsAndViewsAndTheWorkspaceFramesEachPortalOfTheView()
		{
			Db.Activate();
			string user = Db.NewUser("pw");
			int vw = NewViewID();
			Db.Exec("insert into user_views(UserID, ViewID, ViewName, ViewDesc) values(@p0, @p1, 'v', @p2)", user, vw, "View " + user);
			// Copies modNotes and modTasks from portals into the view, each at a fixed place and
			// size.
			Db.Exec("insert into user_portals(UserID, ViewID, PortalID, PortalName, X, Y, Width, Height) " +
				"select @p0, @p1, PortalID, PortalName, 40, 50, 300, 250 from portals where PortalName in ('modNotes', 'modTasks')", user, vw);
			Db.Exec("insert into intranet_tabs(TabName, TabDesc, Page) values(@p0, @p1, 'TabContent/none.html')", "T" + user, "Tab " + user);
			try
			{
				string top, main;
				var b = LoggedIn(user, out top, out main);
				string bar = b.Get(top);
				Assert.Contains("id='Tab_T" + user + "'", bar);
				Assert.Contains("View " + user, bar);
				// The same top bar address with UserID swapped for admin must be refused, since
				// the rest of the query belongs to this user.
				Assert.Contains("Invalid Request!", b.Get(top.Replace("UserID=" + user, "UserID=admin")));

				string ws = b.Get(main + "&vw=" + vw);
				// Collects the page name from every fr_ frame's src. Sorting makes the check
				// independent of the order the workspace writes them.
				var shown = Regex.Matches(ws, "name=(fr_\\w+)\\s+src ='(\\w+)\\.aspx").Cast<Match>().Select(m => m.Groups[2].Value).ToList();
				Assert.Equal(new[] { "modNotes", "modTasks" }, shown.OrderBy(s => s));
				Assert.Contains("'modNotes'+MAXOFFTOP+", ws);
				Assert.Contains("name=\"frm\"", ws);
			}
			finally { Db.Exec("delete from intranet_tabs where TabName=@p0", "T" + user); }
		}

		[Fact]
		public void ViewDialogsAddRenameAndDeleteAView()
		{
			Db.Activate();
			string user = Db.NewUser("pw"), other = Db.NewUser("pw");
			int vw = NewViewID();
			Db.Exec("insert into user_views(UserID, ViewID, ViewName, ViewDesc) values(@p0, @p1, 'Home', 'Home')", user, vw);
			string top, main;
			var b = LoggedIn(user, out top, out main);
			// the dialogs' address as the workspace's winViewDlgOpen builds it
			string ws = b.Get(main + "&vw=" + vw);
			// Takes the query string the workspace's script appends to 'dlg'+theWin+'.aspx?', so
			// the dialogs get what a click would send.
			string dlg = Regex.Match(ws, "'dlg'\\+theWin\\+'\\.aspx\\?([^']*)'").Groups[1].Value;

			b.Get("/Intranet/dlgViewAdd.aspx?" + dlg);
			string done = b.Post("txtNewView", "Sales Desk", "cmdSave", "Add");
			// The added view must take the next id after the user's only view, for example 21000
			// then 21001.
			Assert.Equal(vw + 1, Convert.ToInt32(Db.Scalar("select ViewID from user_views where UserID=@p0 and ViewDesc='Sales Desk'", user)));
			// the workspace it sends to reloads the top bar, which lists the new view
			string back = Regex.Match(done, "fr_main.location='([^']*)'").Groups[1].Value;
			// The workspace page only redirects fr_top. That address is followed to read the top
			// bar.
			string reload = Regex.Match(b.Get("/Intranet/" + back), "fr_top.location='([^']*)'").Groups[1].Value;
			Assert.Contains("Sales Desk", b.Get("/Intranet/" + reload));

			// The dialog query names the view by vw, so swapping the number aims rename and delete
			// at the new view.
			string dlg2 = dlg.Replace("vw=" + vw, "vw=" + (vw + 1));
			Assert.Contains("value=\"Sales Desk\"", b.Get("/Intranet/dlgViewRename.aspx?" + dlg2));
			b.Post("txtNewView", "Sales Floor", "cmdSave", "Rename");
			Assert.Equal("Sales Floor", Db.Scalar("select ViewDesc from user_views where UserID=@p0 and ViewID=@p1", user, vw + 1));

			// another user's view of the same number keeps its modules
			Db.Exec("insert into user_portals(UserID, ViewID, PortalID, PortalName) values(@p0, @p1, 1, 'modNotes')", other, vw + 1);
			b.Get("/Intranet/dlgViewDelete.aspx?" + dlg2);
			// Delete must send the user back to the workspace on the original view.
			Assert.Contains("fn=delete&vw=" + vw, b.Post("cmdDelete", "Delete"));
			Assert.Null(Db.Scalar("select ViewID from user_views where UserID=@p0 and ViewID=@p1", user, vw + 1));
			// The other user's row under the same view id must remain, so the delete is limited to
			// this user's rows.
			Assert.Equal(1L, Db.Scalar("select count(*) from user_portals where UserID=@p0 and ViewID=@p1", other, vw + 1));
		}

		[Fact]
		public void SetModSavesTheAddedModuleAndItsLayout()
		{
			Db.Activate();
			int vw = NewViewID();
			string top, main;
			// The admin's password is set only for the login, and finally sets it back to NULL.
			Db.Exec("update user_info set Password='pw' where UserID='admin'");
			Browser b;
			try { b = LoggedIn("admin", out top, out main); }
			finally { Db.Exec("update user_info set Password=NULL where UserID='admin'"); }
			// the workspace's layout saves carry its Key (content_myviews' setMod)
			string mod = "/Intranet/set_mod.aspx?mod=modNotes&viewID=" + vw + "&userID=admin&" + Regex.Match(main, "Key=[^&]*").Value;
			try
			{
				// the Portals menu adds to the admin's view; a dragged window saves its place and size
				b.Get(mod + "&fn=add");
				// With no place given, fn=add must store the default place 350,30 and size 300 by
				// 250.
				Assert.Equal("350,30,300,250", Db.Scalar("select concat(X,',',Y,',',Width,',',Height) from user_portals where UserID='admin' and ViewID=@p0 and PortalName='modNotes'", vw));
				b.Get(mod + "&fn=update&x=120&y=80&h=310&w=420");
				// The update passes h=310 and w=420, but the row is read as X, Y, Width, Height.
				// That is why 420 comes before 310 here.
				Assert.Equal("120,80,420,310", Db.Scalar("select concat(X,',',Y,',',Width,',',Height) from user_portals where UserID='admin' and ViewID=@p0 and PortalName='modNotes'", vw));
				// without the admin's Key nothing changes
				b.Get("/Intranet/set_mod.aspx?fn=delete&mod=modNotes&viewID=" + vw + "&userID=admin");
				Assert.NotNull(Db.Scalar("select X from user_portals where UserID='admin' and ViewID=@p0", vw));
				b.Get(mod + "&fn=delete");
				// With the Key attached, the same delete removes the row.
				Assert.Null(Db.Scalar("select X from user_portals where UserID='admin' and ViewID=@p0", vw));
			}
			finally { Db.Exec("delete from user_portals where UserID='admin' and ViewID=@p0", vw); }
		}
	}
}
