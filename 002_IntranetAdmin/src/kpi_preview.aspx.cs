/*
 * Builds a preview of the KPIs in data_tmp_kpi for the userid in the query string, written as HTML
 * into the KPI literal. Each matching row gets one small table with the name, the target goal with
 * its operator, and an image served by kpi_image.aspx for the same userid. Text from the database
 * is HTML-encoded before it is written.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace IntranetAdmin
{
	/// <summary>
	/// Summary description for kpi_preview.
	/// </summary>
	public class kpi_preview : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Literal KPI;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
            // The literal is cleared first because the loop only appends to it; with no matching
            // rows it stays empty.
            KPI.Text ="";

            string SQL = "";
            MySql.Data.MySqlClient.MySqlDataReader MyDataReader;
            string strAnd = "" + (char)34;

            clsDatabaseStuff DataStuff = new clsDatabaseStuff();

            SQL="select UserID,KPIName,TargetGoal,TargetGoalOperator  ";
            SQL+= " from ";
            SQL+= "  data_tmp_kpi ";
            SQL+= " where "; 
            // The comparison uses LIKE rather than =, with the value passed through SqlText; a
            // missing userid becomes an empty pattern.
            SQL+= "  UserID LIKE '" + SqlText(Request["userid"]) + "' ";
            
            MyDataReader = DataStuff.FillDataReader(SQL);
            
            while (MyDataReader.Read())
            {


                KPI.Text = KPI.Text + "<table width=100% border=0 align=center><tr><td>&nbsp;</td><td align=center><font style='font-family:Arial;font-size:13;color:#2e2985'><b>" + HttpUtility.HtmlEncode(MyDataReader["KPIName"].ToString()) +"</td></tr>";
                KPI.Text = KPI.Text + "<tr><td>&nbsp;</td><td align=center><font style='font-family:Arial;font-size:11;color:#2e2985'>Target Goal: " + HttpUtility.HtmlEncode(MyDataReader["TargetGoalOperator"].ToString()) + " " + HttpUtility.HtmlEncode(MyDataReader["TargetGoal"].ToString()) +  "</td></tr>";
                // The userid is URL-encoded for the query string and then attribute-encoded for
                // the quoted src value, in that order.
                KPI.Text = KPI.Text + "<tr><td>&nbsp;</td><td align=center><img src='kpi_image.aspx?userid=" + HttpUtility.HtmlAttributeEncode(HttpUtility.UrlEncode(Request["userid"])) + "'></td></tr></table>";
            
            }

            MyDataReader.Close();



		}

		// escapes a value for use inside a quoted SQL literal
		private static string SqlText(string value)
		{
			if (value == null)
				return "";
			return MySql.Data.MySqlClient.MySqlHelper.EscapeString(value);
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
