/*
 * Edits one calendar event. The first request loads the content_calendar row whose DateID equals
 * the id request value into the month, day and year lists and the text box. Saving writes them
 * back with an UPDATE and returns to calendar.aspx.
 */
namespace IntranetAdmin
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	/// <summary>
	///		Summary description for even_calendar_edit.
	/// </summary>
	public class even_calendar_edit : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DropDownList lstMonth;
		protected System.Web.UI.WebControls.DropDownList lstDay;
		protected System.Web.UI.WebControls.DropDownList lstYear;
		protected System.Web.UI.WebControls.TextBox txtEventText;
		protected System.Web.UI.WebControls.Button cmdCancel;
		protected System.Web.UI.WebControls.Button cmdSave;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
			if (!IsPostBack)
			{
				System.DateTime dt =  System.DateTime.Now;
			
				// Years are next year, this year and the two before it. A stored year outside
				// these is appended below so it can still be selected.
				lstYear.Items.Add(System.Convert.ToString(dt.Year + 1));
				for (int i = 0;i <= 2;i++)
					lstYear.Items.Add(System.Convert.ToString((dt.Year - i)));
				//database part
				clsDatabaseStuff objClass = new IntranetAdmin.clsDatabaseStuff();
				MySql.Data.MySqlClient.MySqlDataReader rst;
				string sSQL = "";
				sSQL = "SELECT Month(EventDate) As Month, Day(EventDate) As Day,       Year(EventDate) As Year, EventText FROM content_calendar WHERE DateID = '" + ("" + Request["id"]).Replace("\\","\\\\").Replace("'","''") + "'";
				rst = objClass.FillDataReader(sSQL);
				// The id must match a row. Month is found by item value and day by item text, so
				// the lists need the unpadded numbers that Month() and Day() return.
				rst.Read();
				//set controls from database
				lstMonth.Items.FindByValue(rst["Month"].ToString()).Selected = true;
				lstDay.Items.FindByText(rst["Day"].ToString()).Selected = true;
				if (lstYear.Items.FindByText(rst["Year"].ToString()) == null)
					lstYear.Items.Add(rst["Year"].ToString());
				lstYear.Items.FindByText(rst["Year"].ToString()).Selected = true;
				txtEventText.Text = rst["EventText"].ToString();
				//close connection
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
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void cmdSave_Click(object sender, System.EventArgs e)
		{
			//save changed entry		
			clsDatabaseStuff objClass = new IntranetAdmin.clsDatabaseStuff();
			string sSQL = "";
			string yyyy = lstYear.SelectedItem.Text;
			string mm = lstMonth.SelectedItem.Value;
			string dd = lstDay.SelectedItem.Text;
			// The date uses the same year-month-day form as the other edit pages; for example,
			// month value 3 and day 7 give "<year>-3-7".
			string dt = yyyy + "-" + mm + "-" + dd;
			sSQL = "UPDATE content_calendar SET  EventDate='" + dt + "'," +
			"  EventText='" + txtEventText.Text.Replace("\\","\\\\").Replace("'","''") + "'" + 
			"  WHERE DateID = '" + ("" + Request["id"]).Replace("\\","\\\\").Replace("'","''") + "'";					
			// The redirect after this reads the posted lstMonth and lstYear values, so
			// calendar.aspx reopens on the month and year just chosen and shows the updated alert.
			objClass.ExecuteSQL(sSQL);
			//back
			Response.Redirect("calendar.aspx?fn=updated&month=" + Request["lstMonth"] + "&year=" + Request["lstYear"]);
		}

		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			// Cancel also passes the posted month and year values, so the calendar opens on
			// whatever is selected here, although nothing is saved.
			Response.Redirect("calendar.aspx?month=" + Request["lstMonth"] + "&year=" + Request["lstYear"]);
		}
						
	}
}
