/*
 * Lists calendar events for one month and year. Every request first deletes the event given by ID
 * when fn is delete, and shows an alert when fn is added or updated. Only the first request fills
 * the year list, picks the month and year from the request or the current date, and binds the
 * grid. cmdGo rebinds for the chosen month and year on postback, and cmdAdd opens the add page
 * with them.
 */
namespace IntranetAdmin
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	/// <summary>
	///		Summary description for edit_event_calendar.
	/// </summary>
	public class edit_event_calendar : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Button cmdAdd;
		protected System.Web.UI.WebControls.Button cmdGo;
		protected System.Web.UI.WebControls.DataGrid dg;
		protected System.Web.UI.WebControls.DropDownList lstMonth;
		protected System.Web.UI.WebControls.DropDownList lstYear;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
			clsDatabaseStuff objClass = new clsDatabaseStuff();
			string sSQL = "";
		
			//delete?
			if (Request["fn"] != null && Request["fn"] == "delete")
			{
				//delete process
				sSQL = "DELETE FROM content_calendar WHERE DateID = '" + ("" + Request["ID"]).Replace("\\","\\\\").Replace("'","''") + "'";
				// The delete also runs on postbacks while fn=delete stays in the URL. An id that
				// no longer matches a row deletes nothing.
				objClass.ExecuteSQL(sSQL);
			}
			//added?
			if (Request["fn"] != null && Request["fn"] == "added")
				Response.Write("<script>alert('Event added!')</script>");
			//updated?
			if (Request["fn"] != null && Request["fn"] == "updated")
				Response.Write("<script>alert('Event updated!')</script>");			
			//get events from database
			if (!IsPostBack)
			{
				//fill years
				System.DateTime dt =  System.DateTime.Now;
			
				lstYear.Items.Add(System.Convert.ToString(dt.Year + 1));
				for (int i = 0;i <= 2;i++)
					lstYear.Items.Add(System.Convert.ToString((dt.Year - i)));
				//set month
				if (Request["month"] == null)
				{
					// q counts up until it equals the current month number (1 to 12), and that
					// selects index q-1. The month list must therefore start at January in
					// calendar order; for example, month 5 selects index 4.
					for (int q = 0;q <= lstMonth.Items.Count;q++)
					{
						if (q == System.DateTime.Now.Month)
						{
							lstMonth.SelectedIndex = q - 1;
							break;
						}
					}
				}
				else
				{
					lstMonth.Items.FindByValue(Request["month"].ToString()).Selected = true;
				}
				//set year
				int t;
				// This branch also tests month, not year, so a month in the request is expected to
				// arrive together with a year.
				if (Request["month"] == null)
				{
					for (t = 0;t <= lstYear.Items.Count - 1;t++)
					{
						if (lstYear.Items[t].Text == System.DateTime.Now.Year.ToString())
						{
							lstYear.SelectedIndex = t;
							break;
						}
					}
				}
				else
				{
					int oldYear;
					// A year outside the four listed, such as one from an older event, is appended
					// when it parses as an integer, so the selection below can find it.
					if (lstYear.Items.FindByValue(Request["year"].ToString()) == null && int.TryParse(Request["year"], out oldYear))
						lstYear.Items.Add(oldYear.ToString());
					lstYear.Items.FindByValue(Request["year"].ToString()).Selected = true;
				}
				//sql statement
				sSQL = "SELECT DateID,EventDate,EventText   FROM content_calendar   WHERE Month(EventDate) = " + lstMonth.SelectedItem.Value + " AND         Year(EventDate) = " + lstYear.SelectedItem.Text + " ORDER BY EventDate DESC";		
				// The month value and the year text go into the query as bare numbers, and events
				// come back newest first.
				MySql.Data.MySqlClient.MySqlDataReader rst = objClass.FillDataReader(sSQL);
				dg.DataSource = rst;
				dg.DataBind();
				rst.Close();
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
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{   
			this.cmdAdd.Click += new System.EventHandler(this.cmdAdd_Click);
			this.cmdGo.Click += new System.EventHandler(this.cmdGo_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void cmdAdd_Click(object sender, System.EventArgs e)
		{
			// Passes the selected month value and year text so event_calendar_add can preselect
			// them.
			Response.Redirect("calendar_add.aspx?month=" + lstMonth.SelectedItem.Value + "&year=" + lstYear.SelectedItem.Text);
		}

		private void cmdGo_Click(object sender, System.EventArgs e)
		{
			MySql.Data.MySqlClient.MySqlDataReader rst;
			clsDatabaseStuff objClass = new clsDatabaseStuff();
		
			// Same query as the first load, using whichever month and year are now selected.
			string sSQL = "SELECT DateID,EventDate,EventText   FROM content_calendar   WHERE Month(EventDate) = " + lstMonth.SelectedItem.Value + " AND         Year(EventDate) = " + lstYear.SelectedItem.Text + " ORDER BY EventDate DESC";		
			rst = objClass.FillDataReader(sSQL) ;
			dg.DataSource = rst;
			dg.DataBind();
			rst.Close();
		}				
							
	}
}
