/*
 * Lists the tables of the database described in session state, so the user can pick one as the
 * KPI's base data table, then passes that table's name on in the query string. Session["dbtype"]
 * picks one of three ways to list the tables: the OLE DB schema for Access, the sysobjects catalog
 * for SQL Server, or the cat view for Oracle. Every button redirects and forwards the key, userid
 * and vw parameters; Next and Prev also carry id and fn.
 */
namespace IntranetAdmin
{
	using System;
	using System.Data;
	using System.Data.SqlClient;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	/// <summary>
	///		Summary description for kpi_addDB2.
	/// </summary>
	public class kpi_addDB2 : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.ListBox lstTables;
		protected System.Web.UI.WebControls.Button cmdCancel;
		protected System.Web.UI.WebControls.ImageButton cmdNext;
		protected System.Web.UI.WebControls.ImageButton cmdPrev;
		protected System.Web.UI.WebControls.Label lblKPIName;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// The list is filled only on the first request, so a postback from Next keeps the
			// user's selection instead of rebuilding the items.
			if(!IsPostBack)
			{
					// Session["name"] must already be set; ToString on a missing session entry
					// throws NullReferenceException.
					lblKPIName.Text = Session["name"].ToString();

					// The three dbtype checks are separate exact string comparisons, so any other
					// value, or different casing, leaves the list empty.
					if (Session["dbtype"].ToString()=="Access")
					{
											System.Data.OleDb.OleDbConnection myConn  = new System.Data.OleDb.OleDbConnection(Session["connstring"].ToString());
												myConn.Open();
											System.Data.DataTable schemaTable;
											// The four restriction slots are catalog, schema,
											// table name and table type; only the type is fixed,
											// to "TABLE", which leaves out views and system
											// tables.
											schemaTable = myConn.GetOleDbSchemaTable(System.Data.OleDb.OleDbSchemaGuid.Tables, new object[]{null, null, null, "TABLE"});
						
											System.Collections.ArrayList tableNames = new System.Collections.ArrayList();
						
											foreach(System.Data.DataRow Row in schemaTable.Rows)
											{
												// Formatting the cell turns DBNull into an empty
												// string instead of throwing.
												string tableName = string.Format("{0}", Row["TABLE_NAME"]);
												tableNames.Add(tableName);

												lstTables.Items.Add(tableName);
											}			
										myConn.Close();
					}


					if (Session["dbtype"].ToString()=="SQL Server")
					{

						string strSQL,strConn;

						strSQL = "";
						strConn = "";
						// xtype 'U' limits sysobjects to user tables, and the names come back in
						// alphabetical order.
						strSQL = "Select * From sysobjects Where xtype = 'U' order by name";
						
							// This branch builds its connection from the separate server,
							// database, user and password session values rather than from
							// Session["connstring"].
							strConn = "Database=" + Session["dbname"] + "; Data Source=" + Session["svrname"] + ";User Id=" + Session["uid"] + ";Password=" + Session["pwd"] + "";

						SqlConnection cn = new SqlConnection(strConn);

						cn.Open();
						SqlCommand cm = new SqlCommand(strSQL,cn);
						SqlDataReader dr;

						// CloseConnection ties the connection's life to the reader, so dr.Close
						// below also closes cn.
						dr = cm.ExecuteReader(CommandBehavior.CloseConnection);

						// Only DataTextField is set, so each item's value equals its text, which
						// is the table name from the name column.
						lstTables.DataTextField = "name";
						lstTables.DataSource = dr;
						lstTables.DataBind();
					
			
						dr.Close();

					}

					if (Session["dbtype"].ToString()=="Oracle")
					{
	
						//open connection to database via connection string, etc...
						System.Data.OleDb.OleDbConnection cn = new System.Data.OleDb.OleDbConnection();
						cn.ConnectionString = Session["connstring"].ToString();
						try
						{
							cn.Open();
						}
						catch(Exception ex)
						{
							string strErrMsg = ex.Message;
						}
						// The cat view lists the objects the connected user owns; Instr(...) = 0
						// drops any table whose name contains '$'.
						System.Data.OleDb.OleDbCommand cmd = new System.Data.OleDb.OleDbCommand(@"SELECT * FROM cat WHERE TABLE_TYPE ='TABLE' and Instr(TABLE_NAME,'$') = 0", cn);
						
													
						//fill the dataset with some records...
						System.Data.DataSet dsGetRecords = new System.Data.DataSet();
						System.Data.OleDb.OleDbDataAdapter da = new System.Data.OleDb.OleDbDataAdapter(cmd);

							try
							{
								// The adapter puts the rows into a DataSet table named
								// "tablename"; binding the DataSet below uses that table, because
								// it is the first one.
								da.Fill(dsGetRecords, "tablename");
							}
							finally
							{
								// The finally block closes the connection whether or not Fill
								// throws.
								cn.Close();
							}

						lstTables.DataTextField = "TABLE_NAME";
						lstTables.DataSource = dsGetRecords;
						lstTables.DataBind();
	
					}

					}//nonpostback
					
					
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
			this.cmdPrev.Click += new System.Web.UI.ImageClickEventHandler(this.cmdPrev_Click);
			this.cmdNext.Click += new System.Web.UI.ImageClickEventHandler(this.cmdNext_Click);
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			// Cancel drops id and fn and returns to the KPI list.
			Response.Redirect("kpi.aspx?key=" + Request["key"] + "&userid=" + Request["userid"] + "&vw=" + Request["vw"] + "");
	

		}

		private void cmdNext_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{

			// SelectedIndex is -1 when nothing is chosen; the alert script is written into the
			// response and the page renders again with no redirect.
			if (lstTables.SelectedIndex == -1)
			{
				Response.Write("<script>alert('Please select a base data table')</script>");	
			}
			else
			{
				// The selected item's text, which is the table name, is added as tableName next to
				// the parameters this page received.
				Response.Redirect("kpi_addRT3.aspx?key=" + Request["key"] + "&userid=" + Request["userid"] + "&vw=" + Request["vw"] + "&id=" + Request["id"] + "&fn=" + Request["fn"] + "&tableName=" + lstTables.SelectedItem.Text);
	
			}
		}

		private void cmdPrev_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			// Prev sends fn and id back, so the earlier step keeps the same KPI and mode.
			Response.Redirect("kpi_addRT.aspx?fn=" + Request["fn"] + "&id=" + Request["id"] + "&key=" + Request["key"] + "&userid=" + Request["userid"] + "&vw=" + Request["vw"] + "");
	
		}
       
    }
}
