/*
 * Logs in through Browser against the running site and checks the frameset, the per-user settings
 * requests and the Chinese login page, reading the results back through Db. The first three tests
 * activate the licence before doing anything else. The last one switches activation off and
 * restores it in its finally block, so tests run after it still find an activated install.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace IntranetTests
{
	public class LoginTests
	{
		[Fact]
		public void RightPasswordOpensTheFramesetWrongOneShowsTheError()
		{
			Db.Activate();
			string user = Db.NewUser("secret");
			var b = new Browser();
			string html = b.Login(user, "secret");
			Assert.Contains("intranet_top.aspx", Browser.FrameSrc(html, "fr_top"));
			Assert.Contains("UserID=" + user, Browser.FrameSrc(html, "fr_main"));
			// the top bar's colour (intranet_top's setColor) is set with the top bar's Key; a request without it changes nothing
			string top = Browser.FrameSrc(html, "fr_top");
			// Sends the top frame's whole query string with its Key, then a second request that
			// names only the UserID; the stored colour must stay 00ff00 from the first request.
			new Browser().Get("/Intranet/set_color.aspx?" + top.Substring(top.IndexOf('?') + 1) + "&rColor=00ff00");
			new Browser().Get("/Intranet/set_color.aspx?UserID=" + user + "&rColor=0000ff");
			Assert.Equal("00ff00", Db.Scalar("select usercolor from user_info where UserID=@p0", user));
			// and an admin's help box (intranet_top's adminHelp), the same way
			Db.Exec("update user_info set Admin='Y' where UserID=@p0", user);
			Db.Exec("update intranet set AdminHelpBox='y'");
			// Without a Key the help box flag stays 'y'. The same request with the Key copied out
			// of the top frame's source sets it to 'n'.
			new Browser().Get("/Intranet/set_adm.aspx?UserID=" + user + "~n");
			Assert.Equal("y", Db.Scalar("select AdminHelpBox from intranet"));
			new Browser().Get("/Intranet/set_adm.aspx?" + Regex.Match(top, "Key=[^&]*").Value + "&UserID=" + user + "~n");
			Assert.Equal("n", Db.Scalar("select AdminHelpBox from intranet"));
			Db.Exec("update intranet set AdminHelpBox='y'");
			Assert.Contains("Invalid User ID or Password", new Browser().Login(user, "wrong"));
			// the frameset makes a Key for the user the login hands it only
			Assert.Contains("Key=&", Browser.FrameSrc(new Browser().Get("/Intranet/fr_default.aspx?enc=n&UserID=" + user), "fr_top"));
		}

		[Fact]
		public void ChineseLoginPageShowsItsNameFromOneStoredRow()
		{
			Db.Activate();
			new Browser().Get("/Intranet/loginCH.aspx");
			// The page is loaded twice before the rows are counted, so a row stored on the first
			// load must not be stored again on the second.
			Assert.Contains("内部网&报告仪表板", new Browser().Get("/Intranet/loginCH.aspx"));
			Assert.Equal(1L, Db.Scalar("select count(*) from aaa"));
		}

		[Fact]
		public void EmptyPasswordLeadsToSetPwdWhichSavesIt()
		{
			Db.Activate();
			string user = Db.NewUser("");
			var b = new Browser();
			Assert.Contains("cmdSavePWD", b.Login(user, "typed"));
			// Post sends back the set-password form that the login returned, with the new password
			// and its Save button; the reply is the frameset.
			string html = b.Post("txtPassword", "first", "cmdSavePWD", "Save");
			Assert.Equal("first", Db.Scalar("select Password from user_info where UserID=@p0", user));
			Assert.Contains("intranet_top.aspx", Browser.FrameSrc(html, "fr_top"));
		}

		[Fact]
		public void FreshInstallIsNotActivated()
		{
			Db.Exec("update intranet set trialactivated='N'");
			try
			{
				// Redirects are not followed, so Url comes from the Location header and names the
				// page the login sends to.
				var b = new Browser(false);
				b.Get("/Intranet/login.aspx");
				Assert.Contains("activate_trial.aspx", b.Url.ToString());
			}
			finally { Db.Activate(); }
		}
	}
}
