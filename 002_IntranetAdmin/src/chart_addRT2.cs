/*
 * Shows the tables of the database chosen in chart_addRT so the user can pick the base data table
 * for a chart. On the first load, Page_Load reads "dbtype" from session and fills lstTables in one
 * of three ways. Access uses the OLE DB schema API, SQL Server queries sysobjects through
 * SqlClient, and Oracle queries the cat view through OLE DB. cmdNext_Click needs a selection and
 * then passes the table name to chart_addRT3.aspx, while cmdPrev_Click returns to the connection
 * step.
 */
namespace IntranetAdmin{ using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MySql.Data.MySqlClient;
using System.Data.SqlClient;
using System.Data.Sql;
using System.Data.Common;
using System.Data.OleDb;

	public class chart_addRT2: System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.ListBox lstTables;
		protected System.Web.UI.WebControls.ImageButton cmdPrev;
		protected System.Web.UI.WebControls.ImageButton cmdNext;


		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsPostBack)
			{
				string aTable;
				// Calls ToString on Session["dbtype"] directly, so this page expects chart_addRT
				// to have set the key first.
				if(Session["dbtype"].ToString()=="Access")
				{
					OleDbConnection myAccessConnection;

					myAccessConnection = new OleDbConnection(Session["connstring"].ToString());
					myAccessConnection.Open();
					// The restriction array follows catalog, schema, table name, table type. Only
					// the type is fixed, to "TABLE", which leaves out views and system tables.
					DataTable schemaTable = myAccessConnection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" });
					ArrayList lst = new ArrayList();


					foreach (DataRow row in schemaTable.Rows)
					{
						aTable = String.Format("{0}", row["TABLE_NAME"]);
						lst.Add(aTable);
						lstTables.Items.Add(aTable);
					}

					myAccessConnection.Close();
				} // end Access Table Build

				if(Session["dbtype"].ToString()=="SQL Server")
				{
					string mySqlTables, mySqlConnString;
					mySqlTables="";
					mySqlConnString="";

					// xtype 'U' picks only user tables from sysobjects, sorted by name.
					mySqlTables = "Select * From sysobjects Where xtype = 'U' order by name";	//SQL server only lists Tables
					SqlConnectionStringBuilder sqlBuilder = new SqlConnectionStringBuilder();
					// Builds a SqlClient string from the separate session values instead of using
					// "connstring". That string is in OLE DB form with a Provider keyword, which
					// SqlConnection does not accept.
					sqlBuilder.InitialCatalog = Convert.ToString(Session["dbname"]);
					sqlBuilder.DataSource = Convert.ToString(Session["svrname"]);
					sqlBuilder.UserID = Convert.ToString(Session["uid"]);
					sqlBuilder.Password = Convert.ToString(Session["pwd"]);
					mySqlConnString = sqlBuilder.ConnectionString;

					// create a SqlConnection to the named database
					SqlConnection myOleDbConnection = new SqlConnection(mySqlConnString);
					// open the myOleDbConnection
					myOleDbConnection.Open();
					// create a SqlCommand

					SqlCommand myOleDbCommand = new SqlCommand(mySqlTables, myOleDbConnection);
					// use the connection to retrieve the names of all base
					// data tables
					SqlDataReader myOleDbDataReader = myOleDbCommand.ExecuteReader(CommandBehavior.CloseConnection);

					lstTables.DataTextField = "name";
					// The list binds straight to the open reader. CloseConnection makes the Close
					// call below also close the connection.
					lstTables.DataSource = myOleDbDataReader;
					lstTables.DataBind();
					myOleDbDataReader.Close();
				} // end SQL Table Build


				if(Session["dbtype"].ToString()=="Oracle")
				{ 
					OleDbConnection myOleDbConnection = new OleDbConnection();
					myOleDbConnection.ConnectionString = Session["connstring"].ToString();
					// If the open fails, the exception is caught and its message is dropped, so
					// the page keeps going to the query below.
					try
					{
						myOleDbConnection.Open();
					}
					catch(Exception edbo)
					{
						string strErrorType = edbo.Message;
					}
					/* Exclude Oracle system tables, log tables, secure view tables, etc. */
					OleDbCommand myOleDbCommand = new OleDbCommand("SELECT * FROM cat WHERE TABLE_TYPE ='TABLE' and Instr(TABLE_NAME,'$') = 0", myOleDbConnection);
					DataSet     ds = new DataSet();
					OleDbDataAdapter da = new OleDbDataAdapter(myOleDbCommand);
				
					// Binding the DataSet below uses its first table, "tablename", with TABLE_NAME
					// as the text of each item.
					da.Fill(ds,"tablename");
					myOleDbConnection.Close();
                
					lstTables.DataTextField = "TABLE_NAME";
					lstTables.DataSource = ds;
					lstTables.DataBind();
				} // end Oracle Table Build

			}
		}

		private void cmdNext_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			// SelectedIndex is -1 when nothing is selected. In that case the page only shows an
			// alert and stays where it is.
			if(lstTables.SelectedIndex == -1)
			{
				Response.Write("<script>alert('Please select a base data table')</script>");
			} 

			else
			{
				Response.Redirect("chart_addRT3.aspx?ctype=" + Request["ctype"] + "&tableName=" + lstTables.SelectedItem.Text);
			} 
		}

		private void cmdPrev_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			// Only ctype is sent back. chart_addRT fills its fields again from the session values.
			Response.Redirect("chart_addRT.aspx?ctype=" + Request["ctype"]);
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
			this.Load += new System.EventHandler(this.Page_Load);
			this.cmdPrev.Click += new System.Web.UI.ImageClickEventHandler(this.cmdPrev_Click);
			this.cmdNext.Click += new System.Web.UI.ImageClickEventHandler(this.cmdNext_Click);

		}
	}
}
