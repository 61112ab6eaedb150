using System;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using MySql.Data.MySqlClient;


namespace IntranetAdmin
{
	public class chart_preview : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Literal Charts;
		private void Page_Load(object sender, System.EventArgs e)
		{
			Charts.Text="";
			string sql="";
			MySqlDataReader dr;
			string QuoteChar="" + (char)( 34 );
			clsDatabaseStuff ds=new clsDatabaseStuff();
			
			// LIKE makes % and _ in userid act as wildcards. EscapeString only keeps quotes inside
			// the string literal.
			sql="select UserID,ChartName,ChartType,3D  from   data_tmp_charts where  UserID LIKE '" + MySqlHelper.EscapeString(Request["userid"] ?? "") + "' ";
			dr=ds.FillDataReader(sql);
			// Emits one img tag per matching row. Every tag uses the request's userid, not the
			// row's values.
			while( dr.Read())
			{
				// UrlEncode fits the value to the query string, and HtmlEncode then keeps it
				// inside the attribute markup.
				Charts.Text=Charts.Text + "<img   src='chart_image.aspx?userid=" + Server.HtmlEncode(Server.UrlEncode(Request["userid"] ?? "")) +"'>";
			}
			dr.Close();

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
