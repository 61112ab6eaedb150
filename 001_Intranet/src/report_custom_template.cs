/*
 * Builds a report page from a definition row in data_tmp_reports picked by WorkID. The row
 * supplies the source type, source table, SQL Server connection fields and header text. For a
 * "table" source, the fields marked for inclusion in lkp_reportfields become the select list, and
 * criteria fields add input markup to litCriteria, with dropdown options filled by running each
 * field's CriteriaItems query on the report server. The result is loaded into a DataSet and shown
 * in a DataGrid created at runtime, whose columns come from CreateBoundColumn and setFormating.
 * All of this runs only on the first request, not on postback.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using MySql.Data.MySqlClient;
using System.Data.SqlClient;

namespace Intranet
{
	/// <summary>
	/// Summary description for report_custom_template.
	/// </summary>
	public class report_custom_template : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.PlaceHolder PlaceHolder;
		protected System.Web.UI.WebControls.Literal litCriteria;
		protected System.Web.UI.WebControls.Literal litHeader;
		protected System.Web.UI.HtmlControls.HtmlTableCell tdCriteria;
		protected System.Web.UI.HtmlControls.HtmlTableCell tdCriteria2;

		private static string EscapeSql(string value)
		{
			if (value == null)
				return "";
			return value.Replace("\\", "\\\\").Replace("'", "''");
		}

		private void Page_Load(object sender, System.EventArgs e)
		{			
			string strWorkID;	
			string strSQL;
			clsDatabaseStuff db = new clsDatabaseStuff();	
			MySqlDataReader rs;	
		
			if (!IsPostBack)
			{				
				DataGrid dgLocal = new DataGrid();
				
				// Without a WorkID in the request, a fixed default id is used.
				if (Request["WorkID"] == null)
					strWorkID = "20081013173624";
				else 
					strWorkID = Request["WorkID"];
				strSQL = "select * from data_tmp_reports where workid = '" + EscapeSql(strWorkID) + "'";
				rs = db.FillDataReader(strSQL);
				// Only the first matching definition row is read.
				rs.Read();				
				string RTTmpCreate = rs["RTTmpCreate"].ToString();								
				string strSQLType = rs["RTSourceType"].ToString();
				string strSQLSource = rs["RTSource"].ToString();				
				string strConnString = rs["RTconnstring"].ToString();
				string strConnDB = rs["RTdbname"].ToString();
				string strConnServer = rs["RTsvrname"].ToString();
				string strConnUID= rs["RTuid"].ToString();
				string strConnPWD= rs["RTpwd"].ToString();
				string strDefaultHeader = Server.UrlDecode(rs["RTHeader"].ToString());				
				rs.Close();							
				DateTime dtt = DateTime.Now;  				
				strSQL = "";
				
				// [CURRENTDATE] becomes month/day/year without zero padding, so the fifth of March
				// prints as 3/5 followed by the year.
				litHeader.Text = strDefaultHeader.Replace("[CURRENTDATE]", Convert.ToString(dtt.Month + "/" + dtt.Day + "/" + dtt.Year));

					string strFields = "";

					if (strSQLType == "table")
					{
						strSQL = "select dbfield,fieldlabel,iscriteria,CriteriaItems,datatype from lkp_reportfields where workid = '" + EscapeSql(strWorkID) + "' and IncludeField = 'Y'";
						rs = db.FillDataReader(strSQL);						
						litCriteria.Text = "";
						int intIsCritera = 0;

						while (rs.Read())
						{
							// Each field is added as [dbfield] As [fieldlabel] followed by a
							// comma; two fields give "[a] As [A] ,[b] As [B] ,".
							strFields  = strFields  + "[" + rs["dbfield"].ToString() + "] As [" + rs["fieldlabel"].ToString() + "] ,";

							if (rs["IsCriteria"].ToString()=="Y")
							{
								// Counts criteria so the criteria cells can be hidden when there
								// are none.
								intIsCritera++;
								// A new SQL Server connection is opened for each criteria field
								// and closed after its markup is built.
								string strCOnnString = new SqlConnectionStringBuilder { InitialCatalog = strConnDB, DataSource = strConnServer, UserID = strConnUID, Password = strConnPWD }.ConnectionString;
								SqlConnection cn2 = new SqlConnection(strCOnnString);
								cn2.Open();	

								string strSQLCriteria = rs["CriteriaItems"].ToString();
								SqlCommand myCommand2 = new SqlCommand(strSQLCriteria,cn2);								
								SqlDataReader rs2 = myCommand2.ExecuteReader();

								// Datetime criteria get two DateInput script calls and read no
								// options; other types get a select filled from the first column
								// of each CriteriaItems row.
								if (rs["datatype"].ToString().ToLower()=="datetime")
									litCriteria.Text = litCriteria.Text + "<tr>  <td>" + rs["fieldlabel"].ToString() + "</td></tr><tr>	<td><script>DateInput('startdate_begin', true, 'MM-DD-YYYY','01-01-2008')</script><script>DateInput('startdate_begin', true, 'MM-DD-YYYY','01-01-2008')</script></td></tr>";
								else	
								{
									litCriteria.Text = litCriteria.Text + "<tr>  <td>" + rs["fieldlabel"].ToString() + "</td></tr><tr>	<td><select style='width:170px'>";												
									while (rs2.Read())
										litCriteria.Text = litCriteria.Text + "<option>" + rs2[0].ToString() + "</option>";								
									litCriteria.Text = litCriteria.Text + "</select></td></tr>";							
								}
								cn2.Close();	
							}																																						
						}
						rs.Close();		
				    	
						// Drops the trailing comma; this needs at least one included field,
						// because with none Length-1 is -1 and Substring throws.
						strFields = strFields.Substring(0,strFields.Length-1);												
						strSQL = "select " + strFields + " from " + strSQLSource;		
						if (intIsCritera==0)
						{
							tdCriteria.Attributes.Add("style","display:none");
							tdCriteria2.Attributes.Add("style","display:none");
						}					
					}
					else if (strSQLType == "sp")										
						strSQL = "";																
					else if (strSQLType == "query")										
						strSQL = "";					


					// The main query uses the same server, database and credentials as the
					// criteria queries.
					string ConnString = new SqlConnectionStringBuilder { InitialCatalog = strConnDB, DataSource = strConnServer, UserID = strConnUID, Password = strConnPWD }.ConnectionString;
					
					string connectionString = ConnString;
					SqlConnection cn = new SqlConnection(connectionString);
					cn.Open();
				
					DataSet ds = new DataSet();					
					SqlDataAdapter da = new SqlDataAdapter();
					da.SelectCommand = new SqlCommand(strSQL,cn);
					da.Fill(ds, "CardTest");	
					cn.Close();
					dgLocal.DataSource = ds;
					// Automatic columns are turned off, so the grid shows exactly one formatted
					// column per result column, added in result order.
					dgLocal.AutoGenerateColumns = false;
					foreach (DataColumn dc in ds.Tables[0].Columns)
					   dgLocal.Columns.Add(CreateBoundColumn(dc));
				
					dgLocal.DataBind();				
					PlaceHolder.Controls.Add(dgLocal);														
					dgLocal.Width = new Unit("100%");
					dgLocal.GridLines = GridLines.Both;
					dgLocal.CellPadding = 3;
					dgLocal.CellSpacing = 1;
					dgLocal.BorderWidth = 0;
					dgLocal.ForeColor = Color.Black;
					dgLocal.HeaderStyle.ForeColor = Color.White;
					dgLocal.BackColor = Color.Beige;		
					dgLocal.AlternatingItemStyle.BackColor = Color.White;
					dgLocal.HeaderStyle.BackColor = Color.Black;				
					dgLocal.HeaderStyle.Font.Bold = true;					
					// The grid pages with numeric page links, four rows per page.
					dgLocal.AllowPaging = true;			
					dgLocal.PagerStyle.Mode = PagerMode.NumericPages;
					dgLocal.PageSize = 4;
					dgLocal.ShowFooter = true;
					dgLocal.ShowHeader = true;				
					rs.Close();
			}						
		}

		/// <summary>
		/// Sets the new page index on the grid that raised the event, then calls PopulateDataGrid.
		/// </summary>
		private void DataGrid1_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
		{  
			DataGrid dgLocal = (DataGrid) source;		 
			dgLocal.CurrentPageIndex = e.NewPageIndex;
			PopulateDataGrid();	
		}

		/// <summary>
		/// Fills a new grid from a fixed workflow_request query on MySQL and adds it to
		/// PlaceHolder, using the same column builder as the report.
		/// </summary>
		public void PopulateDataGrid()
		{			
			clsDatabaseStuff db = new clsDatabaseStuff();	
			DataGrid dgLocal = new DataGrid();
			
			DataSet ds = new DataSet();
			MySqlConnection cn = new MySqlConnection("Database=intranet; Data Source=localhost;User Id=user1;Password=YOUR_PASSWORD");
			MySqlCommand myCommand = new MySqlCommand("select requestid,projectid,department,requestor,requestdate,deploymentdate from workflow_request",cn);
			MySqlDataAdapter da = new MySqlDataAdapter(myCommand);
			da.Fill(ds, "tmp");	
			cn.Close();

			dgLocal.DataSource = ds;
			dgLocal.AutoGenerateColumns = false;
			foreach (DataColumn dc in ds.Tables[0].Columns)
			   dgLocal.Columns.Add(CreateBoundColumn(dc));
				
			dgLocal.DataBind();	
			PlaceHolder.Controls.Add(dgLocal);		
		}
		
		public BoundColumn CreateBoundColumn(DataColumn c)
		{
			BoundColumn retVal = new BoundColumn();
			retVal.DataField = c.ColumnName;		
			retVal.HeaderStyle.Font.Bold = true;	
			retVal.HeaderStyle.Height = new  Unit("23px");
			retVal.HeaderStyle.Font.Name = "Arial";		
			retVal.ItemStyle.Font.Size = new FontUnit("12px");	
			retVal.HeaderStyle.Font.Size = new FontUnit("12px");
			// Underscores become spaces and the name is padded with &nbsp;, so request_date shows
			// as "&nbsp;request date&nbsp;".
			retVal.HeaderText = "&nbsp;" + c.ColumnName.Replace("_"," ") + "&nbsp;";
			retVal.DataFormatString = setFormating(c);	
			return retVal;
		}

		/// <summary>
		/// Chooses a format by the column's .NET type name: Int32 gets digit grouping (1234567
		/// shows as 1,234,567, and 0 shows as empty), Decimal gets currency, Double gets grouping
		/// with no decimals, and DateTime gets the short date. Every other type, Int64 included,
		/// gets an empty string, which applies no format.
		/// </summary>
		private string setFormating(DataColumn bc)
		{
			string newFormat = null;

			switch (bc.DataType.ToString())
			{
				case "System.Int32":
					newFormat = "{0:#,###}";
					break;
				case "System.Decimal":
					newFormat = "{0:c}";
					break;
				case "System.Double":
					newFormat = "{0:n0}";
					break; 
				case "System.DateTime":
					newFormat = "{0:d}";
					break; 
				case "System.String":
					newFormat = "";
					break;
				default:
					newFormat = "";
					break; 			
			}

			return newFormat;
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
