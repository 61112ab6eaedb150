using System;
using System.Web.UI.WebControls;
using MySql.Data.MySqlClient;

namespace IntranetAdmin
{
	public class weather :  System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox txtZip;
		protected System.Web.UI.WebControls.Button cmdSave;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!IsPostBack)
			{
				clsDatabaseStuff a = new clsDatabaseStuff();				
				MySqlDataReader dr;

				// The intranet table is read without a WHERE clause, and the first row returned
				// supplies the postal code.
				string query = "SELECT WeatherZip FROM intranet";

				dr = a.FillDataReader(query);
				
				dr.Read();
				
				txtZip.Text = dr["WeatherZip"].ToString();
				dr.Close();
			}
		}

        protected override void OnInit(EventArgs e)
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

		private void cmdSave_Click(object sender, System.EventArgs e)
		{
			string query="";

			clsDatabaseStuff a = new clsDatabaseStuff();
			
			// There is no WHERE clause, so every row of the intranet table gets the new code.
			query = "UPDATE intranet SET WeatherZip = '" + MySqlHelper.EscapeString(txtZip.Text) + "'";

			a.ExecuteSQL(query);

			// This reloads the weather panel in the opening window so the new code shows, then
			// closes this one.
			Response.Write("<script>opener.document.frames['fr_modWeather'].location.href='/Intranet/modWeather.aspx';window.close()</script>");
			
		}
	}
}
