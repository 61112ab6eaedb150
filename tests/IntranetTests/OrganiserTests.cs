/*
 * Exercises the personal organiser's notes, tasks, contacts, favorites and day planner events.
 * Each test opens a dialog, posts its form back, and reads the module page again to see the
 * result. Most tests make a second user with Db.NewUser and check that a row saved under one
 * UserID cannot be listed, opened, changed or deleted through the other. Dialog and EditId build a
 * dialog address and pull a row's id out of a module's listing. Appointment adds an event through
 * events.aspx, and PlannerOn moves the planner's calendar to another day.
 */
using System;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace IntranetTests
{
	// The personal organiser: each module as the workspace frames it (<PortalName>.aspx?userid=), its dialog as the
	// workspace's OpenDialogWin opens it (dlg<Name>.aspx?vw=&userid=&id=&fn=).
	public class OrganiserTests
	{
		const string P = "/Intranet/";

		static string Dialog(string name, string user, string id = "undefined", string fn = "undefined")
		{
			// Only fn is URL-encoded, because the EventsEdit dialog gets its fn from the planner
			// page's script. For a new item, id and fn stay the literal text undefined.
			return P + "dlg" + name + ".aspx?vw=1&userid=" + user + "&id=" + id + "&fn=" + HttpUtility.UrlEncode(fn);
		}

		// The id the module's edit link passes for the row showing text.
		static string EditId(string html, string function, string text)
		{
			// The pattern looks for the function name, a numeric argument in parentheses, a
			// closing quote and tag, optional whitespace and then the escaped text. For
			// editNote(42)"> buy milk, group 1 is 42. The test fails here when the text is not
			// listed.
			var m = Regex.Match(html, function + "\\((\\d+)\\)\">\\s*" + Regex.Escape(text));
			Assert.True(m.Success, text + " not listed");
			return m.Groups[1].Value;
		}

		[Fact]
		public void NoteIsAddedListedForItsUserAndEdited()
		{
			string user = Db.NewUser(), other = Db.NewUser();
			var b = new Browser();
			Assert.Contains("Add Note", b.Get(Dialog("Notes", user)));
			// The save's reply must name the fr_modNotes frame.
			Assert.Contains("fr_modNotes", b.Post("txtNotes", "buy milk", "cmdSave", "Save"));
			string id = EditId(b.Get(P + "modNotes.aspx?userid=" + user), "editNote", "buy milk");
			Assert.DoesNotContain("buy milk", b.Get(P + "modNotes.aspx?userid=" + other));
			// The other user opening this note's id must get a dialog without its text.
			Assert.DoesNotContain("buy milk", b.Get(Dialog("Notes", other, id, "edit")));
			Assert.Contains("Edit Note", b.Get(Dialog("Notes", user, id, "edit")));
			// Post uses the edit dialog just fetched, so the save goes to this note's id.
			b.Post("txtNotes", "buy oat milk", "cmdSave", "Save");
			EditId(b.Get(P + "modNotes.aspx?userid=" + user), "editNote", "buy oat milk");
			// a delete with the note's id deletes it from its own user's notes only
			b.Get(P + "modNotes.aspx?fn=delete&ID=" + id + "&UserID=" + other);
			// The delete sent with the right id but the other user's UserID has left the note
			// listed.
			EditId(b.Get(P + "modNotes.aspx?userid=" + user), "editNote", "buy oat milk");
			Assert.DoesNotContain("buy oat milk", b.Get(P + "modNotes.aspx?fn=delete&ID=" + id + "&UserID=" + user));
		}

		[Fact]
		public void TaskIsAddedListedAndEditedEvenWhenDueOutsideTheOfferedYears()
		{
			string user = Db.NewUser(), other = Db.NewUser();
			var b = new Browser();
			b.Get(Dialog("Tasks", user));
			// Next year is chosen so that the value is one the year list offers; the row's date is
			// then set straight in the database to a year well before that.
			b.Post("txtTask", "file taxes", "lstMonth", "4", "lstDay", "15", "lstYear", (DateTime.Now.Year + 1).ToString(), "lstPriority", "High", "cmdSave", "Save");
			string id = EditId(b.Get(P + "modTasks.aspx?userid=" + user), "editTask", "file taxes");
			// FormFields takes a select's first option when none is marked selected, so lstYear
			// reading 2001 shows the edit dialog itself marked that year.
			Db.Exec("update user_tasks set DueDate='2001-03-02' where TaskID=@p0", id);
			Assert.DoesNotContain("file taxes", b.Get(Dialog("Tasks", other, id, "edit")));
			string form = b.Get(Dialog("Tasks", user, id, "edit"));
			Assert.Equal("2001", Browser.FormFields(form)["lstYear"]);
			// Only the task text and the status are given; every other field, the 2001 due date
			// included, goes back as the edit form filled it.
			b.Post("txtTask", "file taxes now", "lstStatus", "Complete", "cmdSave", "Save");
			Assert.Equal("Complete", Db.Scalar("select TaskStatus from user_tasks where TaskID=@p0 and TaskDesc='file taxes now'", id));
			// the module's Open and delete change the task of their own user only
			b.Get(P + "modTasks.aspx?fn=Open&TaskID=" + id + "&UserID=" + other);
			// Both the Open and the delete carry the other user's UserID, so the status must still
			// read Complete; the Open that follows under the owner's id sets it back to Open.
			b.Get(P + "modTasks.aspx?fn=delete&ID=" + id + "&UserID=" + other);
			Assert.Equal("Complete", Db.Scalar("select TaskStatus from user_tasks where TaskID=@p0", id));
			b.Get(P + "modTasks.aspx?fn=Open&TaskID=" + id + "&UserID=" + user);
			Assert.Equal("Open", Db.Scalar("select TaskStatus from user_tasks where TaskID=@p0", id));
		}

		[Fact]
		public void ContactIsAddedListedAndEdited()
		{
			string user = Db.NewUser(), other = Db.NewUser();
			var b = new Browser();
			b.Get(Dialog("Contacts", user));
			b.Post("txtFName", "Ada", "txtLName", "Lovelace", "txtPhone", "555-1", "cmdSave", "Save");
			string id = EditId(b.Get(P + "modContacts.aspx?userid=" + user), "editContact", "Ada Lovelace");
			Assert.DoesNotContain("Lovelace", b.Get(P + "modContacts.aspx?userid=" + other));
			Assert.DoesNotContain("Lovelace", b.Get(Dialog("Contacts", other, id, "edit")));
			// The edit form's prefilled first name shows the dialog loaded the saved row for its
			// owner.
			Assert.Equal("Ada", Browser.FormFields(b.Get(Dialog("Contacts", user, id, "edit")))["txtFName"]);
			b.Post("txtPhone", "555-2", "cmdSave", "Save");
			Assert.Contains("555-2", b.Get(P + "modContacts.aspx?userid=" + user));
		}

		[Fact]
		public void FavoriteIsAddedThroughTheDialogFramesListedAndEdited()
		{
			string user = Db.NewUser(), other = Db.NewUser();
			var b = new Browser();
			// The Favorites dialog only hosts an iframe. Its src is HTML-decoded so that &amp;
			// becomes &, then loaded, and the posts that follow go to the framed page's form.
			string frame = Regex.Match(b.Get(Dialog("Favorites", user)), "<iframe[^>]*src=\"([^\"]*)\"").Groups[1].Value;
			b.Get(HttpUtility.HtmlDecode(frame));
			// Clicking Add Favorite returns the add form, which the next post fills and saves.
			b.Post("cmdAdd", "Add Favorite");
			string list = b.Post("FavoriteName", "Example", "FavoriteURL", "www.example.org", "cmdSave", "Save");
			Assert.Contains("fr_modFavorites", list);
			// The returned list links the favorite to dlgFavoritesAdd; the first such link,
			// decoded, opens it for editing.
			b.Get(HttpUtility.HtmlDecode(Regex.Match(list, "href=\"(dlgFavoritesAdd[^\"]*)\"").Groups[1].Value));
			b.Post("FavoriteName", "Example Site", "cmdSave", "Save");
			Assert.Contains("href=\"http://www.example.org\">Example Site</a>", b.Get(P + "modFavorites.aspx?userid=" + user));
			Assert.DoesNotContain("Example", b.Get(P + "modFavorites.aspx?userid=" + other));
			// The favorite's real FavoriteID is sent with the other user's UserID, so it must
			// still be listed afterwards.
			b.Get(P + "dlgFavoritesEdit.aspx?fn=delete&FavoriteID=" + Db.Scalar("select FavoriteID from User_Favorites where UserID=@p0", user) + "&UserID=" + other);
			Assert.Contains("Example Site", b.Get(P + "modFavorites.aspx?userid=" + user));
		}

		// Adds an appointment through events.aspx for the day the planner shows, as its New Appointment link does.
		static Browser Appointment(string user, string title, string repeat)
		{
			var b = new Browser();
			// The planner's selDate field holds the day it shows, and that is the day events.aspx
			// gets as its ID.
			string day = Browser.FormFields(b.Get(P + "modDayPlanner.aspx?userid=" + user))["selDate"];
			b.Get(P + "events.aspx?ID=" + HttpUtility.UrlEncode(day) + "&UserID=" + user);
			// Url is now the events.aspx address, so appending &fn=save posts to the same page.
			// The times 14 and :30 to 15 and :00 are what the daily summary shows as 2:30pm to
			// 3:00pm.
			b.PostTo(b.Url + "&fn=save", "txtTitle", title, "lstStartTime1", "14", "lstStartTime2", ":30", "lstEndTime1", "15", "lstEndTime2", ":00", "lstRepeat", repeat);
			// The browser is returned so the caller keeps its session and last page.
			return b;
		}

		static string PlannerOn(Browser b, string user, int daysAhead)
		{
			b.Get(P + "modDayPlanner.aspx?userid=" + user);
			// The Calendar control's postback argument counts days from the first day of 2000; ten
			// days after that day gives 10.
			int day = (int)(DateTime.Today.AddDays(daysAhead) - new DateTime(2000, 1, 1)).TotalDays;
			// Posting myCalendar as __EVENTTARGET with that count works like a click on the day,
			// and the reply is the planner for that day.
			return b.Post("__EVENTTARGET", "myCalendar", "__EVENTARGUMENT", day.ToString());
		}

		[Fact]
		public void AppointmentShowsInTheDayPlannerAndTheDailySummary()
		{
			string user = Db.NewUser();
			var b = Appointment(user, "Dentist", "None");
			Assert.Contains("Dentist <font", b.Get(P + "modDayPlanner.aspx?userid=" + user));
			// A non-repeating appointment must not show on the next day.
			Assert.DoesNotContain("Dentist", PlannerOn(b, user, 1));
			Assert.Contains("2:30pm to 3:00pm", b.Get(P + "MyMain.aspx?userid=" + user));
			string date = DateTime.Today.ToString("MM-dd-yyyy");
			// dte1 picks the summary's day in MM-dd-yyyy form: today's summary lists the
			// appointment and tomorrow's does not.
			Assert.Contains("Dentist", b.Post("dte1", date));
			Assert.DoesNotContain("Dentist", b.Post("dte1", DateTime.Today.AddDays(1).ToString("MM-dd-yyyy")));
		}

		[Fact]
		public void DailyRepeatShowsNextDayWeeklyRepeatNextWeekOnly()
		{
			string daily = Db.NewUser(), weekly = Db.NewUser();
			var b = Appointment(daily, "Standup", "Daily");
			// A daily repeat shows on the next day.
			Assert.Contains("Standup <font", PlannerOn(b, daily, 1));
			b = Appointment(weekly, "Review", "Weekly");
			// A weekly repeat does not show tomorrow but does show seven days ahead.
			Assert.DoesNotContain("Review", PlannerOn(b, weekly, 1));
			Assert.Contains("Review <font", PlannerOn(b, weekly, 7));
		}

		[Fact]
		public void EventEditorSavesTheRepeatAndDeletes()
		{
			string user = Db.NewUser();
			var b = Appointment(user, "Lunch, team", "Daily");
			string planner = b.Get(P + "modDayPlanner.aspx?userid=" + user);
			Assert.Contains("Lunch, team <font", HttpUtility.HtmlDecode(planner));
			// Group 1 is the event id and group 2 the fn text taken from the planner's
			// OpenDialogWin call for EventsEdit, and the dialog needs both to open the event.
			var m = Regex.Match(planner, "OpenDialogWin\\(\"EventsEdit\",550,450,\"[^\"]*\",(\\d+),\"([^\"]*)\"\\)");
			b.Get(Dialog("EventsEdit", user, m.Groups[1].Value, m.Groups[2].Value));
			Assert.Equal("Daily", Browser.FormFields(b.Html)["lstRepeat"]);
			// The encoded fn in the dialog's address is swapped for fn=save, keeping everything
			// else. Changing Daily to Weekly must leave one row for the user in user_event_weekly.
			b.PostTo(b.Url.ToString().Replace("fn=" + HttpUtility.UrlEncode(m.Groups[2].Value), "fn=save"), "txtTitle", "Review", "lstRepeat", "Weekly");
			Assert.Equal("Weekly", Db.Scalar("select `Repeat` from user_events where UserID=@p0 and EventDesc='Review'", user));
			Assert.Equal(1L, Convert.ToInt64(Db.Scalar("select count(*) from user_event_weekly where UserID=@p0", user)));
			// the dialog's save and delete, posted with another user's id, leave the event as it is
			string other = Db.NewUser();
			b.Get(Dialog("EventsEdit", user, m.Groups[1].Value, m.Groups[2].Value));
			// Here every occurrence of the owner's id in the address is replaced by the other
			// user's, first for a save and then for a delete.
			b.PostTo(b.Url.ToString().Replace("fn=" + HttpUtility.UrlEncode(m.Groups[2].Value), "fn=save").Replace(user, other), "txtTitle", "Other", "lstRepeat", "Daily");
			b.Get(Dialog("EventsEdit", user, m.Groups[1].Value, m.Groups[2].Value));
			b.PostTo(b.Url.ToString().Replace(user, other), "cmdDelete", "Delete");
			// After both, the event still reads Review|Weekly, and no daily row was made for the
			// other user.
			Assert.Equal("Review|Weekly", Db.Scalar("select concat(EventDesc,'|',`Repeat`) from user_events where UserID=@p0", user));
			Assert.Equal(0L, Convert.ToInt64(Db.Scalar("select count(*) from user_events_daily where UserID=@p0", other)));
			b.Get(Dialog("EventsEdit", user, m.Groups[1].Value, m.Groups[2].Value));
			// Only the delete under the owner's own address removes the event.
			b.Post("cmdDelete", "Delete");
			Assert.Equal(0L, Convert.ToInt64(Db.Scalar("select count(*) from user_events where UserID=@p0", user)));
		}

		[Fact]
		public void GuestSeesThePersonalModulesDisabled()
		{
			// An id that starts with guest, made without inserting any user row; each of the three
			// modules must answer it with the guest notice.
			string guest = Db.Unique("guest");
			var b = new Browser();
			foreach (string module in new[] { "modTasks", "modContacts", "modFavorites" })
				Assert.Contains("Feature Disabled for Guest Account", b.Get(P + module + ".aspx?userid=" + guest));
		}
	}
}
