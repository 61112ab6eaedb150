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

	public class modPhoneList : System.Web.UI.Page
	{
		private string sortField;
		private string sortMode;

		protected System.Web.UI.WebControls.DataGrid dg;

		#region " Windows Form Designer generated code "

		private void Page_Load(object sender, System.EventArgs e)
		{

			string SQL="";
			MySqlDataReader DataReader; //This is the actual recordset used to retrieve the data.
			string dblQuotes = Convert.ToString('"');
			clsDatabaseStuff DBActions = new clsDatabaseStuff();

			// Lists active users other than admin and guest. The LEFT JOIN keeps users whose
			// groupid has no user_group row, with GroupDesc null.
			SQL = "SELECT UserID,FName,LName,Phone,Title,GroupDesc,Email FROM user_info LEFT JOIN user_group ON user_info.groupid = user_group.groupid WHERE UserID <> 'admin' AND UserID <> 'guest'  AND Active = 'Y' ORDER BY FName,LName,GroupDesc";
			DataReader = DBActions.FillDataReader(SQL);
			dg.DataSource = DataReader;
			dg.DataBind();
			DataReader.Close();
		}

		/// <summary>
		/// The clicked column's SortExpression becomes the leading ORDER BY key, and the default
		/// keys follow as tie-breakers.
		/// </summary>
		public void dg_SortClick(object sender, System.Web.UI.WebControls.DataGridSortCommandEventArgs e)
		{
			
			string SQL="";
			clsDatabaseStuff DBActions = new clsDatabaseStuff();

			SQL = "SELECT UserID,FName,LName,Phone,Title,GroupDesc,Email FROM user_info LEFT JOIN user_group ON user_info.groupid = user_group.groupid WHERE UserID <> 'admin' AND UserID <> 'guest'  AND Active = 'Y' ORDER BY " + e.SortExpression  +" ,Fname,LName,GroupDesc";
			MySqlDataReader DataReader = DBActions.FillDataReader(SQL);
			dg.DataSource = DataReader;
			// DataBind reads the open reader, so Close comes after it.
			dg.DataBind();
			DataReader.Close();
			// sortField lives on this page instance only and is gone on the next request.
			sortField = e.SortExpression;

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
