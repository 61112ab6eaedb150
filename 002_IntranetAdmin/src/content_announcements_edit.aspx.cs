/*
 * Edits one announcement. The first request loads the row whose AnnouncementID matches the id
 * request value into the date lists and text boxes. Saving writes them back with an UPDATE for the
 * same id and returns to announcements.aspx with fn=updated.
 */
namespace IntranetAdmin
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	/// <summary>
	///		Summary description for default.
	/// </summary>
	public class content_announcements_edit : System.Web.UI.Page
	{
		#region ASP.NET generated code
		protected System.Web.UI.WebControls.Button cmdCancel;
		protected System.Web.UI.WebControls.DropDownList lstMonth;
		protected System.Web.UI.WebControls.DropDownList lstDay;
		protected System.Web.UI.WebControls.DropDownList lstYear;
		protected System.Web.UI.WebControls.TextBox txtHeading;
		protected System.Web.UI.WebControls.TextBox txtText;
		protected System.Web.UI.WebControls.Button cmdSave;

		#endregion
		#region Page events
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
			if (!IsPostBack)
			{
				System.DateTime dt =  System.DateTime.Now;
			
				// The year list is next year followed by this year and the two before it, so for a
				// current year Y it holds Y+1, Y, Y-1, Y-2 in that order.
				lstYear.Items.Add(System.Convert.ToString(dt.Year + 1));
				for (int i = 0;i <= 2;i++)
					lstYear.Items.Add(System.Convert.ToString((dt.Year - i)));
				//database part
				clsDatabaseStuff objClass = new IntranetAdmin.clsDatabaseStuff();
				MySql.Data.MySqlClient.MySqlDataReader rst;
				string sSQL = "";
				sSQL = "SELECT Month(AnnouncementDate) As Month, Day(AnnouncementDate) As Day,       Year(AnnouncementDate) As Year, AnnouncementHeader,AnnouncementText FROM content_announcements WHERE AnnouncementID = '" + ("" + Request["id"]).Replace("\\","\\\\").Replace("'","''") + "'";
				rst = objClass.FillDataReader(sSQL);
				// The id must match a row for the lookups below. Month is found by item value and
				// day by item text, so both lists need items equal to the unpadded numbers that
				// MySQL Month() and Day() return.
				rst.Read();
				//set controls from database
				lstMonth.Items.FindByValue(rst["Month"].ToString()).Selected = true;
				lstDay.Items.FindByText(rst["Day"].ToString()).Selected = true;
				// A stored year outside the four listed is appended so that the selection below
				// can find it.
				if (lstYear.Items.FindByText(rst["Year"].ToString()) == null)
					lstYear.Items.Add(rst["Year"].ToString());
				lstYear.Items.FindByText(rst["Year"].ToString()).Selected = true;
				txtHeading.Text = rst["AnnouncementHeader"].ToString();
				// Saving replaces newlines with <br>, and this turns them back into newlines for
				// the text box.
				txtText.Text = rst["AnnouncementText"].ToString().Replace("<br>","\n");
				//close connection
				rst.Close();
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
			Response.Redirect("announcements.aspx");
		}

		private void cmdSave_Click(object sender, System.EventArgs e)
		{
			//save changed entry		
			clsDatabaseStuff objClass = new IntranetAdmin.clsDatabaseStuff();
			string sSQL = "";
			string yyyy = lstYear.SelectedItem.Text;
			string mm = lstMonth.SelectedItem.Value;
			string dd = lstDay.SelectedItem.Text;
			// The date is built as year-month-day from the selected items. For example, month
			// value 3 and day 7 give "<year>-3-7", which MySQL reads as a date without zero
			// padding.
			string dt = yyyy + "-" + mm + "-" + dd;
			// In each text value, backslashes are doubled before single quotes. Newlines in the
			// body become <br>, which Page_Load reverses.
			sSQL = "UPDATE content_announcements SET  AnnouncementDate='" + dt + "'," +
		"         AnnouncementHeader='" + txtHeading.Text.Replace("\\","\\\\").Replace("'","''") + "'," +
		"          AnnouncementText='" + txtText.Text.Replace("\\","\\\\").Replace("'","''").Replace("\n","<br>") + "'" + 
		"  WHERE AnnouncementID = '" + ("" + Request["id"]).Replace("\\","\\\\").Replace("'","''") + "'";					
			objClass.ExecuteSQL(sSQL);
			//back
			Response.Redirect("announcements.aspx?fn=updated");
		}
		#endregion	
		
	}
}
