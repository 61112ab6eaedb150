/*
 * Shows a calendar with each stored event's text under its day. Page_Load writes a loading banner
 * and flushes it so it shows while the query runs, then loads every EventDate and EventText row
 * into the shared DataSet. The calendar's DayRender handler then reads that DataSet once for each
 * day cell it draws.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MySql.Data.MySqlClient;

namespace Intranet
{
	/// <summary>
	/// Summary description for modCalendar.
	/// </summary>
	public class modCalendar : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Calendar Calendar1;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		private DataSet ds =new DataSet();
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			/// loading message
			base.Response.Write( "<table style='position:absolute' id=loading border=0 align=center height=100% width=100%><tr><td align=center><font face=verdana size=3 color=green>Events Loading...<br><img src='graphics/pleasewait2.gif' width='82' height='10' border='0' alt=''></font></td></tr></table>");
			base.Response.Flush();
			//scroll to flush the buffer
			for (int x = 0; x<= 100; x++) 
			{
				base.Response.Write("<div style='position:absolute;top:5px'>&nbsp;</div>"); 
				base.Response.Write("<div style='position:absolute;top:5px'>&nbsp;</div>");
				base.Response.Flush();
			}
		
			//populate data set with events
			string myConnectionString  = "Database=intranet; Data Source=localhost;User Id=user1;Password=YOUR_PASSWORD";
			MySqlConnection objConnection = new MySqlConnection(myConnectionString);
			objConnection.Open();
			MySqlDataAdapter dsCommand = new MySqlDataAdapter("select EventDate,EventText from Content_Calendar", objConnection);
			dsCommand.Fill(ds,"Table");
			objConnection.Close();			
	}
		/// <summary>
		/// Scans every event row for one day cell. The first row sets the cell to the underlined
		/// day number plus three line breaks as padding. Each matching event then drops that
		/// padding and appends its text. For day 5 with events Meeting and Party, the cell ends as
		/// the underlined 5, then Meeting, then Party.
		/// </summary>
		public void Calendar1_DayRender(Object sender, DayRenderEventArgs e)
		{
			foreach (DataRow dr in ds.Tables["Table"].Rows)
			{
				if(dr["EventDate"].ToString() != DBNull.Value.ToString())
				{
					DateTime dtDate = (DateTime)dr["EventDate"];

					if (! e.Cell.Text.StartsWith("<u>" + e.Day.DayNumberText))
					e.Cell.Text = "<u>" + e.Day.DayNumberText + "</u><br><br><br>";

					// DateTime.Equals compares the whole value, so an event matches only if its
					// stored time is midnight of that day.
					if (dtDate.Equals(e.Day.Date))
					e.Cell.Text = (e.Cell.Text.EndsWith("</u><br><br><br>") ? "<u>" + e.Day.DayNumberText + "</u>" : e.Cell.Text) + "<br>" + dr["EventText"].ToString();
				}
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
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}
}
