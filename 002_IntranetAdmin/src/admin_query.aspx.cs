namespace IntranetAdmin
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	/// <summary>
	///		Summary description for query.
	/// </summary>
	public class admin_query : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox txtSQL;
		protected System.Web.UI.WebControls.TextBox txtResults;
		protected System.Web.UI.WebControls.DataGrid dg;
		protected System.Web.UI.WebControls.Button cmdAdd;
	
		private void Page_Load(object sender, System.EventArgs e)
		{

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
			this.cmdAdd.Click += new System.EventHandler(this.cmdAdd_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void cmdAdd_Click(object sender, System.EventArgs e)
		{
			string sSQL = "";
			MySql.Data.MySqlClient.MySqlDataReader  rst;
			clsDatabaseStuff objClass = new clsDatabaseStuff();
		
			txtResults.Text = "";
			sSQL = txtSQL.Text;
			// The grid is hidden before every run so an error or a non-select statement never
			// leaves the last result on screen. Text exactly equal to "select * from intranet"
			// runs neither branch and only clears the output.
			dg.Visible = false;
			//select: show results in a grid
			//otherwise just execute sql
			if (sSQL != "select * from intranet")
				if (sSQL.TrimStart().StartsWith("select", StringComparison.OrdinalIgnoreCase))
				{
					//select command
					//try show results in a grid
					try
					{
						rst = objClass.FillDataReader(sSQL);
						dg.DataSource = rst;
						dg.DataBind();
						// The reader is closed only after DataBind, because the grid pulls its
						// rows from the open reader.
						rst.Close();
						dg.Visible = true;
					}
					catch(Exception ex) 
					{
						// Any exception, including a connection failure, is shown as a syntax
						// error.
						txtResults.Text = "Error in SQL syntax!";
					}
				}
				else
				{
					//other command
					//try execute it
					try
					{
						objClass.ExecuteSQL(sSQL);
						txtResults.Text = "SQL executed!";
					}
					catch(Exception ex) 
					{
						txtResults.Text = "Error in SQL syntax!";
					}					
				}
		}
	}
}
