/*
 * Edits one company news item chosen by the id query value. The first load builds the same year
 * list as the add page, reads the item's month, day, year and text, and selects the matching
 * entries. Save writes the rebuilt date and the text back to that row and redirects to the list
 * with fn=updated.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MySql.Data.MySqlClient;

namespace IntranetAdmin
{
	/// <summary>
	/// Summary description for content_companynews_edit.
	/// </summary>
	public class content_companynews_edit : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Button cmdCancel;
		protected System.Web.UI.WebControls.DropDownList lstMonth;
		protected System.Web.UI.WebControls.DropDownList lstDay;
		protected System.Web.UI.WebControls.DropDownList lstYear;
		protected System.Web.UI.WebControls.TextBox txtText;
		protected System.Web.UI.WebControls.Button cmdSave;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
            if (!IsPostBack)
            {
                DateTime dtNow = DateTime.Now;
                // Unlike the add page, no default year is selected here; the stored year is
                // selected further down instead.
                lstYear.Items.Add(System.Convert.ToString(dtNow.Year + 1));

                for (int i = 0; i <= 2; i++)
                    lstYear.Items.Add(System.Convert.ToString(dtNow.Year - i));

                clsDatabaseStuff myDB = new clsDatabaseStuff();
                MySql.Data.MySqlClient.MySqlDataReader rdr;
                String sSQL = "";

                sSQL = "SELECT Month(NewsDate) As Month, Day(NewsDate) As Day, "
                    + "      Year(NewsDate) As Year, NewsText"
                    + " FROM content_companynews WHERE NewsID = @id";

                // Expects id to name an existing row, since the columns are read right after Read
                // without testing its result.
                rdr = myDB.FillDataReader(sSQL, new MySqlParameter("@id", Request["id"]));
                rdr.Read();

                // Month is matched by item value and day by item text, so the lists must hold
                // entries for the stored month number and day number.
                lstMonth.Items.FindByValue(rdr["Month"].ToString()).Selected = true;
                lstDay.Items.FindByText(rdr["Day"].ToString()).Selected = true;
                // A stored year outside the four-year window is appended, so it can still be
                // selected and is kept when saving.
                if (lstYear.Items.FindByText(rdr["Year"].ToString()) == null)
                    lstYear.Items.Add(rdr["Year"].ToString());
                lstYear.Items.FindByText(rdr["Year"].ToString()).Selected = true;
                txtText.Text = rdr["NewsText"].ToString();

                rdr.Close();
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
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("companynews.aspx");
		}

		private void cmdSave_Click(object sender, System.EventArgs e)
		{
            clsDatabaseStuff myClsDB = new clsDatabaseStuff();
            string sSQL = "";

            string sYear = lstYear.SelectedItem.Text;
            string sMonth = lstMonth.SelectedItem.Value;
            string sDay = lstDay.SelectedItem.Text;
            // Built the same way as on the add page, as year-month-day from the current
            // selections.
            string sDate = sYear + "-" + sMonth + "-" + sDay;

            sSQL = "UPDATE content_companynews SET "
                + " NewsDate=@NewsDate, "
                + "        NewsText=@NewsText "
                + " WHERE NewsID = @id";

            // id is read from the request again on this postback and picks the row to update.
            myClsDB.ExecuteSQL(sSQL,
                new MySqlParameter("@NewsDate", sDate),
                new MySqlParameter("@NewsText", txtText.Text),
                new MySqlParameter("@id", Request["id"]));

            Response.Redirect("companynews.aspx?fn=updated");
		}
	}
}
