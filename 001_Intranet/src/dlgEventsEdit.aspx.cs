/*
 * Edits or deletes one calendar event for the user named by the UserID query value, with the event
 * chosen by the id value. On first load Page_Load reads the event row and fills the title, the
 * details, the repeat list and the hour and half-hour time lists from the stored numeric start and
 * end codes. When the fn value is "save", updateEvent turns the chosen times back into those
 * codes, rewrites the row, rebuilds its daily or weekly repeat rows and writes script that reloads
 * the opener's day planner frame and closes the window. cmdDelete_Click removes the event from the
 * same three tables.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MySql.Data.MySqlClient;

namespace Intranet
{
	/// <summary>
	/// Summary description for dlgEventsEdit.
	/// </summary>
	public class dlgEventsEdit : System.Web.UI.Page
	{
		
		protected System.Web.UI.WebControls.TextBox txtTitle;
		protected System.Web.UI.WebControls.DropDownList lstRepeat;
		protected System.Web.UI.WebControls.DropDownList lstStartTime1;
		protected System.Web.UI.WebControls.DropDownList lstStartTime2;
		protected System.Web.UI.WebControls.DropDownList lstStartTime3;
		protected System.Web.UI.WebControls.DropDownList lstEndTime1;
		protected System.Web.UI.WebControls.DropDownList lstEndTime2;
		protected System.Web.UI.WebControls.DropDownList lstEndTime3;
		protected System.Web.UI.WebControls.DropDownList lstLocation;
		protected System.Web.UI.WebControls.Label lblDate;
		protected System.Web.UI.HtmlControls.HtmlGenericControl headertext;
		protected System.Web.UI.WebControls.Button cmdSave;
		protected System.Web.UI.WebControls.Button cmdDelete;
		protected System.Web.UI.WebControls.TextBox txtDetails;
		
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
			this.cmdDelete.Click += new System.EventHandler(this.cmdDelete_Click);
			this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
			cmdSave.Attributes.Add("onclick", "validate();return false");
			string EventID = Request["id"];
			// The same fn value carries the event date shown in lblDate on first load, and the
			// word save when a save is requested.
			string EventDate = Request["fn"];
			// The update runs before the first-load block, so it works from the control values as
			// they stand on this request.
			if (Request["fn"] =="save") updateEvent();  
			if (!IsPostBack)
			{
			
				clsDatabaseStuff ds = new clsDatabaseStuff ();
				MySql.Data.MySqlClient.MySqlDataReader dr;
				string strSQL;
				strSQL="SELECT EventDesc,EventDate,EventStartTime,EventEndTime,StartCode,EndCode,EventDetails,`Repeat` " +
					" FROM user_events WHERE EventID = '"  + MySqlHelper.EscapeString(EventID ?? "") + "' and UserID = @UserID";
				dr =ds.FillDataReader(strSQL, new MySqlParameter("@UserID", Request["UserID"]));
				// The result of Read is not checked: the code expects one matching row, and with
				// none the column reads below throw.
				dr.Read();
				txtTitle.Text=dr["EventDesc"].ToString();
				lblDate.Text = EventDate;
				txtDetails.Text = dr["EventDetails"].ToString();
				int r = 0;
				int p = 0;
				// A code with a fraction marks a half-hour start: 13.5 puts 13 in the hour list
				// and index 1 in the minute list, while a whole code of 9 gives hour 9 and index
				// 0.
				if (dr["StartCode"].ToString().IndexOf(".")!= -1)
				{
					r = Convert.ToInt16(Convert.ToDouble(dr["StartCode"]) - .5);
				}
				else 
				{
					r = Convert.ToInt16(dr["StartCode"]);
				}

				if (dr["EndCode"].ToString().IndexOf(".")!= -1)
				{
					p = Convert.ToInt16(Convert.ToDouble(dr["EndCode"]) - .5);
				}
				else 
				{
					p = Convert.ToInt16(dr["EndCode"]);
				}
				// FindByValue returns null when no item has that value, so every stored hour and
				// repeat value must exist in the lists or setting Selected throws.
				lstStartTime1.Items.FindByValue(r.ToString()).Selected = true;
				lstEndTime1.Items.FindByValue(p.ToString()).Selected = true;
				// The repeat list is matched by value here, while updateEvent stores the selected
				// item's text, so each item's text and value must agree for a saved event to load
				// back.
				lstRepeat.Items.FindByValue(dr["Repeat"].ToString()).Selected = true;

				// Index 1 is chosen for a fractional code and index 0 for a whole one, mirroring
				// the half hour subtracted above.
				if (dr["StartCode"].ToString().IndexOf(".")!= -1)
				{
					lstStartTime2.SelectedIndex = 1;
				}
				else
				{
					lstStartTime2.SelectedIndex = 0;
				}
				if (dr["EndCode"].ToString().IndexOf(".")!= -1)
				{
					lstEndTime2.SelectedIndex = 1;
				}
				else
				{					
					lstEndTime2.SelectedIndex = 0;
				}
				
				dr.Close();
				
			}
		}
		/// <summary>
		/// Saves the form back to user_events and rebuilds the event's repeat rows. Page_Load calls
		/// it when fn is save.
		/// </summary>
		private void updateEvent()
		{
			string strSQL="";
			string strEventTitle ="";
			double sCode = 0.0;
			double eCode = 0.0;
			string EventID = Request["id"];
			clsDatabaseStuff ds = new clsDatabaseStuff ();
			// Request["UserID"] must be present, because a missing value makes ToString throw
			// here.
			string intUserID = Request["UserID"].ToString();
			
			//Get form data
			strEventTitle = txtTitle.Text;
			// ListItem.ToString returns the item text, so the two texts joined must read like
			// "1:30" to match one of the comparisons below. A string that matches none leaves the
			// code at 0.
			string strStartTime = lstStartTime1.SelectedItem.ToString() + lstStartTime2.SelectedItem.ToString();
			string strEndTime = lstEndTime1.SelectedItem.ToString() + lstEndTime2.SelectedItem.ToString();
			string strEventDate = lblDate.Text ;
			string strDate = strEventDate;
			string [] strDateArray;
			// The text before the first comma of the date label becomes strDay, which is stored as
			// DayOfWeek when the event repeats weekly.
			strDateArray = strDate.Split(new Char [] {','});
			string strDay = strDateArray[0];
			// The whole label is parsed with the current culture, so it must be a date string that
			// culture accepts, or Convert.ToDateTime throws.
			DateTime adate=Convert.ToDateTime(strEventDate);
			string EventYear = adate.Year.ToString();
			string EventMonth = adate.Month.ToString();
			string EventDay = adate.Day.ToString();
			// The parts are not zero padded: month 3 and day 7 give "-3-7" after the year.
			string MySQLDateStr = EventYear + "-" + EventMonth + "-" + EventDay;
			
			// Times are 12-hour labels turned into 24-hour codes, with .5 for the half hour. 8:00
			// to 11:30 keep their hour, 12:00 and 12:30 give 12 and 12.5, and 1:00 to 7:30 add 12,
			// so 2:30 gives 14.5.
			if (strStartTime =="8:00")
			{
				sCode = 8;
			}
			if (strStartTime =="8:30")
			{
				sCode = 8.5;
			}
			if (strStartTime =="9:00")
			{
				sCode = 9;
			}
			if (strStartTime =="9:30")
			{
				sCode = 9.5;
			}
			if (strStartTime =="10:00")
			{
				sCode = 10;
			}
			if (strStartTime =="10:30")
			{
				sCode = 10.5;
			}
			if (strStartTime =="11:00")
			{
				sCode = 11;
			}
			if (strStartTime =="11:30")
			{
				sCode = 11.5;
			}
			if (strStartTime =="12:00")
			{
				sCode = 12;
			}
			if (strStartTime =="12:30")
			{
				sCode = 12.5;
			}
			if (strStartTime =="1:00")
			{
				sCode = 13;
			}
			if (strStartTime =="1:30")
			{
				sCode = 13.5;
			}
			if (strStartTime =="2:00")
			{
				sCode = 14;
			}
			if (strStartTime =="2:30")
			{
				sCode = 14.5;
			}
			if (strStartTime =="3:00")
			{
				sCode = 15;
			}
			if (strStartTime =="3:30")
			{
				sCode = 15.5;
			}
			if (strStartTime =="4:00")
			{
				sCode = 16;
			}
			if (strStartTime =="4:30")
			{
				sCode = 16.5;
			}
			if (strStartTime =="5:00")
			{
				sCode = 17;
			}
			if (strStartTime =="5:30")
			{
				sCode = 17.5;
			}
			if (strStartTime =="6:00")
			{
				sCode = 18;
			}
			if (strStartTime =="6:30")
			{
				sCode = 18.5;
			}
			if (strStartTime =="7:00")
			{
				sCode = 19;
			}
			if (strStartTime =="7:30")
			{
				sCode = 19.5;
			}

			// The end table has no 8:00 entry, so an 8:00 end time leaves eCode at 0. Otherwise it
			// follows the same mapping as the start.
			if (strEndTime =="8:30")
			{
				eCode = 8.5;
			}
			if (strEndTime =="9:00")
			{
				eCode = 9;
			}
			if (strEndTime =="9:30")
			{
				eCode = 9.5;
			}
			if (strEndTime =="10:00")
			{
				eCode = 10;
			}
			if (strEndTime =="10:30")
			{
				eCode = 10.5;
			}
			if (strEndTime =="11:00")
			{
				eCode = 11;
			}
			if (strEndTime =="11:30")
			{
				eCode = 11.5;
			}
			if (strEndTime =="12:00")
			{
				eCode = 12;
			}
			if (strEndTime =="12:30")
			{
				eCode = 12.5;
			}
			if (strEndTime =="1:00")
			{
				eCode = 13;
			}
			if (strEndTime =="1:30")
			{
				eCode = 13.5;
			}
			if (strEndTime =="2:00")
			{
				eCode = 14;
			}
			if (strEndTime =="2:30")
			{
				eCode = 14.5;
			}
			if (strEndTime =="3:00")
			{
				eCode = 15;
			}
			if (strEndTime =="3:30")
			{
				eCode = 15.5;
			}
			if (strEndTime =="4:00")
			{
				eCode = 16;
			}
			if (strEndTime =="4:30")
			{
				eCode = 16.5;
			}
			if (strEndTime =="5:00")
			{
				eCode = 17;
			}
			if (strEndTime =="5:30")
			{
				eCode = 17.5;
			}
			if (strEndTime =="6:00")
			{
				eCode = 18;
			}
			if (strEndTime =="6:30")
			{
				eCode = 18.5;
			}
			if (strEndTime =="7:00")
			{
				eCode = 19;
			}
			if (strEndTime =="7:30")
			{
				eCode = 19.5;
			}

			//Update Event		
			strSQL ="UPDATE user_events SET EventDesc='" + MySqlHelper.EscapeString(txtTitle.Text)  + "',EventDate='" + MySQLDateStr + "',EventStartTime='" + strStartTime +
				"',EventEndTime='" + strEndTime + "',StartCode=" + sCode + 
				", EndCode=" + eCode + ",EventDetails='" + MySqlHelper.EscapeString(txtDetails.Text) + "',`Repeat`='" + 
				MySqlHelper.EscapeString(lstRepeat.SelectedItem.Text) + "'" + 
				"WHERE EventID = '" + MySqlHelper.EscapeString(EventID ?? "") + "' and UserID = @UserID";
			// The row changes only when both EventID and UserID match, so a user id that does not
			// own the event updates nothing.
			ds.ExecuteSQL(strSQL, new MySqlParameter("@UserID", intUserID));
			// Both repeat tables are cleared before reinserting, so changing the repeat kind
			// leaves no row in the table it no longer uses.
			strSQL = "DELETE FROM user_events_daily WHERE EventID = '" + MySqlHelper.EscapeString(EventID ?? "") + "' and UserID = @UserID";
			ds.ExecuteSQL(strSQL, new MySqlParameter("@UserID", intUserID));
			strSQL = "DELETE FROM user_event_weekly WHERE EventID = '" + MySqlHelper.EscapeString(EventID ?? "") + "' and UserID = @UserID";
			ds.ExecuteSQL(strSQL, new MySqlParameter("@UserID", intUserID));
			if (lstRepeat.SelectedItem.Value =="Daily")
			{
				// The insert copies UserID and EventID from the user_events row, so it adds
				// nothing when no row matches both.
				strSQL ="INSERT INTO user_events_daily(UserID,EventID) SELECT UserID,EventID FROM user_events WHERE EventID = '" + MySqlHelper.EscapeString(EventID ?? "") + "' and UserID = @UserID";
				ds.ExecuteSQL(strSQL, new MySqlParameter("@UserID", intUserID));
			}
			// Weekly rows also store strDay, the day name taken from the date label.
			if (lstRepeat.SelectedItem.Value =="Weekly")
			{
				strSQL ="INSERT INTO user_event_weekly(UserID,EventID,DayOfWeek) SELECT UserID,EventID,'" + MySqlHelper.EscapeString(strDay) + "' FROM user_events WHERE EventID = '" + MySqlHelper.EscapeString(EventID ?? "") + "' and UserID = @UserID";
				ds.ExecuteSQL(strSQL, new MySqlParameter("@UserID", intUserID));
			}
			//	Close 
			Response.Write("<script>opener.document.frames['fr_modDayPlanner'].document.Form1.submit()</script>");
			// The script before this reloads the day planner frame in the opening window so it
			// shows the change. This one then closes the dialog.
			Response.Write("<script>window.close()</script>");
		}
		private void cmdSave_Click(object sender, System.EventArgs e)
		{

		}

		/// <summary>
		/// Deletes the event and its daily and weekly rows for the given id and UserID. It then
		/// reloads the opener's day planner frame and asks the opener's top window to close its
		/// dialog before closing this one.
		/// </summary>
		private void cmdDelete_Click(object sender, System.EventArgs e)
		{
			clsDatabaseStuff ds = new clsDatabaseStuff ();
			string strSQL = "";
			string EventID = Request["id"];

			strSQL = "DELETE FROM user_events WHERE EventID = '" + MySqlHelper.EscapeString(EventID ?? "") + "' and UserID = @UserID";
			ds.ExecuteSQL(strSQL, new MySqlParameter("@UserID", Request["UserID"]));
			strSQL = "DELETE FROM user_events_daily WHERE EventID = '" + MySqlHelper.EscapeString(EventID ?? "") + "' and UserID = @UserID";
			ds.ExecuteSQL(strSQL, new MySqlParameter("@UserID", Request["UserID"]));
			strSQL = "DELETE FROM user_event_weekly WHERE EventID = '" + MySqlHelper.EscapeString(EventID ?? "") + "' and UserID = @UserID";
			ds.ExecuteSQL(strSQL, new MySqlParameter("@UserID", Request["UserID"]));
			Response.Write("<script>opener.document.frames['fr_modDayPlanner'].document.Form1.submit()</script>");
 			Response.Write("<script>opener.top.parent.fr_main.closeDialog();window.close()</script>");
		}


	}
}
