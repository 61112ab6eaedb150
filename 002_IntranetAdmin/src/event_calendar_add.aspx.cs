namespace IntranetAdmin
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	/// <summary>
	///		Summary description for event_calendar_add.
	/// </summary>
	public class event_calendar_add : System.Web.UI.Page
	{
		#region ASP.NET generated code
		protected System.Web.UI.WebControls.Button cmdCancel;
		protected System.Web.UI.WebControls.DropDownList lstMonth;
		protected System.Web.UI.WebControls.DropDownList lstDay;
		protected System.Web.UI.WebControls.DropDownList lstYear;
		protected System.Web.UI.WebControls.TextBox txtEventText;
		protected System.Web.UI.WebControls.Button cmdSave;

		#endregion
		#region Page events
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
			if (!IsPostBack)
			{
				System.DateTime dt =  System.DateTime.Now;
			
				// Next year plus this year and the two before it. The year and month query
				// parameters are required and the year must be one of these four, or FindByText
				// returns null and setting Selected throws.
				lstYear.Items.Add(System.Convert.ToString(dt.Year + 1));
				for (int i = 0;i <= 2;i++)
					lstYear.Items.Add(System.Convert.ToString((dt.Year - i)));
				//opened from calendar or edit_calendar
				//set year
				lstYear.Items.FindByText(Request["year"].ToString()).Selected = true;
				//set month
				lstMonth.Items.FindByValue(Request["month"].ToString()).Selected = true;					
			}
		}
		#endregion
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
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
		#region buttons
		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			// Returns with the incoming month and year unchanged.
			Response.Redirect("calendar.aspx?month=" + Request["month"] + "&year=" + Request["year"]);
		}

		private void cmdSave_Click(object sender, System.EventArgs e)
		{
			//save new entry		
			clsDatabaseStuff objClass = new IntranetAdmin.clsDatabaseStuff();
			string sSQL = "";
			string yyyy = lstYear.SelectedItem.Text;
			string mm = lstMonth.SelectedItem.Value;
			string dd = lstDay.SelectedItem.Text;
			// Parts go in unpadded, e.g. year 2024, month value 3 and day 7 give "2024-3-7".
			string dt = yyyy + "-" + mm + "-" + dd;
			sSQL = "INSERT INTO content_calendar(EventDate,EventText) VALUES('" + dt + "','" + txtEventText.Text.Replace("\\","\\\\").Replace("'","''") + "')";
			// Backslashes are doubled before quotes. Unlike announcements, newlines are stored as
			// typed.
			objClass.ExecuteSQL(sSQL);
			//back
			Response.Redirect("calendar.aspx?fn=added&month=" + lstMonth.SelectedItem.Value + "&year=" + lstYear.SelectedItem.Text);
		}
		#endregion
	}
}
