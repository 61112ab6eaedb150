/*
 * Builds a one-day summary page for the user named by the request's UserID. It shows their first
 * name, the site calendar's events for the day, their own appointments that day and their tasks
 * not marked Complete. The day is the server's current date on the first request and the posted
 * dte1 value on a postback. Both branches run the same three queries through
 * clsDatabaseStuff.FillDataReader and concatenate each result set into HTML table rows held in a
 * Literal. getTime turns the half-hour codes stored with appointments into clock labels, and
 * OnInit wires Page_Load to the page's Load event.
 */
namespace Intranet
{
	using System;
	using System.ComponentModel;
	using System.Web;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using  MySql.Data.MySqlClient;

	/// <summary>
	/// Code-behind page whose protected control fields are matched by name to the controls declared
	/// in the page markup, so a field renamed here has to be renamed there too.
	/// </summary>
	public class modMyMain : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		/// <summary>
		/// Each Literal below receives raw HTML table rows built in Page_Load and emits its Text
		/// unencoded, which is why every database text value is passed through HtmlEncode before
		/// concatenation.
		/// </summary>
		protected System.Web.UI.WebControls.Literal litMyAppointments;
		protected System.Web.UI.WebControls.Literal litEvents;
		protected System.Web.UI.WebControls.Literal litMyTasks;
		/// <summary>
		/// Holds a JavaScript call expression rather than a date; it drives the date input named
		/// dte1.
		/// </summary>
		protected System.Web.UI.WebControls.Literal litDate;
		protected System.Web.UI.WebControls.Label lblFName;
		/// <summary>
		/// Shows the selected day in the server culture's long date format.
		/// </summary>
		protected System.Web.UI.WebControls.Label lblNow;

		#region " Windows Form Designer generated code "

		/// <summary>
		/// Runs on every request, postbacks included; the first-name lookup sits before the
		/// IsPostBack split so the label is filled each time.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			string SQL=null;  //This string will hold our select command
			clsDatabaseStuff DBActions = new clsDatabaseStuff();
			MySqlDataReader DataReader; //This is the actual recordset used to retrieve the data.
			// The Request indexer searches the query string, form, cookies and server variables;
			// if UserID is in none of them it returns null and ToString throws. EscapeString
			// escapes quote and backslash characters before the value is placed between single
			// quotes in the queries below.
			string userid = MySqlHelper.EscapeString(Request["UserID"].ToString());

			SQL = "select fname from user_info where userid = '" + userid + "'";
			DataReader = DBActions.FillDataReader(SQL);
			// Only the first row is read; fname is taken from it directly, so the query is
			// expected to return the user's row.
			DataReader.Read();
			lblFName.Text = DataReader["fname"].ToString();
			DataReader.Close();

			if (!this.IsPostBack){
				// On first load the call gets no initial value; the postback branch passes the
				// posted date as a fourth argument.
				litDate.Text = "DateInput('dte1', true, 'MM-DD-YYYY')";
				System.DateTime today =  System.DateTime.Now;
				lblNow.Text = today.ToLongDateString();

				// Components are not zero-padded: month 3 and day 5 give "<year>-3-5", and that
				// text is what the queries compare eventdate against.
				string myDate = today.Year + "-" + today.Month + "-" +today.Day ;

				SQL = "select eventdate,eventtext from content_calendar where eventdate = '" + myDate + "'";
				DataReader = DBActions.FillDataReader(SQL);

				// Reset so the emptiness test after the loop can tell whether any row was
				// appended.
				litEvents.Text = "";

				while (DataReader.Read()){
					// One row per event, with the date formatted day/month/year and the event text
					// HTML-encoded.
					litEvents.Text = litEvents.Text + "<tr><td style='border-bottom:1px inset'><font style='font-size:7px'>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;</td><td width='5%' nowrap valign='top' style='BORDER-BOTTOM:1px inset'><font color='maroon' style='FONT-SIZE:12px;FONT-FAMILY:Arial, Helvetica'><b>" + String.Format("{0:dd/MM/yyyy}",DataReader["eventdate"]) +  "</b></font></td><td width='95%' valign='top' style='BORDER-BOTTOM:1px inset'><font color='black' style='FONT-SIZE:12px;FONT-FAMILY:Arial, Helvetica'>" + HttpUtility.HtmlEncode(DataReader["eventtext"].ToString()) + "</tr>";
				}
				DataReader.Close();
				// An empty Text means the query matched nothing, so a single placeholder row is
				// shown instead.
				if (litEvents.Text == ""){
					litEvents.Text = "<tr><td width=5><font style='font-size:7px'>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;</td><td colspan=2 width=99%><font style='FONT-SIZE:12px;FONT-FAMILY:arial;color:maroon'>No events scheduled for today.</font></td></tr>";
				}

				// Appointments are matched on the user and on eventdate against the day string
				// with " 00:00:00" appended, e.g. "<year>-3-5 00:00:00" for month 3, day 5.
				SQL = "select eventdesc, eventdetails,startcode,endcode,eventdate from user_events where userid='" + userid + "' and eventdate = '" + myDate   + " 00:00:00'";
				DataReader = DBActions.FillDataReader(SQL);
				litMyAppointments.Text = "";
				while (DataReader.Read()){
					// startcode and endcode are converted to double and labelled by getTime, e.g.
					// 9.5 and 11.0 give "9:30am to 11:00am"; the bold description and the details
					// after it are both HTML-encoded.
					litMyAppointments.Text = litMyAppointments.Text  + "<tr><td style='border-bottom:1px inset'><font style='font-size:7px'>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;</td><td width='3%' nowrap valign='top' style='BORDER-BOTTOM:1px inset'><font color='maroon' style='FONT-SIZE:12px;FONT-FAMILY:Arial, Helvetica'><b>" + String.Format("{0:dd/MM/yyyy}",DataReader["eventdate"]) + " " + getTime( Convert.ToDouble(DataReader["startcode"]))+ " to " + getTime(Convert.ToDouble(DataReader["endcode"])) + "</b></font></td><td width='97%' valign='top' style='BORDER-BOTTOM:1px inset'><b><font color='black' style='FONT-SIZE:12px;FONT-FAMILY:Arial, Helvetica'>" + HttpUtility.HtmlEncode(DataReader["eventdesc"].ToString()) + "</b>&nbsp;" + HttpUtility.HtmlEncode(DataReader["eventdetails"].ToString())  + "</td></tr>";
				}
				DataReader.Close();
				if (litMyAppointments.Text == ""){
					litMyAppointments.Text = "<tr><td width=5><font style='font-size:7px'>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;</td><td colspan=2 width=99%><font style='FONT-SIZE:12px;FONT-FAMILY:arial;color:maroon'>No Appointments scheduled for today.</font></td></tr>";
				}
				// Selects every task of the user whose TaskStatus is anything but Complete, with
				// no date filter, so the chosen day does not change this list.
				SQL = "select taskdesc,priority,duedate from user_tasks where userid='" + userid +  "' and TaskStatus <> 'Complete'";
				DataReader = DBActions.FillDataReader(SQL);
				// Text starts as a header row rather than empty, so the emptiness test after the
				// loop must compare against this exact header string.
				litMyTasks.Text = "<tr bgcolor=#84B1E7><td style='border-bottom:1px solid #07033E'><font style='font-size:7px'>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;</td><td style='border-bottom:1px solid #07033E'><font class=H4><b>Description</td><td style='border-bottom:1px solid #07033E' align=center><font  class=H4><b>Due</td><td style='border-bottom:1px solid #07033E'><font  class=H4><b>Priority</td>";
				while (DataReader.Read()){
					litMyTasks.Text = litMyTasks.Text  + "<tr><td style='BORDER-BOTTOM:1px inset'><font style='font-size:3px'>&nbsp;</td><td width=95% style='BORDER-BOTTOM:1px inset'><font style='FONT-SIZE:12px;FONT-FAMILY:Arial, Helvetica;color:black'>" + HttpUtility.HtmlEncode(DataReader["taskdesc"].ToString()) + "</td><td  width=5%  align=center valign='top' style='BORDER-BOTTOM:1px inset'><font style='FONT-SIZE:12px;FONT-FAMILY:arial;color:black'>" + String.Format("{0:dd/MM/yyyy}",DataReader["duedate"])+  "</b><br><td width=5% align=center  style='BORDER-BOTTOM:1px inset'><font style='FONT-SIZE:12px;FONT-FAMILY:Arial, Helvetica, Helvetica;color:black'>" + HttpUtility.HtmlEncode(DataReader["priority"].ToString()) + "</td></tr>";
				}
				DataReader.Close();
				// This literal has to stay character-for-character identical to the header
				// assigned above; if the two drift apart, the placeholder never replaces an empty
				// task list.
				if (litMyTasks.Text == "<tr bgcolor=#84B1E7><td style='border-bottom:1px solid #07033E'><font style='font-size:7px'>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;</td><td style='border-bottom:1px solid #07033E'><font class=H4><b>Description</td><td style='border-bottom:1px solid #07033E' align=center><font  class=H4><b>Due</td><td style='border-bottom:1px solid #07033E'><font  class=H4><b>Priority</td>" ){
					// With no pending tasks the header row is dropped as well and only the
					// placeholder remains.
					litMyTasks.Text =  "<tr><td width=5><font style='font-size:7px'>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;</td><td colspan=2 width=99%><font style='FONT-SIZE:12px;FONT-FAMILY:arial;color:maroon'>No pending tasks.</font></td></tr>";
				}
			}else{  //Postback
				// The posted dte1 value is passed to DateInput as a fourth, single-quoted
				// argument; JavaScriptStringEncode escapes quotes and backslashes in it so the
				// value cannot end the string literal early.
				litDate.Text = "DateInput('dte1', true, 'MM-DD-YYYY'," + "'" + HttpUtility.JavaScriptStringEncode(Request["dte1"]) + "')";
				// Parses the posted text with the server's current culture; text that is not a
				// date makes Convert.ToDateTime throw FormatException. From here on the branch
				// repeats the first-load queries for this day.
				System.DateTime today = Convert.ToDateTime(Request["dte1"]);
				lblNow.Text = today.ToLongDateString();

				string myDate = today.Year + "-" + today.Month + "-" +today.Day ;

				SQL = "select eventdate,eventtext from content_calendar where  eventdate = '" + myDate + "'";
				DataReader = DBActions.FillDataReader(SQL);

				litEvents.Text = "";
				while (DataReader.Read()){
					litEvents.Text = litEvents.Text + "<tr><td style='border-bottom:1px inset'><font style='font-size:7px'>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;</td><td width='5%' nowrap valign='top' style='BORDER-BOTTOM:1px inset'><font color='maroon' style='FONT-SIZE:12px;FONT-FAMILY:Arial, Helvetica'><b>" + String.Format("{0:dd/MM/yyyy}",DataReader["eventdate"]) +  "</b></font></td><td width='95%' valign='top' style='BORDER-BOTTOM:1px inset'><font color='black' style='FONT-SIZE:12px;FONT-FAMILY:Arial, Helvetica'>" + HttpUtility.HtmlEncode(DataReader["eventtext"].ToString()) + "</tr>";
				}
				DataReader.Close();
				if (litEvents.Text == ""){
					litEvents.Text = "<tr><td width=5><font style='font-size:7px'>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;</td><td colspan=2 width=99%><font style='FONT-SIZE:12px;FONT-FAMILY:arial;color:maroon'>No events scheduled for today.</font></td></tr>";
				}

				SQL = "select eventdesc, eventdetails,startcode,endcode,eventdate from user_events where userid='" + userid + "' and eventdate = '" + myDate + " 00:00:00'";
				DataReader = DBActions.FillDataReader(SQL);
				litMyAppointments.Text = "";
				while (DataReader.Read()){
					litMyAppointments.Text = litMyAppointments.Text  + "<tr><td style='border-bottom:1px inset'><font style='font-size:7px'>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;</td><td width='3%' nowrap valign='top' style='BORDER-BOTTOM:1px inset'><font color='maroon' style='FONT-SIZE:12px;FONT-FAMILY:Arial, Helvetica'><b>" + String.Format("{0:dd/MM/yyyy}",DataReader["eventdate"]) + " " + getTime(Convert.ToDouble(DataReader["startcode"])) + " to " + getTime(Convert.ToDouble(DataReader["endcode"])) + "</b></font></td><td width='97%' valign='top' style='BORDER-BOTTOM:1px inset'><b><font color='black' style='FONT-SIZE:12px;FONT-FAMILY:Arial, Helvetica'>" + HttpUtility.HtmlEncode(DataReader["eventdesc"].ToString()) + "</b> &nbsp;" + HttpUtility.HtmlEncode(DataReader["eventdetails"].ToString())  + "</td></tr>";
				}
				DataReader.Close();
				if (litMyAppointments.Text == ""){
					litMyAppointments.Text = "<tr><td width=5><font style='font-size:7px'>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;</td><td colspan=2 width=99%><font style='FONT-SIZE:12px;FONT-FAMILY:arial;color:maroon'>No Appointments scheduled.</font></td></tr>";
				}
				SQL = "select taskdesc,priority,duedate from user_tasks where userid='" + userid +  "' and TaskStatus <> 'Complete'";
				DataReader = DBActions.FillDataReader(SQL);
				// The postback header uses outset borders instead of the first-load header's solid
				// coloured border, and the comparison below carries its own matching copy.
				litMyTasks.Text = "<tr bgcolor=#84B1E7><td style='border-bottom:1px outset'><font style='font-size:7px'>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;</td><td style='border-bottom:1px outset'><font class=H4><b>Description</td><td style='border-bottom:1px outset' align=center><font  class=H4><b>Due</td><td style='border-bottom:1px outset'><font  class=H4><b>Priority</td>";
				while (DataReader.Read()){
					litMyTasks.Text = litMyTasks.Text  + "<tr><td style='BORDER-BOTTOM:1px inset'><font style='font-size:3px'>&nbsp;</td><td width=95% style='BORDER-BOTTOM:1px inset'><font style='FONT-SIZE:12px;FONT-FAMILY:Arial, Helvetica;color:black'>" + HttpUtility.HtmlEncode(DataReader["taskdesc"].ToString()) + "</td><td  width=5%  align=center valign='top' style='BORDER-BOTTOM:1px inset'><font style='FONT-SIZE:12px;FONT-FAMILY:arial;color:black'>" + String.Format("{0:dd/MM/yyyy}",DataReader["duedate"])+  "</b><br><td width=5% align=center  style='BORDER-BOTTOM:1px inset'><font style='FONT-SIZE:12px;FONT-FAMILY:Arial, Helvetica, Helvetica;color:black'>" + HttpUtility.HtmlEncode(DataReader["priority"].ToString()) + "</td></tr>";
				}
				DataReader.Close();
				// Must match the header assigned just above exactly, for the same reason as in the
				// first-load branch.
				if (litMyTasks.Text == "<tr bgcolor=#84B1E7><td style='border-bottom:1px outset'><font style='font-size:7px'>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;</td><td style='border-bottom:1px outset'><font class=H4><b>Description</td><td style='border-bottom:1px outset' align=center><font  class=H4><b>Due</td><td style='border-bottom:1px outset'><font  class=H4><b>Priority</td>" ){
					litMyTasks.Text =  "<tr><td width=5><font style='font-size:7px'>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;</td><td colspan=2 width=99%><font style='FONT-SIZE:12px;FONT-FAMILY:arial;color:maroon'>No pending tasks.</font></td></tr>";
				}


			}
		}

		/// <summary>
		/// Maps a code to a label by exact comparison: the whole part is the hour on a 24-hour
		/// scale and .5 adds thirty minutes, covering 8.0 ("8:00am") through 19.5 ("7:30pm").
		/// </summary>
		private string getTime(double t)
		{
			if (t==8.0){
				return ("8:00am");
			}else if (t==8.5){
				return ("8:30am");
			}else if (t==9.0){
				return ("9:00am");
			}else if (t==9.5){
				return ("9:30am");
			}else if (t==10.0){
				return ("10:00am");
			}else if (t==10.5){
				return ("10:30am");
			}else if (t==11){
				return ("11:00am");
			}else if (t==11.5){
				return ("11:30am");
			}else if (t==12.0){
				// 12.0 and 12.5 are the first pm labels; from 13.0 on, 12 is subtracted from the
				// hour shown, e.g. 14.5 gives "2:30pm".
				return ("12:00pm");
			}else if (t==12.5){
				return ("12:30pm");
			}else if (t==13.0){
				return ("1:00pm");
			}else if (t==13.5){
				return ("1:30pm");
			}else if (t==14.0){
				return ("2:00pm");
			}else if (t==14.5){
				return ("2:30pm");
			}else if (t==15.0){
				return ("3:00pm");
			}else if (t==15.5){
				return ("3:30pm");
			}else if (t==16.0){
				return ("4:00pm");
			}else if (t==16.5){
				return ("4:30pm");
			}else if (t==17.0){
				return ("5:00pm");
			}else if (t==17.5){
				return ("5:30pm");
			}else if (t==18.0){
				return ("6:00pm");
			}else if (t==18.5){
				return ("6:30pm");
			}else if (t==19.0){
				return ("7:00pm");
			}else if (t==19.5){
				return ("7:30pm");
			}else{
				// Any other value is printed as is with ":00am" appended, so 7.0 gives "7:00am";
				// Convert.ToString formats the number with the current culture.
				return (Convert.ToString(t) + ":00am");
			}
		}

		/// <summary>
		/// InitializeComponent attaches Page_Load before base.OnInit raises Init; Load comes later
		/// in the page lifecycle, so the handler is in place by then.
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
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
