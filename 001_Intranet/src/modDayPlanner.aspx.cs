/*
 * Renders a one-day planner: it takes the calendar's selected date (or today when none is set),
 * queries a user's one-off, daily and weekly events for that day, and writes an HTML hour grid
 * from 8am to 7pm into a literal. setCalendarDay does the work in two passes. First it packs the
 * events, sorted by start code, into side-by-side columns so that no event starts inside another
 * event in the same column. Then it walks each hour row and emits one cell per column. setHeight
 * and getTime turn half-hour codes such as 9.5 into pixel heights and clock labels.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MySql.Data.MySqlClient;

namespace Intranet
{
	/// <summary>
	/// Summary description for daily_planner.
	/// </summary>
	public class modDayPlanner : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Calendar myCalendar;
		protected System.Web.UI.WebControls.Label lblDateHeader;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Literal litHours;
		/// <summary>
		/// Filled with the long date text that the grid was built for, so client script can read
		/// the shown day.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlInputHidden selDate;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here

			lblDateHeader.BackColor = Color.FromName("#efebde") ;

			lblDateHeader.Text = myCalendar.SelectedDate.ToLongDateString();
			// ASP.NET raises Load before control postback events, so on a date click the grid is
			// built twice; the SelectionChanged pass runs last and its HTML is what stays in
			// litHours.
			setCalendarDay();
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
			this.myCalendar.SelectionChanged += new System.EventHandler(this.myCalendar_SelectionChanged);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void myCalendar_SelectionChanged(object sender, System.EventArgs e)
		{
			setCalendarDay();
		}
		private void setCalendarDay()
		{
			string cmd;
			string lblHour;
			// A one-character string holding a double quote, used to delimit the onmouseover,
			// onmouseout and onclick attribute values in the markup built below.
			string DQ = "" + '"';

			MySqlDataReader dr;
			clsDatabaseStuff objDatabase = new clsDatabaseStuff();
		
			lblDateHeader.Text = myCalendar.SelectedDate.ToLongDateString();

			ArrayList objCols =new ArrayList();

			// A Calendar with no selection reports DateTime.MinValue (year 1), so this falls back
			// to today before the header and selDate are filled from the final date.
			if(myCalendar.SelectedDate.Year<1000) myCalendar.SelectedDate=myCalendar.TodaysDate;
			lblDateHeader.Text = myCalendar.SelectedDate.ToLongDateString();
			selDate.Value = lblDateHeader.Text;
			
			string dateParam;
			// No zero padding is applied, so month 3 and day 5 give a value ending in "-3-5",
			// which MySQL still reads as a date.
			dateParam = myCalendar.SelectedDate.Year.ToString() + "-" + myCalendar.SelectedDate.Month.ToString() + "-" + myCalendar.SelectedDate.Day.ToString();
			string userID = MySqlHelper.EscapeString(Request["UserID"] ?? "");
			// Three unioned parts: events stored for this exact date, events marked Daily through
			// user_events_daily, and events marked Weekly whose weekday name (%W) matches the
			// selected day's weekday. ORDER BY StartCode sorts the whole union, and the column
			// packing below depends on that order.
			cmd = "SELECT user_events.EventID,EventDesc,EventDetails,EventDate,EventStartTime,EventEndTime,StartCode,EndCode  "
				+ "FROM user_events WHERE user_events.UserID = '" + userID + "' AND EventDate = '" +  dateParam + "' "
				+ "UNION SELECT user_events.EventID,EventDesc,EventDetails,EventDate,EventStartTime,EventEndTime,StartCode,EndCode  "
				+ "FROM user_events_daily, user_events where user_events.eventid = user_events_daily.eventid AND `Repeat` = 'Daily' AND user_events_daily.UserID = '" + userID + "' "
				+ "UNION SELECT user_events.EventID,EventDesc,EventDetails,EventDate,EventStartTime,EventEndTime,StartCode,EndCode  "
				+ "FROM user_event_weekly, user_events where user_events.userid = user_event_weekly.userid "
				+ " AND DATE_FORMAT(user_events.eventdate, '%W') = user_event_weekly.dayofweek"
				+ " AND DATE_FORMAT(user_events.eventdate, '%W') = DATE_FORMAT('" + dateParam + "', '%W')"
				+ " AND `Repeat` = 'Weekly' "
				+ " AND user_event_weekly.UserID = '" + userID + "' "
				+ "ORDER By StartCode";
			dr = objDatabase.FillDataReader(cmd);

			// The first row seeds column 0. Each entry is the string
			// "StartCode,EndCode,description,EventID", with commas in the description replaced by
			// &#44; so that Split(',') gets the four fields back. With no rows, objCols stays
			// empty and the grid gets no event columns.
			if(dr.Read())
			{
				objCols.Add(new ArrayList());
			
				ArrayList temp3;
				temp3 = (ArrayList)objCols[0]; 
				temp3.Add(dr["StartCode"] + "," + Convert.ToDouble(dr["EndCode"]) + "," + dr["EventDesc"].ToString().Replace(",", "&#44;") + "," + dr["EventID"]);
				
			}

			// Declared outside the loop so that, after the scan, iX equal to objCols.Count shows
			// that every column was tried and rejected.
			int iX=0;
			while(dr.Read())
			{
				string nextCol="false";
				// First fit: the row goes into the first column where its start is not inside any
				// existing [start, end) entry. Example: 9–11 goes to column 0; 10–12 starts inside
				// 9–11 and opens column 1; 11–13 does not fall within [9,11), so it joins column
				// 0.
				for(iX=0; iX<=(objCols.Count - 1); iX++)
				{
					nextCol="false";

					ArrayList temp2;
					temp2 = (ArrayList)objCols[iX]; 
					
					for(int iXItems=0; iXItems<temp2.Count; iXItems++)
					{
						string[] workerArray;
						workerArray=temp2[iXItems].ToString().Split(',');
						string st = workerArray[0];
						string et = workerArray[1];
						string nm = workerArray[2];
						string id = workerArray[3];
						//this is within one so must go onto next row
						if((Convert.ToDouble(dr["StartCode"]) >= Convert.ToDouble(st))  &&  (Convert.ToDouble(dr["StartCode"]) < Convert.ToDouble(et)) )
						{
							nextCol="true";
							break;
						}
					}

					//got to add on the tail and break
					if(nextCol=="false")
					{
						ArrayList temp4;
						temp4 = (ArrayList)objCols[iX]; 
						temp4.Add(dr["StartCode"] + "," + Convert.ToDouble(dr["EndCode"]) + "," + dr["EventDesc"].ToString().Replace(",", "&#44;") + "," + dr["EventID"]);
						break;
					}
				}


				//this new worker needs to go into a new row
				if(nextCol=="true" && iX==objCols.Count) //no column had room so add a new column
				{
					objCols.Add(new ArrayList());
	
	
					ArrayList temp4;
					temp4 = (ArrayList)objCols[objCols.Count-1]; 
				
					temp4.Add(dr["StartCode"] + "," + Convert.ToDouble(dr["EndCode"])  + "," + dr["EventDesc"].ToString().Replace(",", "&#44;") + "," + dr["EventID"]);
				
				}
				
			}
			//obecjCols is now populated with every cell in the whole page
			dr.Close();

			
			//start actul dialy
			lblHour="<table class='Grid DayView' cellspacing='0' cellpadding='0' rules='all' border='1' id='' style='Z-INDEX:10;WIDTH:100%;'><tr class='Item' valign='top'>"
				+"\t<td class='FirstCell' valign='middle' style='WIDTH:0%'>&nbsp;</td>"
				+"\t<td class='AllDayEvents' valign='top' style='WIDTH:100%;HEIGHT:10px'></td>";

			//this is 1 hour
			for(int itimecode=8; itimecode<=19; itimecode++)
			{
			
				// Each hour row holds a time label and a nested table. That table's first row has
				// one cell per column, and its second row is a spacer row.
				lblHour+=	"<tr class='Item' vAlign='top'>"
					+"<td class='FirstCell' style='WIDTH: 0%' vAlign='middle'>"
					+"\t<div noWrap>" + getTime(itimecode) + "</div></td>"
					+"<td style='WIDTH: 100%; HEIGHT: 20px'>"
					+"<table class='EventHourTable' height='100%' cellSpacing='0' cellPadding='0' width='100%' border='0'>"
						+"\t\t<tr>"
							+"\t\t\t<td vAlign='top'>"
							//inside the td is a whole table
								+"\t\t\t\t<table style='Z-INDEX: 2640; POSITION: absolute' cellSpacing='0' cellPadding='0' width='100%' border='0'>"
									+"\t\t\t\t\t<tr>";


				// For this hour, looks in each column for the first entry whose start falls within
				// the hour, and keeps its start, end, title and id.
				for(int iCol=0; iCol<=(objCols.Count - 1); iCol++)
				{
				
						ArrayList temp2;
						temp2 = (ArrayList)objCols[iCol]; 
						double dTimeStart=0;
						double dTimeEnd=0;
						string sTimeEnd="";
						string sTitle="";
						string sID="";


					//this loops through every cell that has been put in one row
					for(int iXItems=0; iXItems<temp2.Count; iXItems++)
					{
					
						string[] workerArray;
						workerArray=temp2[iXItems].ToString().Split(',');
						string TimeStartString=workerArray[0];
						int st=0;
						int et =0;

						// Reduces the start code to its hour: "9.5" becomes 9.5 - .5 = 9, and "9"
						// stays 9.
						if(TimeStartString.IndexOf(".") != -1)
						{
							st=Convert.ToInt16(Convert.ToDouble(TimeStartString)-.5);
						}
						else
						{
							st = Convert.ToInt16(TimeStartString);
						}

						//is it this timecode
						if(st==itimecode)
						{
							dTimeStart=Convert.ToDouble(TimeStartString);
							sTimeEnd =workerArray[1];
							sTitle =HttpUtility.HtmlEncode(workerArray[2].Replace("&#44;", ","));
							sID =workerArray[3];
							// dTimeEnd is the span measured from the top of the hour row, not from
							// the start. Start 9.5 and end 11 give 11 - 9.5 + .5 = 2, the same as
							// 9 to 11.
							if(TimeStartString.IndexOf(".") != -1)
							{
								dTimeEnd=Convert.ToDouble(sTimeEnd)-Convert.ToDouble(TimeStartString)+.5;
							}
							else
							{
								dTimeEnd=Convert.ToDouble(sTimeEnd)-Convert.ToDouble(TimeStartString);
							}
							break;
						}

					}
				

					//wow this is the one inner table that we are filling her
					//only if i tem is there!
					if(dTimeStart==itimecode)
					{
				
				
					// The event block's height comes from setHeight, so the absolutely positioned
					// div reaches down over later hour rows. Clicking it opens the EventsEdit
					// dialog with the encoded UserID, the event id and the header's date text.
					lblHour+="\t\t\t\t<td style='HEIGHT: 100%'"
						+"\t\t\t\t\t\t\tvAlign='top'>"
						+"\t\t\t\t\t\t\t<div style='WIDTH: 100%; POSITION: absolute; HEIGHT: 100%'>"
							+"\t\t\t\t\t\t\t\t<div class='EventDiv' onmouseover=" + DQ + "this.className='EventDiv EventDiv_mover'" + DQ
							+"\t\t\t\t\t\t\t\t\tstyle='Z-INDEX: 10000; OVERFLOW: hidden; WIDTH: 100%; POSITION: relative; HEIGHT: " + setHeight(dTimeEnd) + "px'"
							+"\t\t\t\t\t\t\t\t\tonclick='top.parent.fr_main.OpenDialogWin(" + DQ + "EventsEdit" + DQ + ",550,450," + DQ + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(Request["UserID"] ?? "")) + DQ + "," + sID + "," + DQ + lblDateHeader.Text + DQ + ")' onmouseout=" + DQ + "this.className='EventDiv'" + DQ + ">"
							+ sTitle
							+ " <font style='font-family:verdaba;font-size:9px'>(" + getTime(Convert.ToDouble(itimecode)) + " - " + getTime(Convert.ToDouble(sTimeEnd)) + ")</font>"
							+"</div>"
						+"\t\t\t\t\t\t\t</div>"
						+"\t\t\t\t\t\t</td>";

					}
					else if(dTimeStart==itimecode+.5)
					{
					
						// Same block for a half-hour start, but the label begins at the :30 time.
						// The height still counts from the top of the row, so 9:30–11:00 uses
						// setHeight(2) = 38px.
						lblHour+="\t\t\t\t<td style='HEIGHT: 100%'"
							+"\t\t\t\t\t\t\tvAlign='top'>"
							+"\t\t\t\t\t\t\t<div style='WIDTH: 100%; POSITION: absolute; HEIGHT: 100%'>"
							+"\t\t\t\t\t\t\t\t<div class='EventDiv' onmouseover=" + DQ + "this.className='EventDiv EventDiv_mover'" + DQ
							+"\t\t\t\t\t\t\t\t\tstyle='Z-INDEX: 10000; OVERFLOW: hidden; WIDTH: 100%; POSITION: relative; HEIGHT: " + setHeight(dTimeEnd) + "px'"
							+"\t\t\t\t\t\t\t\t\tonclick='top.parent.fr_main.OpenDialogWin(" + DQ + "EventsEdit" + DQ + ",550,450," + DQ + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(Request["UserID"] ?? "")) + DQ + "," + sID + "," + DQ + lblDateHeader.Text + DQ + ")' onmouseout=" + DQ + "this.className='EventDiv'" + DQ + ">"
							+ sTitle
							+ " <font style='font-family:verdaba;font-size:9px'>(" + getTime(Convert.ToDouble(itimecode) + .5) + " - " + getTime(Convert.ToDouble(sTimeEnd)) + ")</font>"
							+"</div>"
							+"\t\t\t\t\t\t\t</div>"
							+"\t\t\t\t\t\t</td>";
					}
					else
					{
						// An empty cell keeps the cell count the same for every column in every
						// hour row, so the columns line up vertically.
						lblHour+="\t\t\t\t<td style='HEIGHT: 100%'"
							+"\t\t\t\t\t\t\tvAlign='top'>"
							+"\t\t\t\t\t\t\t<div style='WIDTH: 100%; POSITION: absolute; HEIGHT: 100%'>"
							+"</div>"
							+"\t\t\t\t\t\t</td>";
					}
				}
				
				lblHour+="\t\t\t</tr>";

				lblHour+="\t\t\t<tr>";

				// Adds one spacer cell per column to the nested table's second row.
				for(int iCol=0; iCol<=(objCols.Count - 1); iCol++)
				{
					
					lblHour+="\t\t\t<td>&nbsp;</td>";
				}
						
				lblHour+="\t\t\t</tr>"
						+"\t\t\t\t</table>"
						+"\t\t\t</td>"
						+"\t\t</tr>"

					+"\t</table>"
					+"\t</td></tr>";
			}

			//this is end of whole thing
			lblHour+="</table><table><tr><td width=50>&nbsp;</td><td>Note: Click an event to edit or delete.</td></tr></table>";
			// The finished grid is assigned as raw HTML. Event titles were HTML-encoded when they
			// were added, after &#44; was turned back into commas.
			litHours.Text=lblHour;
		}

		//get the float times 8 thru 18 
		private string setHeight(double lngth)
		{
			// Maps a span in hours to a pixel height, with each whole and half value sharing one
			// height (2.5 and 3 both give "58"). A span above 12, or one not on a half-hour step,
			// gives "0".
			if(lngth==0 || lngth==.5)
			{
				return "18";
			}
			//60min
			else if(lngth==1 || lngth==.5)
			{
				return "18";
			}
			else if(lngth==2 || lngth==1.5)
			{
				return "38";
			}
			else if(lngth==3 || lngth==2.5)
			{
				return "58";
			}
			else if(lngth==4 || lngth==3.5)
			{
				return "75";
			}
			else if(lngth==5 || lngth==4.5)
			{
				return "95";
			}
			else if(lngth==6 || lngth==5.5)
			{
				return "118";
			}
			//420
			else if(lngth==7 || lngth==6.5)
			{
				return "138";
			}
			else if(lngth==8 || lngth==7.5)
			{
				return "158";
			}
			//540
			else if(lngth==9 || lngth==8.5)
			{
				return "178";
			}
			//600
			else if(lngth==10 || lngth==9.5)
			{
				return "198";
			}
			//660
			else if(lngth==11 || lngth==10.5)
			{
				return "218";
			}
			else if(lngth==12 || lngth==11.5)
			{
				return "238";
			}

			else
			{
				return "0";
			}
			
		}

		//get the float times 8 thru 18 
		private string getTime(double t)
		{
			// Maps half-hour codes from 8 to 19.5 to clock labels, with 13 giving "1:00pm". Any
			// other value falls through to the number followed by ":00am", so 7 gives "7:00am".
			if(t==8)
			{
				return "8:00am";
			}
			else if(t==8.5)
			{
				return "8:30am";
			}
			else if(t==9)
			{
				return "9:00am";
			}
			else if(t==9.5)
			{
				return "9:30am";
			}
			else if(t==10)
			{
				return "10:00am";
			}
			else if(t==10.5)
			{
				return "10:30am";
			}
			else if(t==11)
			{
				return "11:00am";
			}
			else if(t==11.5)
			{
				return "11:30am";
			}
			else if(t==12)
			{
				return "12:00pm";
			}

			else if(t==12.5)
			{
				return "12:30pm";
			}
			else if(t==13)
			{
				return "1:00pm";
			}
			else if(t==13.5)
			{
				return "1:30pm";
			}
			else if(t==14)
			{
				return "2:00pm";
			}
			else if(t==14.5)
			{
				return "2:30pm";
			}
			else if(t==15)
			{
				return "3:00pm";
			}
			else if(t==15.5)
			{
				return "3:30pm";
			}

			else if(t==16)
			{
				return "4:00pm";
			}
			else if(t==16.5)
			{
				return "4:30pm";
			}
			else if(t==17)
			{
				return "5:00pm";
			}

			else if(t==17.5)
			{
				return "5:30pm";
			}
			else if(t==18)
			{
				return "6:00pm";
			}

			else if(t==18.5)
			{
				return "6:30pm";
			}
			else if(t==19)
			{
				return "7:00pm";
			}

			else if(t==19.5)
			{
				return "7:30pm";
			}



			else
			{
				return Convert.ToString(t) + ":00am";
			}
			
		}
	}
}
