/*
 * Lets a user pick which active charts they see. The first load lists each chart they may view as
 * a checkbox row under its group; saving rewrites their exclusion list from the boxes left
 * unchecked. Page_Load and cmdSave_Click share one numbering scheme: row n posts Reports{n} (the
 * checkbox), AddReport{n} and ReportID{n}, and the row count travels in lblRepCount. After saving,
 * the opener's chart frame is reloaded and this window closes.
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
	/// Summary description for dlgCharts.
	/// </summary>
	public partial class dlgCharts : System.Web.UI.Page
	{
		
	
		private void Page_Load(object sender, System.EventArgs e)
		{

			// Build the list only on the first request; on a postback the save button's handler
			// does the work.
			if (!Page.IsPostBack)
			{

				MySqlDataReader DR;
                
				string UserID = Request["UserID"];
				clsDatabaseStuff cDB = new clsDatabaseStuff();

				//==========================================
				// Get List of Reports
				//==========================================                
				string SqlStr = "SELECT data_charts.ChartID, data_charts.ChartGroup, data_charts.ChartName, User_Charts_exclude.UserID, IFNULL(User_Charts_exclude.ChartID,0) "
					+ "AS IsSelected FROM User_Charts_exclude RIGHT OUTER JOIN data_charts ON User_Charts_exclude.ChartID = data_charts.ChartID AND UserID = @UserID "
					+ "WHERE data_charts.Active = 'Y' AND  (restricted='N' OR (Restricted='Y' AND data_charts.ChartID IN(SELECT ChartID FROM User_Charts_access "
					+ "WHERE UserID LIKE @UserID))) ORDER BY ChartGroup,ChartName ";

				// IsSelected is the ChartID from User_Charts_exclude, or 0 when the outer join
				// finds no exclusion row for this user; restricted charts appear only when
				// User_Charts_access lists them for the user.
				DR = cDB.FillDataReader(SqlStr, new MySqlParameter("@UserID", UserID));
                
				string GroupName, GroupHold, ListItems, Quote;
				int Count;
				string ColorCode;
				GroupName = "";
				// A value no real group should match, so the first row prints a group header.
				GroupHold = "nothing";
				ListItems = "";
				// Quote holds one double-quote character, used to wrap the checkbox's onclick
				// script.
				Quote = string.Concat("" ,'"');
				Count = 0;
				ColorCode = "#E7E7E7";
				while (DR.Read())
				{
					GroupName = DR["ChartGroup"].ToString();
                    
					// Rows arrive sorted by ChartGroup, so comparing with the previous row's group
					// prints each header once, before that group's first chart.
					if (GroupName != GroupHold)
					{
						//Print the Group If Not The Same
						ListItems = "<tr class='TableContent' bgColor='#e0e7fb'><td style='BORDER-TOP: white 1px solid; BORDER-LEFT: medium none; BORDER-BOTTOM: 1px outset'"
							+ "align='left' width='15%' colSpan='4'>&nbsp;<b> " + DR["ChartGroup"].ToString() + "</b></td></tr>";
						GroupHold = GroupName;
						GroupName = DR["ChartGroup"].ToString();
						
						litReports.Text += ListItems;
					}
                    
					// Count numbers rows from 1, and the same number suffixes this row's form
					// fields so cmdSave_Click can pair a checkbox with its ChartID.
					Count = Count + 1;
					ColorCode = "#E7E7E7";
                    
					ListItems = "<tr class='TableContent' bgColor='#e7e7e7'><td bgColor=" + ColorCode + " style='BORDER-TOP: white 1px solid; BORDER-LEFT: medium none; BORDER-BOTTOM: 1px outset'" + "\t"
						+ "align='middle' valign=top><IMG  alt='' src='graphics/doc01.gif'  border='0'></td><td bgColor= " + ColorCode
						+ "  style='BORDER-TOP: white 1px solid; BORDER-BOTTOM: 1px outset' vAlign='middle'>" + DR["ChartName"].ToString() + "</td><td bgColor= "
						+ ColorCode + "  style='BORDER-TOP: white 1px solid; BORDER-BOTTOM: 1px outset'" + " align='center' valign=middle><input onclick="
						+ Quote + "if(this.checked) {document.frm.AddReport" + Count + ".value='A'} else {document.frm.AddReport" + Count
						+ ".value = ''}" + Quote + " type='checkbox' ";
                    
					// A nonzero IsSelected means the user has excluded this chart, so the box
					// starts unchecked; 0 means no exclusion and the box starts checked.
					if (Convert.ToInt16(DR["IsSelected"]) != 0)
						ListItems = ListItems + "  ";
					else
						ListItems = ListItems + " CHECKED ";
                    
					ListItems = ListItems + "name='Reports" + Count + "'> <input type='hidden' value='A' name='AddReport" + Count
						+ "'><input type='hidden' value='" + DR["ChartID"].ToString() + "' name='ReportID" + Count + "'></td></tr>";
                    

					//Print the Rest Of Data Record
					litReports.Text += ListItems;
					
				}
                
				DR.Close();
				
				// The total row count goes out both as the hidden RepCount field and as
				// lblRepCount, which the save handler reads back.
				this.litReportCount.Text = "<input name=RepCount type=hidden value=" + Count.ToString() + ">";
				this.lblRepCount.Text = Count.ToString();
			}
			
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
			this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		
		private void cmdSave_Click(object sender, System.EventArgs e)
		{

			string SqlStr;

			clsDatabaseStuff cDB = new clsDatabaseStuff();

			//Delete Previous Values
			SqlStr = "DELETE FROM User_Charts_exclude WHERE UserID = @UserID";
			// Clear all of the user's exclusions first so the loop below rebuilds the list from
			// scratch; a chart that is checked again simply gets no new row.
			cDB.ExecuteSQL(SqlStr, new MySqlParameter("@UserID", Request["UserID"]));


			short RepCount;
			string Count;

			Count = lblRepCount.Text;
			string somestring = Request["RepCount"];
			// Browsers post a checkbox only when it is checked, so a missing Reports{n} means row
			// n was left unchecked. Example: with 3 rows and only the second box cleared, only
			// ReportID2 is inserted as an exclusion.
			for (RepCount = 1; RepCount <= Convert.ToInt16(Count); RepCount++)
			{
                if (Request["Reports" + RepCount] == null)
				{
					SqlStr = "INSERT INTO User_Charts_exclude(UserID,ChartID)  VALUES(@UserID,@ChartID)";
					cDB.ExecuteSQL(SqlStr, new MySqlParameter("@UserID", Request["UserID"]), new MySqlParameter("@ChartID", Request["ReportID" + RepCount]));
				}
			}

			// Reload the opener's chart frame with the same view and user so it reflects the new
			// exclusions, then close this dialog.
			Response.Write("<script>opener.document.frames['fr_modCharts'].location.href='modCharts.aspx?vw=" + Uri.EscapeDataString(Request["vw"] ?? "") + "&userid="+Uri.EscapeDataString(Request["UserID"] ?? "")+"';window.close()</script>");
		}

	}
}
