namespace Intranet
{
	using System;
	using System.ComponentModel;
	using System.Web;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using  MySql.Data.MySqlClient;

	public class modPMCharts : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Literal Charts;
		protected System.Web.UI.WebControls.Literal Rndm1;
		protected System.Web.UI.WebControls.Literal Rndm2;
		protected System.Web.UI.WebControls.Literal Rndm3;
		protected System.Web.UI.WebControls.Literal Rndm4;
		protected System.Web.UI.WebControls.Literal Rndm5;
		protected System.Web.UI.WebControls.Literal Rndm6;

		#region " Windows Form Designer generated code "

		private void Page_Load(object sender, System.EventArgs e)
		{
			string SQL=null;  //This string will hold our select command
			MySqlDataReader DataReader; //This is the actual recordset used to retrieve the data.
			string dblQuotes = Convert.ToString('"');
			clsDatabaseStuff DBActions = new clsDatabaseStuff();
			string userid;
			string[] tmp;
			string UID;
			string UGroup;
			string GID;

			userid = Request["UserID"].ToString();
			// Appending "~~" ensures at least three parts, so tmp[1] and tmp[2] always exist.
			// "A~7~3" gives A, 7, 3 and GID "A_3", while "A" gives A, "", "" and GID "A_".
			tmp = (userid + "~~").Split('~');
			UGroup = tmp[0];
			UID = tmp[1];
			GID = UGroup + "_" + tmp[2];

			// Only charts in the PM group are listed, in ChartGroup then ChartName order.
			SQL = "select CID,data_charts.ChartID  from   data_charts WHERE " +
				" chartgroup='PM' " +
				" ORDER By ChartGroup,ChartName";
			DataReader = DBActions.FillDataReader(SQL);
			Charts.Text="";
			while (DataReader.Read()){
				// One image is emitted per chart, each rendered by buildPMChart.aspx. UserID is
				// URL-encoded for the query string; ChartID is inserted as read.
				Charts.Text = Charts.Text +
					"<img src='buildPMChart.aspx?UserID=" + HttpUtility.UrlEncode(Request["UserID"]) +
					"&ChartID=" + DataReader["ChartID"].ToString() +
					"'>";
			}
			DataReader.Close();
		}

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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
