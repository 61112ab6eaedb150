using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using MySql.Data.MySqlClient;

namespace Intranet
{
	/// <summary>
	/// Summary description for modCharts.
	/// </summary>
	public class modCharts : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Literal Charts;
		protected System.Web.UI.WebControls.Literal Rndm1;
		protected System.Web.UI.WebControls.Literal Rndm2;
		protected System.Web.UI.WebControls.Literal Rndm3;
		protected System.Web.UI.WebControls.Literal Rndm4;
		protected System.Web.UI.WebControls.Literal Rndm5;
		protected System.Web.UI.WebControls.Literal Rndm6;
		
		private void Page_Load(object sender, System.EventArgs e)
 		{
			//// have to select each piece of data, just using * brings back messed up entries
			string strSQL;
			MySqlDataReader dr; 
			clsDatabaseStuff dbs = new clsDatabaseStuff();
			// A missing UserID becomes an empty string; the value is escaped before it goes into
			// the queries below.
			string userId = MySqlHelper.EscapeString(Request["UserID"] ?? "");
			// Any row in admin_security for this user with PortalID 10 counts as admin.
			strSQL = "SELECT UserID FROM admin_security WHERE UserID='" +userId  +"' AND PortalID = 10";
       dr=dbs.FillDataReader(strSQL);
       string adminyn="";
       if (dr.Read())
			    adminyn="Y";
       else
	       adminyn="N";

       dr.Close();
      // Admins get every active chart. Other users get the unrestricted charts plus restricted
      // ones granted in user_charts_access, minus anything listed in user_charts_exclude. The left
      // join filters nothing; the NOT IN does the excluding.
      if (adminyn =="Y" ){//yes is an admin
		    strSQL = "SELECT data_charts.ChartID FROM data_charts WHERE Active='Y' ORDER By ChartGroup,ChartID,ChartName" ;
      }else {//no is not an admin
         strSQL="select data_charts.ChartID  from  " +
            	  " data_charts LEFT JOIN user_charts_exclude ON user_charts_exclude.ChartID=data_charts.ChartID and UserID='"+ userId +"' WHERE " +
          	    " Active = 'Y' AND (restricted='N' OR (Restricted='Y' AND data_charts.ChartID IN(SELECT ChartID FROM " +
			        "    user_charts_access WHERE UserID LIKE '" +userId+ "'))) " +
                "and data_charts.ChartID NOT IN(SELECT ChartID FROM user_charts_exclude WHERE UserID LIKE '" + 
                userId +"') ORDER By ChartGroup,ChartID,ChartName" ;
      }
			dr = dbs.FillDataReader(strSQL);

			// The list is cleared first because every row below appends to it.
			Charts.Text = "";
			int  nextnum;
			while (dr.Read() )
			{
		    	var r =new Random();
		    	nextnum=r.Next();
 				// Each chart becomes an image served by buildChart.aspx with its ChartID, and num
 				// holds a random value.
 				Charts.Text = Charts.Text + "<img   src='buildChart.aspx?num="+ nextnum + "&ChartID=" + dr["ChartID"].ToString() + "'>";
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
