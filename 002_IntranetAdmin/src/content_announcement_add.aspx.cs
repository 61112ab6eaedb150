namespace IntranetAdmin
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	/// <summary>
	///		Summary description for default.
	/// </summary>
	public class content_announcement_add : System.Web.UI.Page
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
			
				// The list is next year, then this year and the two before it, e.g. in 2024: 2025,
				// 2024, 2023, 2022. Index 1 selects the current year.
				lstYear.Items.Add(System.Convert.ToString(dt.Year + 1));
				for (int i = 0;i <= 2;i++)
					lstYear.Items.Add(System.Convert.ToString((dt.Year - i)));
				lstYear.SelectedIndex = 1;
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
			//save new entry		
			clsDatabaseStuff objClass = new IntranetAdmin.clsDatabaseStuff();
			string sSQL = "";
			string yyyy = lstYear.SelectedItem.Text;
			string mm = lstMonth.SelectedItem.Value;
			string dd = lstDay.SelectedItem.Text;
			// Parts go in unpadded, e.g. year 2024, month value 3 and day 7 give "2024-3-7".
			string dt = yyyy + "-" + mm + "-" + dd;
			// Backslashes are doubled before quotes so the added escapes are not doubled again.
			// Newlines are stored as <br>, and the edit page turns them back.
			sSQL = "INSERT INTO content_announcements(AnnouncementDate,AnnouncementHeader,AnnouncementText) VALUES('" + dt + "','" + txtHeading.Text.Replace("\\","\\\\").Replace("'","''") + "','" + txtText.Text.Replace("\\","\\\\").Replace("'","''").Replace("\n","<br>") + "')";
			objClass.ExecuteSQL(sSQL);
			//back
			Response.Redirect("announcements.aspx?fn=added");
		}
		#endregion
	}
}
